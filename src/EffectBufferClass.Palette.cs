using System;
using System.Drawing;

namespace ZenriVel.PixelEditor.Effects
{
    using DotNetShared;

    /// <summary>
    /// Image Array value
    /// </summary>
    public partial class EffectBufferClass : rgbArrayClass, IDisposable
    {
        PaletteClass m_palette = new PaletteClass();

        #region methods
        public int ColorCount
        {
            get { return m_palette.ActiveColorCount; }
        }

        public void ClearPalette()
        {
            m_palette.Clear();
        }

        public bool StartEndColors
        {
            get { return m_palette.StartEndColors; }
            set { m_palette.StartEndColors = value; }
        }

        public void AddPaletteEntry(Color newStartColor, Color newEndColor, bool active)
        {
            m_palette.AddEntry(newStartColor, newEndColor, active);
        }

        public double TimeRatio //from 0..1... basically, zero means just starting, 1 means all done
        {
            get { return m_TimeRatio; }
        }
        /// <summary>
        /// Get the current color by index #
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        public Color GetColor(int idx)
        {
            return m_palette.GetColor(idx, m_TimeRatio);
        }

        /// <summary>
        /// Get the current color as HSV value by index #
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        public HSVValue GetHSV(int idx)
        {
            // The colour comes from the palette at the current TimeRatio, so start and end colours
            // can fade during the effect.
            return ColorUtils.Color2HSV(GetColor(idx));
        }

		/// <summary>
		/// Returns a colour blended along the palette for n in 0..1. With 0 or 1 colours it always
		/// returns entry 0.
		/// </summary>
		public Color GetMultiColorBlend(double n, bool circular)
		{
			int count = ColorCount;
			if (count <= 1)
			{
				return GetColor(0);
			}
			// n is clamped to [0, 0.99999], so idx never reaches count.
			if (n >= 1.0)
			{
				n = 0.99999;
			}
			if (n < 0.0)
			{
				n = 0.0;
			}
			// The circular blend wraps from the last colour back to the first. Example: with 3
			// colours and n 0.5, the linear blend gives x 1.0, which is exactly colour 1. The
			// circular blend gives x 1.5, halfway between colours 1 and 2.
			double x = circular? n * count: n * (count-1);
            int idx = (int)(x);
			Color c1 = GetColor(idx);
			Color c2 = GetColor((idx + 1) % count);
			return ColorUtils.Get2ColorBlend(c1, c2, x - idx);
		}

        public void SetColorBlend(int x, int y, double n, bool circular)
        {
            SetColor(x, y, GetMultiColorBlend(n, circular));
        }

        /// <summary>
        /// The arguments may come in either order. The result is in [min, max).
        /// </summary>
        public double RandomRange(double num1, double num2)
        {
            double minNum, maxNum;
            if (num1 < num2)
            {
                minNum = num1;
                maxNum = num2;
            }
            else
            {
                minNum = num2;
                maxNum = num1;
            }
            return random.NextDouble() * (maxNum - minNum) + minNum;
        }
        // Get any hue in the range 0 to 1, preserver full color and brightness
        public HSVValue GetRandomHue()
        {
            HSVValue newhsv;
            newhsv.hue = random.NextDouble();
            newhsv.saturation = 1.0;
            newhsv.value = 1.0;
            return newhsv;
        }

        // This just makes things easier when coding
        public HSVValue GetColorInRange(HSVValue hsv1, HSVValue hsv2)
        {
            HSVValue newhsv;
            newhsv.hue = RandomRange(hsv1.hue, hsv2.hue);
            newhsv.saturation = RandomRange(hsv1.saturation, hsv2.saturation);
            // Brightness is always full. Only hue and saturation are randomised.
            newhsv.value = 1.0;
            return newhsv;
        }

        /// <summary>
        /// Serialize the palette into string
        /// </summary>
        /// <returns></returns>
        public string Palette2String()
        {
            return m_palette.Palette2String();
        }


        /// <summary>
        /// Deserialize the palette from a string
        /// </summary>
        /// <param name="paletteString"></param>
        public void String2Palette(string paletteString)
        {
            m_palette.String2Palette(paletteString);
        }
        
        public bool GetPaletteEntry(int idx, out Color startColor, out Color endColor, out bool active)
        {
            return m_palette.GetEntry(idx, out startColor, out endColor, out active);
        }

        #endregion
    }
}
