using System;
using System.Drawing;

namespace ZenriVel.PixelEditor.Effects
{
    using DotNetShared;

        /// <summary>
        /// Image Array value
        /// output buffer for the calculated color (pixel)
        /// this class is shared but the members are unique for each pixel
        /// </summary>
        public class rgbArrayClass : IDisposable
    {
        /// <summary>
        /// Pixels are stored as packed ARGB ints in rows with y flipped. Row y sits at array row
        /// height-y-1, so y = 0 is the last row in memory.
        /// </summary>
        private int[] rgbValues = new int[0];
        private int m_width;
        private int m_height;


        /// <summary>
        /// Reallocation discards all existing pixel data.
        /// </summary>
        public void InitBuffer(int newWidth, int newHeight)
        {
            m_width = newWidth;
            m_height = newHeight;
            rgbValues = new int[NumPixels];
        }

        #region member functions
        ////////////////////////////////////
        /// <summary>
        //  Cellas (Pixels) indexed by X and Y
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="newR"></param>
        /// <param name="newG"></param>
        /// <param name="newB"></param>
        public void SetRGB(int x, int y, byte newR, byte newG, byte newB)
        {
            // Alpha is always forced to opaque.
            SetArgb(x, y, unchecked((int)0xff000000 | newR << 16 | newG << 8 | newB));
        }
        // newHue: set the pixel to the fully saturated, full brightness color of this hue
        public void SetHue(int x, int y, double newHue)
        {
            double intermediate = newHue * 6.0;
            int i = (int)intermediate;
            double fraction = intermediate - i;
            // fraction is below 1, so column1 stays within 0..255.
            byte column1 = (byte)(fraction * 256);
            byte column2 = (byte)(255 - column1);

            byte r, g, b;
            switch (i % 6)
            {
                case 0:
                    r = 255;
                    g = column1;
                    b = 0;
                    break;
                case 1:
                    r = column2;
                    g = 255;
                    b = 0;
                    break;
                case 2:
                    r = 0;
                    g = 255;
                    b = column1;
                    break;
                case 3:
                    r = 0;
                    g = column2;
                    b = 255;
                    break;
                case 4:
                    r = column1;
                    g = 0;
                    b = 255;
                    break;
                default:
                    r = 255;
                    g = 0;
                    b = column2;
                    break;
            }
            SetRGB(x, y, r, g, b);
        }

        /// <summary>
        /// Out-of-range rows are ignored, which lets callers pass coordinates beyond the buffer
        /// edge.
        /// </summary>
        public void DrawHorizontlLine(int y, HSVValue hsv)
        {
            if (y >= 0 && y < height)
            {
                // do this calc once
                int i = ColorUtils.HSV2Color(hsv).ToArgb();
                for (int x = 0; x < width; x++)
                {
                    SetArgb(x, y, i);
                }
            }
        }

        public void DrawVerticalLine(int x, HSVValue hsv)
        {
            if (x >= 0 && x < width)
            {
                // do this calc once, see above
                int c = ColorUtils.HSV2Color(hsv).ToArgb();
                for (int y = 0; y < height; y++)
                {
                    SetArgb(x, y, c);
                }
            }
        }
        public void SetHSV(int x, int y, HSVValue hsv)
        {
            SetColor(x, y, ColorUtils.HSV2Color(hsv));
        }
        public void CheckThenSetHSV(int x, int y, HSVValue hsv)
        {
            // Only this method and CheckThenSetColor check bounds. SetHSV, SetColor and SetArgb
            // index the array directly and throw on out-of-range coordinates.
            if (x >= 0 && x < width && y >= 0 && y < height)
            {
                SetHSV(x, y, hsv);
            }
        }
        public void CheckThenSetColor(int x, int y, Color color)
        {
            if (x >= 0 && x < width && y >= 0 && y < height)
            {
                SetColor(x, y, color);
            }
        }
        public Color GetColor(int x, int y)
        {
            return Color.FromArgb(rgbValues[(m_height - y - 1) * m_width + x]);
        }

        public void SetArgb(int x, int y, int argb)
        {
            rgbValues[(m_height - y - 1) * m_width + x] = argb;
        }

        public void SetColor(int x, int y, Color color)
        {
            SetArgb(x, y, color.ToArgb());
        }

        public bool IsBlack(int x, int y)
        {
            // Alpha is masked off, so only the RGB channels decide black.
            return (rgbValues[(m_height - y - 1) * m_width + x] & 0xffffff) == 0;
        }
        #endregion
        public int width { get { return m_width; } }
        public int height { get { return m_height; } }
        public int NumPixels { get { return width * height; } }
		public double DiagLen { get { return Math.Sqrt(height*height + width*width); }}

		public void Clear()
		{
			Array.Clear(rgbValues, 0, rgbValues.Length);
		}

		// useful subroutine to integrate GDI drawings
		public void LoadBitmap(Bitmap b)
		{
			// A size mismatch returns silently and leaves the buffer unchanged.
			if (m_width != b.Width || m_height != b.Height)
			{
				return;
			}
			// The copy assumes a stride of width*4 with no padding, which holds for 32bpp. Bitmap
			// row 0 lands in array row 0, which is buffer y = height-1, so the image appears
			// upright.
			System.Drawing.Imaging.BitmapData bmpData =
				b.LockBits(new Rectangle(0, 0, m_width, m_height),
				System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
			System.Runtime.InteropServices.Marshal.Copy(bmpData.Scan0, rgbValues,
				0, NumPixels);
			b.UnlockBits(bmpData);
		}

		/// <summary>
		/// This is the reverse of LoadBitmap, with the same silent return on a size mismatch.
		/// </summary>
		public void SetBitmap(Bitmap b)
		{
			if (m_width != b.Width || m_height != b.Height)
			{
				return;
			}
			System.Drawing.Imaging.BitmapData bmpData =
				b.LockBits(new Rectangle(0, 0, m_width, m_height),
				System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
			System.Runtime.InteropServices.Marshal.Copy(rgbValues, 0, bmpData.Scan0, NumPixels);
			b.UnlockBits(bmpData);
		}

        /// <summary>
        /// get image as byte array for copying into a number of data formats like unsign int textures
        /// </summary>
        /// <param name="FlipY">whether you want to flip it or not</param>
        /// <returns>The image as byte arraz (ARGB format)</returns>
        public byte[] GetBytes(bool FlipY)
        {
            byte[] retVal = new byte[rgbValues.Length * 4];//an int is four bytes

            if (FlipY)
            {
                //since rows are contiguous, flipping is easy. all we need to do is copy one full row at a time
                int rowSize = m_width * 4;//each int has 4 bytes
                for (int i = 0; i < m_height; i++)
                {
                    // With FlipY, memory row i goes to output row height-1-i.
                    Buffer.BlockCopy(rgbValues, (i *rowSize), retVal, (((m_height-1) - i) * rowSize), rowSize);
                }
            }
            else
            {
                Buffer.BlockCopy(rgbValues, 0, retVal, 0, retVal.Length);
            }
            return retVal;
        }

        // same as LoadBitmap but offsets the image in the colors drawn in the buffer
        public void LoadBitmapOffset(Bitmap b, int dx, int dy)
        {
            // The fast path is taken only when there is no offset and the sizes match. Otherwise
            // the copy goes pixel by pixel, and pixels with no source are left unchanged.
            if (dx == 0 && dy == 0 && m_width == b.Width && m_height == b.Height)
            {
                LoadBitmap(b);
                return;
            }
            {
                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        int x2 = x - dx;
                        int y2 = y - dy;
                        if (x2 >= 0 && x2 < b.Width && y2 >= 0 && y2 < b.Height)
                        {
                            // height-y-1 matches the flipped storage, the same way LoadBitmap
                            // does.
                            SetColor(x, height - y - 1, b.GetPixel(x2, y2));
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            // After Dispose, any pixel access throws because the array is null.
            rgbValues = null;
        }
    }
}
