/*
 * Draws moving stripes of palette colours across the buffer, as whole rows for the vertical
 * directions and whole columns for the horizontal ones. Render derives bar and block sizes from
 * the palette repeat and the colour count, picks an offset for the frame, and maps each row or
 * column index plus that offset through GetColor to a palette entry. The plain, expand and
 * compress directions advance the offset through the field state, which grows on every Render and
 * is cleared only by ResetState with newEffect true. The block_ directions compute it from
 * buffer.EffectTick instead. Parms2String and String2Parms must keep the same field order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenriVel.PixelEditor.Effects
{
    using DotNetShared;

	enum BarsDirection { up, down, V_expand, V_compress, left, right, H_expand, H_compress, block_up, block_down, block_left, block_right}

    class EffectBars : EffectBaseClass
    {
		// the following members need to have literal names that start with "e" and are removed after string conversions

  		IntRange m_Palette_Repeat = new IntRange(1, 5, "1", "5");
		public BarsDirection e_Direction
        {
            get;
            set;
        }
        public IntRange e_Palette_Repeat { get { return m_Palette_Repeat; } }
		public bool e_Highlight
        {
            get;
            set;
        }
		public bool e_Show_3D
        {
            get;
            set;
        }
        IntRange m_Speed= new IntRange(0, 50, "Slow", "Fast");
        public IntRange e_Speed { get { return m_Speed; } }
    	IntRange m_Center = new IntRange(-50, 50, "", "");
        public IntRange e_Center { get { return m_Center; } }

        // Serializing/deserializing
        public override string Parms2String()
        {
            return e_Direction.ToString() +
            	parmsep + e_Palette_Repeat.ToString() +
            	parmsep + e_Highlight.ToString() +
                parmsep + e_Show_3D.ToString() +
                parmsep + e_Speed.ToString() +
                parmsep + e_Center.ToString();
		}

        /// <summary>
        /// Resets first so that fields missing from a short string keep their defaults. When
        /// Enum.TryParse fails it still sets e to the default value, up, so an unknown direction
        /// name becomes up.
        /// </summary>
        public override void String2Parms(string parmString)
        {
            ResetParms();
            string[] parms = parmString.Split(parmsepch);
            if (parms.Length > 0)
            {
				BarsDirection e;
            	Enum.TryParse<BarsDirection>(parms[0], out e);
               	e_Direction = e;
            }
            if (parms.Length > 1)
            {
                e_Palette_Repeat.FromString(parms[1]);
            }
            if (parms.Length > 2)
            {
                e_Highlight = Convert.ToBoolean(parms[2]);
            }
            if (parms.Length > 3)
            {
				e_Show_3D = Convert.ToBoolean(parms[3]);
            }
            if (parms.Length > 4)
            {
                e_Speed.FromString(parms[4]);
            }
            if (parms.Length > 5)
            {
                e_Center.FromString(parms[5]);
            }
        }

        /// <summary>
        /// Only the ImportXlights3 source is handled, and any other program name leaves every field
        /// unchanged. Every key except the direction is optional and leaves the current value when
        /// absent.
        /// </summary>
        public override void ImportParms(String programNameVersion, Dictionary<string, string> dicParms)
        {
            string v;
            switch (programNameVersion)
            {
                case ImportXlights3:
					switch (dicParms["CHOICE_Bars_Direction"])
					{
						case "up": e_Direction = BarsDirection.up; break;
						case "down": e_Direction = BarsDirection.down; break;
						case "expand": e_Direction = BarsDirection.V_expand; break;
						case "compress": e_Direction = BarsDirection.V_compress; break;
						case "Left": e_Direction = BarsDirection.left; break;
						case "Right": e_Direction = BarsDirection.right; break;
						case "H-expand": e_Direction = BarsDirection.H_expand; break;
						case "H-compress": e_Direction = BarsDirection.H_compress; break;
						case "Alternate Up": e_Direction = BarsDirection.block_up; break;
						case "Alternate Down": e_Direction = BarsDirection.block_down; break;
						case "Alternate Left": e_Direction = BarsDirection.block_left; break;
						case "Alternate Right": e_Direction = BarsDirection.block_right; break;
						default: e_Direction = BarsDirection.up; break;
					}
                    if (dicParms.TryGetValue("SLIDER_Bars_BarCount", out v))
                    {
                        e_Palette_Repeat.SetLockedValue(v);
                    }
                    if (dicParms.TryGetValue("CHECKBOX_Bars_Highlight", out v))
                    {
                        e_Highlight = v != "0";
                    }
                    if (dicParms.TryGetValue("CHECKBOX_Bars_3D", out v))
                    {
                        e_Show_3D = v != "0";
                    }
                    if (dicParms.TryGetValue("SLIDER_Speed", out v))
                    {
                        // Rescales the imported speed with integer arithmetic, so 10 becomes 25
                        // and 7 becomes 17.
                        e_Speed.SetLockedValue(Convert.ToInt32(v) * 5 / 2);
                    }
                    break;
            }
        }

        public override void ResetParms()
        {
			e_Palette_Repeat.SetLockedValue(1);
			e_Direction = BarsDirection.up;
			e_Highlight = false;
			e_Show_3D = false;
            e_Speed.SetLockedValue(12);
			e_Center.SetLockedValue(0);
		}

        public override void ResetState(bool newEffect)
        {
            if (newEffect)
            {
			    state = 0;
            }
        }

        /// <summary>
        /// Maps a position n to a colour. n modulo blockSize finds the place within one cycle of
        /// all colours, and dividing by barSize picks the palette index: with barSize 10 and
        /// blockSize 20, n 13 gives index 1. Highlight removes saturation from the first pixel of
        /// every bar. 3D scales brightness from (barSize-1)/barSize at the start of a bar down to 0
        /// at its last pixel, so n 13 gives 0.6.
        /// </summary>
        HSVValue GetColor(long n, int blockSize, int barSize)
        {
            int colorIdx = (int)(n % blockSize) / barSize;
            HSVValue hsv = buffer.GetHSV(colorIdx);
            if (e_Highlight && (n % barSize) == 0)
            {
                hsv.saturation = 0.0;
            }
            if (e_Show_3D)
            {
                hsv.value *= (barSize- n % barSize -1)/ (double) barSize;    // 3D by making falloff within colors
            }
            return hsv;
        }

        /// <summary>
        /// Integer division happens before the multiply by barSize, so the offset jumps in whole
        /// bars. Tick 30 and speed 12 give 360/100 = 3, and 3 times barSize 10 is 30.
        /// </summary>
        long CalcBlockOffset(int barSize)
		{
            int speed = e_Speed.GetValue(buffer.TimeRatio);
            return buffer.EffectTick * speed / 100 * barSize;
        }

        double state = 0;   // use double so we can have fractional speeds when updating frequently (because of short effect)
        // don't use buffer.AbsoluteTicks() because if no speed calling EffectTick sometimes doesn't change
        long CalcStandardOffset(int bufferSize, int blockSize)
		{
            int speed = e_Speed.GetValue(buffer.TimeRatio);
            state += bufferSize * speed / 100.0;
			return (long) (state / 4) % blockSize;		// divide speed because it was twice as fast in x-lights
		}

        public override void Render()
        {
            int colors = buffer.ColorCount;
            // repeat is the total number of bars across the buffer. With 2 colours and a repeat of
            // 1 it is 2, so each colour gets half the height. The guard keeps it at least 1 when
            // there are no active colours.
            int repeat = e_Palette_Repeat.GetValue(buffer.TimeRatio) * colors;
            if (repeat < 1)
			{
                repeat = 1;
			}
            int height = buffer.height;
            int width = buffer.width;
			int center = e_Center.GetValue(buffer.TimeRatio);

			// Vertical block calculations
            int barHeight = Math.Max(1, height / repeat);
			int midY = height * (center + 50) / 101;	// 100 steps between -50 and 50 - do we want you to be able to go one past one end - yes

			int blockHeight = Math.Max(1, colors * barHeight);
			
			// Horizontal block calculations
			int barWidth = Math.Max(1, width / repeat);
			int midX = width * (center + 50) / 101;
			
			int blockWidth = Math.Max(1, colors * barWidth);

			switch (e_Direction)
			{
				case BarsDirection.block_down:
                    {
                        long offset = CalcBlockOffset(barHeight);
                        for (int y = 0; y < height; y++)
                        {
                            buffer.DrawHorizontlLine(y, GetColor(y + offset, blockHeight, barHeight));
                        }
                        break;
                    }
				case BarsDirection.down:
					{
						long offset = CalcStandardOffset(height, blockHeight);
						for (int y = 0; y < height; y++)
						{
                            buffer.DrawHorizontlLine(y, GetColor(y + offset, blockHeight, barHeight));
						}
						break;
					}
				case BarsDirection.block_up:
					{
						long offset = CalcBlockOffset(barHeight);
						for (int y = 0; y < height; y++)
						{
                            // Uses the same colours as block_down but writes them from the last
                            // row backwards, which reverses the direction of travel.
                            buffer.DrawHorizontlLine(height - y - 1, GetColor(y + offset, blockHeight, barHeight));
						}
						break;
					}
				case BarsDirection.up:
					{
						long offset = CalcStandardOffset(height, blockHeight);
						for (int y = 0; y < height; y++)
						{
                            buffer.DrawHorizontlLine(height - y - 1, GetColor(y + offset, blockHeight, barHeight));
						}
						break;
					}

				case BarsDirection.V_expand:
					{
						long offset = CalcStandardOffset(height, blockHeight);
						// With height 20 and centre 0, midY is 9 and maxDist is 11. The first
						// iterations reach rows past the edges, such as -2 and 21, which
						// DrawHorizontlLine ignores. A row at distance d gets n = maxDist - d +
						// offset, so as the offset grows each colour moves to larger distances.
						int maxDist = Math.Max(midY, height - midY);			// start outside so after last line before first
						for (int y = 0; y <= maxDist; y++)
						{
							HSVValue hsv = GetColor(y + offset, blockHeight, barHeight);
							int dist = maxDist - y;
							buffer.DrawHorizontlLine(midY - dist, hsv);
							// One half is measured from midY and the other from midY + 1, so the
							// two mirrored halves never draw the same row.
							buffer.DrawHorizontlLine(midY + dist + 1, hsv);
						}
						break;
					}
				case BarsDirection.V_compress:
					{
						long offset = CalcStandardOffset(height, blockHeight);
						int maxDist = Math.Max(midY, height - midY);			// start outside
						// Here n = dist + offset, so as the offset grows each colour is found at
						// smaller distances and the stripes close in on the middle.
						for (int dist = 0; dist <= maxDist; dist++)
						{
							HSVValue hsv = GetColor(dist + offset, blockHeight, barHeight);
							buffer.DrawHorizontlLine(midY - dist, hsv);
							buffer.DrawHorizontlLine(midY + dist + 1, hsv);
						}
						break;
					}

				case BarsDirection.block_right:
				{
					long offset = CalcBlockOffset(barWidth);
					for (int x = 0; x < width; x++)
					{
						buffer.DrawVerticalLine(width - x - 1, GetColor(x + offset, blockWidth, barWidth));
					}
					break;
				}
				case BarsDirection.right:
					{
						long offset = CalcStandardOffset(width, blockWidth);
						for (int x = 0; x < width; x++)
						{
							buffer.DrawVerticalLine(width - x - 1, GetColor(x + offset, blockWidth, barWidth));
						}
						break;
					}
				case BarsDirection.block_left:
					{
						long offset = CalcBlockOffset(barWidth);
						for (int x = 0; x < width; x++)
						{
							buffer.DrawVerticalLine(x, GetColor(x + offset, blockWidth, barWidth));
						}
						break;
					}
				case BarsDirection.left:
					{
						long offset = CalcStandardOffset(width, blockWidth);
						for (int x = 0; x < width; x++)
						{
							buffer.DrawVerticalLine(x, GetColor(x + offset, blockWidth, barWidth));
						}
						break;
					}
					
				case BarsDirection.H_expand:
					{
						long offset = CalcStandardOffset(width, blockWidth);
						// Uses the same mirrored scheme as V_expand, applied to columns around
						// midX.
						int maxDist = Math.Max(midX, width - midX);			// start outside so after last line before first
						for (int x = 0; x <= maxDist; x++)
						{
							HSVValue hsv = GetColor(x + offset, blockWidth, barWidth);
							int dist = maxDist - x;
							buffer.DrawVerticalLine(midX - dist, hsv);
							buffer.DrawVerticalLine(midX + dist + 1, hsv);
						}
						break;
					}
				case BarsDirection.H_compress:
					{
						long offset = CalcStandardOffset(width, blockWidth);
						int maxDist = Math.Max(midX, width - midX);
						for (int dist = 0; dist <= maxDist; dist++)
						{
							HSVValue hsv = GetColor(dist + offset, blockWidth, barWidth);
							buffer.DrawVerticalLine(midX - dist, hsv);
							buffer.DrawVerticalLine(midX + dist + 1, hsv);
						}
						break;
					}
			}
		}
    }
}
