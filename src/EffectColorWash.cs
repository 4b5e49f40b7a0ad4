/*
 * Fills every pixel with the first palette colour and scales its brightness by a horizontal factor
 * and then a vertical factor, so when both fades are set the two multiply. MaxColorsUsed reports
 * one colour, and the effect keeps no per-frame state.
 */
using System;
using System.Collections.Generic;

namespace ZenriVel.PixelEditor.Effects
{
    using DotNetShared;

	class EffectColorWash : EffectBaseClass
	{
		public enum ColorWashHorizontal { full, left_to_right, center_on, center_off, right_to_left }
		public enum ColorWashVertical { full, top_to_bottom, center_on, center_off, bottom_to_top }

		public ColorWashHorizontal e_Horizontal_Fade
        {
            get;
            set;
        }
        public ColorWashVertical e_Vertical_Fade
        {
            get;
            set;
        }
		// Serializing/deserializing
		public override string Parms2String()
		{
			return e_Horizontal_Fade.ToString() +
				parmsep + e_Vertical_Fade.ToString();
		}

		public override void String2Parms(string parmString)
		{
			ResetParms();
			string[] parms = parmString.Split(parmsepch);
			if (parms.Length > 0)
			{
				ColorWashHorizontal e;
				Enum.TryParse<ColorWashHorizontal>(parms[0], out e);
				e_Horizontal_Fade = e;
			}
			if (parms.Length > 1)
			{
				ColorWashVertical e;
				Enum.TryParse<ColorWashVertical>(parms[1], out e);
				e_Vertical_Fade = e;
			}
		}

		/// <summary>
		/// Only ImportXlights3 is handled. A checked fade becomes center_on, and an unchecked or
		/// missing box leaves the current fade unchanged.
		/// </summary>
		public override void ImportParms(String programNameVersion, Dictionary<string, string> dicParms)
		{
			string v;
			switch (programNameVersion)
			{
				case ImportXlights3:
					if (dicParms.TryGetValue("CHECKBOX_ColorWash_HFade", out v) && v != "0")
                    {
                        e_Horizontal_Fade = ColorWashHorizontal.center_on;
					}
					if (dicParms.TryGetValue("CHECKBOX_ColorWash_VFade", out v) && v != "0")
                    {
                        e_Vertical_Fade = ColorWashVertical.center_on;
					}
					break;
			}
		}

		public override void ResetParms()
		{
            e_Horizontal_Fade = ColorWashHorizontal.full;
            e_Vertical_Fade = ColorWashVertical.full;
		}

		public override void ResetState(bool newEffect)
		{
		}

		public override int MaxColorsUsed
		{
			get
			{
				return 1;
			}
		}

		public override void Render()
		{
			int rows = buffer.height;
			int cols = buffer.width;
			HSVValue hsv = buffer.GetHSV(0);
			// Half of the last index: 5 rows give 2, and a single row gives 0, which the centre
			// cases check for rather than divide by.
			double half_rows = (rows - 1) / 2.0;
			double half_cols = (cols - 1) / 2.0;

			for (int x = 0; x < cols; x++)
			{
				for (int y = 0; y < rows; y++)
				{
					HSVValue newhsv = hsv;
					switch (e_Horizontal_Fade)
					{
                        case ColorWashHorizontal.left_to_right:
							// Dims linearly but divides by cols rather than cols - 1, so the last
							// column is not fully dark: 4 columns give 1, 0.75, 0.5 and 0.25.
							newhsv.value = newhsv.value * (1.0 - ((double)x / cols));
							break;
                        case ColorWashHorizontal.center_on:
							// 1 at the centre and 0 at both edges. Example: cols 5 gives x 0 → 0,
							// x 1 → 0.5, x 2 → 1. A single column is all centre.
							newhsv.value = newhsv.value * (1.0 - (half_cols > 0 ? Math.Abs(half_cols - x) / half_cols : 0.0));
							break;
                        case ColorWashHorizontal.center_off:
							// Inverse of center_on: 5 columns give 1, 0.5, 0, 0.5 and 1. A single
							// column gives 0 and is black.
							newhsv.value = newhsv.value * (half_cols > 0 ? Math.Abs(half_cols - x) / half_cols : 0.0);
							break;
                        case ColorWashHorizontal.right_to_left:
							// Mirror of left_to_right: 4 columns give 0, 0.25, 0.5 and 0.75.
							newhsv.value = newhsv.value * ((double)x / cols);
							break;
						default:
							break;
					}
					switch (e_Vertical_Fade)
					{
                        case ColorWashVertical.top_to_bottom:
							// The same ramp as right_to_left applied to rows, so row 0 is black.
							newhsv.value = newhsv.value * ((double)y / rows);
							break;
                        case ColorWashVertical.center_on:
							newhsv.value = newhsv.value * (1.0 - (half_rows > 0 ? Math.Abs(half_rows - y) / half_rows : 0.0));
							break;
                        case ColorWashVertical.center_off:
							newhsv.value = newhsv.value * (half_rows > 0 ? Math.Abs(half_rows - y) / half_rows : 0.0);
							break;
                        case ColorWashVertical.bottom_to_top:
							newhsv.value = newhsv.value * (1.0 - ((double)y / rows));
							break;
						default:
							break;
					}
					buffer.SetHSV(x, y, newhsv);
				}
			}
		}
	}
}
