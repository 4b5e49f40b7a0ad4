/*
 * Colours every pixel from one of four per-pixel formulas, either as a pure hue or as a blend of
 * palette colours. Render clears the buffer, adds the speed to state, and derives two values from
 * state: a phase for the linear and corner patterns and a triangular zoom for the radial and
 * blocks patterns. When chunks is above 1, bands whose scaled value is a multiple of skip are left
 * unset and stay black. ResetState clears state only for a new effect. Parms2String and
 * String2Parms share one field order.
 */
using System;
using System.Collections.Generic;

namespace ZenriVel.PixelEditor.Effects
{
	enum ButterflyStyle { linear, radial, blocks, corner }
	enum ButterflyDirection { normal, reverse}
	enum ButterflyColors { rainbow, palette }

	class EffectButterfly : EffectBaseClass
	{
		// the following members need to have literal names that start with "e" and are removed after string conversions

		public ButterflyStyle e_Style
        {
            get;
            set;
        }
        public ButterflyColors e_Colors
        {
            get;
            set;
        }
        IntRange m_Chunks = new IntRange(1, 10, "1", "10");
        public IntRange e_Chunks {get {return m_Chunks;}}
		IntRange m_Skip = new IntRange(2, 10, "2", "10");
        public IntRange e_Skip { get { return m_Skip; } }

		public ButterflyDirection e_Direction
        {
            get;
            set;
        }
        IntRange m_Hue_Shift = new IntRange(0, 360, "0°", "360°");
        public IntRange e_Hue_Shift { get { return m_Hue_Shift; } }
		IntRange m_Speed= new IntRange(0,50, "Slow", "Fast");
        public IntRange e_Speed { get { return m_Speed; } }

		// Serializing/deserializing
		public override string Parms2String()
		{
			return e_Style.ToString() +
				parmsep + e_Chunks.ToString() +
				parmsep + e_Skip.ToString() +
				parmsep + e_Direction.ToString() +
				parmsep + e_Hue_Shift.ToString() +
				parmsep + e_Speed.ToString() +
				parmsep + e_Colors.ToString();
		}

		/// <summary>
		/// Resets first so that fields missing from a shorter string keep their defaults; for
		/// example, the colour mode stays rainbow in a six-field string. A failed Enum.TryParse
		/// still assigns the first enum value.
		/// </summary>
		public override void String2Parms(string parmString)
		{
			ResetParms();
			string[] parms = parmString.Split(parmsepch);
			if (parms.Length > 0)
			{
				ButterflyStyle e;
				Enum.TryParse<ButterflyStyle>(parms[0], out e);
				e_Style = e;
			}
			if (parms.Length > 1)
			{
				e_Chunks.FromString(parms[1]);
			}
			if (parms.Length > 2)
			{
				e_Skip.FromString(parms[2]);
			}
			if (parms.Length > 3)
			{
				ButterflyDirection e;
				Enum.TryParse<ButterflyDirection>(parms[3], out e);
				e_Direction = e;
			}
			if (parms.Length > 4)
			{
				e_Hue_Shift.FromString(parms[4]);
			}
			if (parms.Length > 5)
			{
				e_Speed.FromString(parms[5]);
			}
			if (parms.Length > 6)
			{
				ButterflyColors e;
				Enum.TryParse<ButterflyColors>(parms[6], out e);
				e_Colors = e;
			}
		}

		/// <summary>
		/// Only ImportXlights3 is handled, and each key is optional. Style codes 2, 3 and 5 select
		/// radial, blocks and corner, and any other code, including 1 and 4, gives linear.
		/// </summary>
		public override void ImportParms(String programNameVersion, Dictionary<string, string> dicParms)
		{
			string v;
			switch (programNameVersion)
			{
				case ImportXlights3:
					if (dicParms.TryGetValue("CHOICE_Butterfly_Colors", out v))
					{
						switch (v)
						{
							case "Palette":
								e_Colors = ButterflyColors.palette;
								break;
							default:
								e_Colors = ButterflyColors.rainbow;
								break;
						}
					}
					if (dicParms.TryGetValue("CHOICE_Butterfly_Direction", out v))
					{
						switch (v)
						{
							case "Reverse":
								e_Direction = ButterflyDirection.reverse;
								break;
							default:
								e_Direction = ButterflyDirection.normal;
								break;
						}
					}
					if (dicParms.TryGetValue("SLIDER_Butterfly_Style", out v))
					{
						switch (v)
						{
							case "2":
								e_Style = ButterflyStyle.radial;
								break;
							case "3":
								e_Style = ButterflyStyle.blocks;
								break;
							case "5":
								e_Style = ButterflyStyle.corner;
								break;
							default:
								e_Style = ButterflyStyle.linear;
								break;
						}
					}
					if (dicParms.TryGetValue("SLIDER_Butterfly_Chunks", out v))
					{
						e_Chunks.SetLockedValue(v);
					}
					if (dicParms.TryGetValue("SLIDER_Butterfly_Skip", out v))
					{
						e_Skip.SetLockedValue(v);
					}
					// Integer arithmetic, so an imported 10 becomes 25 and 7 becomes 17.
					if (dicParms.TryGetValue("SLIDER_Speed", out v))
					{
						e_Speed.SetLockedValue(Convert.ToInt32(v) * 5 / 2);  // 5/2 is just an adjustment factor
					}
					break;
			}
		}

		public override void ResetParms()
		{
			e_Style = ButterflyStyle.linear;
			e_Colors = ButterflyColors.rainbow;
			e_Chunks.SetLockedValue(1);
			e_Skip.SetLockedValue(2);
			e_Direction = ButterflyDirection.normal;
			e_Speed.SetLockedValue(25);
			e_Hue_Shift.SetLockedValue(0);
		}

		public override void ResetState(bool newEffect)
		{
			if (newEffect)
			{
				state = 0;
			}
		}

		int state = 0;
		public override void Render()
		{
			int x, y;
			double p, q, z;
			double value = 0.0;
			double fulltwopi = 2 * Math.PI;
			int hueshift = e_Hue_Shift.GetValue(buffer.TimeRatio);
			int chunks = e_Chunks.GetValue(buffer.TimeRatio);
			int skip = e_Skip.GetValue(buffer.TimeRatio);
			double hueshiftValue = hueshift / 360.0;
			int rows = buffer.height;
			int cols = buffer.width;
			if (rows == 0 || cols == 0)
			{
				return;
			}
			state += e_Speed.GetValue(buffer.TimeRatio);
			int start2 = rows * 2;
			// curr runs from 0 to 2*rows-1 and then wraps. With rows 10 and state 500 it is
			// 10*500/50/10 % 20 = 10.
			int curr = rows * state / 50 / 10 % start2;
			// Gives the phase for the sine in the linear and corner patterns; state 500 gives 1.0.
			// Negating it makes the wave travel the other way.
			double forward_backward_time = state / 50.0 / 10.0;
			if (e_Direction == ButterflyDirection.reverse)
			{
				forward_backward_time = -forward_backward_time;
			}
			// Pixels in skipped bands are never written, so without this clear they would keep the
			// previous frame.
			buffer.Clear();
			switch (e_Style)
			{
				case ButterflyStyle.linear:
					{
						// value = |x²-y²|·|sin(phase + (x+y)·step)| / (x²+y²) stays within 0..1
						// because |x²-y²| never exceeds x²+y². The origin pixel gets 0 to avoid
						// dividing by zero.
						double step = fulltwopi / (rows + cols);
						for (x = 0; x < cols; x++)
						{
							for (y = 0; y < rows; y++)
							{
								p = x * x;
								q = y * y;
								z = Math.Abs((p - q) * Math.Sin(forward_backward_time + ((x + y) * step)));
								int r = (int)p + (int)q;
								value = r > 0? z / r: 0.0;
                                // With chunks 4 and skip 2, value 0.3 gives band 1, which is
                                // drawn, while 0.6 gives band 2, which is skipped.
                                if (chunks <= 1 || (int)(value * chunks) % skip != 0)
                                {
                                    if (e_Colors == ButterflyColors.rainbow)
                                    {
                                        buffer.SetHue(x, y, value + hueshiftValue);
                                    }
                                    else
                                    {
                                        // With no shift, the palette is blended end to end over
                                        // 0..1. With a shift the blend is circular, wrapping from
                                        // the last colour back to the first. GetMultiColorBlend
                                        // clamps n to 0..0.99999, so every value of 1 or more
                                        // gives the same colour.
                                        if (hueshift == 0)
                                        {
                                            buffer.SetColorBlend(x, y, value, false);
                                        }
                                        else
                                        {
                                            buffer.SetColorBlend(x, y, value + hueshiftValue, true);
                                        }
                                    }
                                }
							}
						}
						break;
					}
				case ButterflyStyle.radial:
					{
						for (x = 0; x < cols; x++)
						{
							for (y = 0; y < rows; y++)
							{
								// scale rises 1, 2, … up to rows as curr climbs to rows-1, then
								// falls back to 1, so the pattern zooms in and out. curr 10 of 20
								// gives 10.
								double scale = curr < start2 / 2 ? curr + 1 : start2 - curr;
								p = (x - (double)cols / 2) / scale;
								q = (y - (double)rows / 2) / scale;
								// Distance from the buffer centre divided by scale, so value can
								// exceed 1. Hue then wraps, while palette blends clamp.
								value = Math.Sqrt(p * p + q * q);
                                if (chunks <= 1 || (int)(value * chunks) % skip != 0)
                                {
                                    if (e_Colors == ButterflyColors.rainbow)
                                    {
                                        buffer.SetHue(x, y, value + hueshiftValue);
                                    }
                                    else
                                    {
                                        if (hueshift == 0)
                                        {
                                            buffer.SetColorBlend(x, y, value, false);
                                        }
                                        else
                                        {
                                            buffer.SetColorBlend(x, y, value + hueshiftValue, true);
                                        }
                                    }
                                }
							}
						}
						break;
					}
				case ButterflyStyle.blocks:
					{
						for (x = 0; x < cols; x++)
						{
							for (y = 0; y < rows; y++)
							{
								int z1 = curr < start2 / 2 ? curr + 1 : start2 - curr;
								// Uses the same triangle as radial, scaled down and offset by
								// rows/60 so that scale stays above 0.
								double scale = z1 * 0.1 + rows / 60.0;	// xlights had add 6 - they must have considered rows as 60
								p = (x - (double)cols / 2) / scale;
								q = (y - (double)rows / 2) / scale;
								// sin·cos lies in -1..1, and palette blends clamp the negative
								// part to 0.
								value = Math.Sin(p) * Math.Cos(q);
                                if (chunks <= 1 || (int)(value * chunks) % skip != 0)
                                {
                                    if (e_Colors == ButterflyColors.rainbow)
                                    {
                                        buffer.SetHue(x, y, value + hueshiftValue);
                                    }
                                    else
                                    {
                                        if (hueshift == 0)
                                        {
                                            buffer.SetColorBlend(x, y, value, false);
                                        }
                                        else
                                        {
                                            buffer.SetColorBlend(x, y, value + hueshiftValue, true);
                                        }
                                    }
                                }
							}
						}
						break;
					}
				case ButterflyStyle.corner:
					{
						// Same formula as linear, but the step is 2π over the pixel count instead
						// of rows+cols. For most buffer sizes the sine therefore changes more
						// slowly across the buffer.
						double step = fulltwopi / (rows * cols);
						for (x = 0; x < cols; x++)
						{
							for (y = 0; y < rows; y++)
							{
								p = x * x;
								q = y * y;
								z = Math.Abs((p - q) * Math.Sin(forward_backward_time + ((x + y) * step)));
								int r1 = (int)p + (int)q;
								value = r1 > 0? z / r1: 0.0;
                                if (chunks <= 1 || (int)(value * chunks) % skip != 0)
                                {
                                    if (e_Colors == ButterflyColors.rainbow)
                                    {
                                        buffer.SetHue(x, y, value + hueshiftValue);
                                    }
                                    else
                                    {
                                        if (hueshift == 0)
                                        {
                                            buffer.SetColorBlend(x, y, value, false);
                                        }
                                        else
                                        {
                                            buffer.SetColorBlend(x, y, value + hueshiftValue, true);
                                        }
                                    }
                                }
							}
						}
						break;
					}
			}
		}
	}
}
