using System;
using System.Drawing;
using System.Linq;
using DotNetShared;
using Xunit;

namespace ZenriVel.PixelEditor.Effects
{
	public class BufferTests
	{
		static readonly int Purple = Color.FromArgb(128, 0, 128).ToArgb();

		[Fact]
		public void PaletteFadesSkipsInactiveEntriesBlendsAndRoundTrips()
		{
			EffectBufferClass buffer = new EffectBufferClass(2, 2);
			buffer.AddPaletteEntry(Color.Red, Color.Blue, true);
			buffer.AddPaletteEntry(Color.Lime, Color.Lime, false);
			buffer.AddPaletteEntry(Color.Blue, Color.Blue, true);
			Assert.Equal(2, buffer.ColorCount);
			buffer.StartEffect(0, 10);
			buffer.AbsoluteTick = 5;
			Assert.Equal(Color.Red.ToArgb(), buffer.GetColor(0).ToArgb());
			buffer.StartEndColors = true;
			Assert.Equal(Purple, buffer.GetColor(0).ToArgb());
			Assert.Equal(Color.Blue.ToArgb(), buffer.GetColor(1).ToArgb());
			Assert.Equal(Color.Black.ToArgb(), buffer.GetColor(2).ToArgb());

			buffer.StartEndColors = false;
			Assert.Equal(Purple, buffer.GetMultiColorBlend(0.5, false).ToArgb());
			Assert.Equal(Color.Blue.ToArgb(), buffer.GetMultiColorBlend(0.5, true).ToArgb());
			Assert.Equal(Color.Blue.ToArgb(), buffer.GetMultiColorBlend(7.0, false).ToArgb());

			EffectBufferClass copy = new EffectBufferClass(2, 2);
			copy.String2Palette(buffer.Palette2String());
			Assert.Equal(buffer.Palette2String(), copy.Palette2String());
			Color start, end;
			bool active;
			Assert.True(copy.GetPaletteEntry(1, out start, out end, out active));
			Assert.Equal(Color.Lime.ToArgb(), start.ToArgb());
			Assert.False(active);
			Assert.False(copy.GetPaletteEntry(3, out start, out end, out active));
			copy.ClearPalette();
			Assert.Equal(0, copy.ColorCount);
			Assert.Equal(Color.Black.ToArgb(), copy.GetMultiColorBlend(0.5, true).ToArgb());
		}

		[Fact]
		public void PixelArraySettersLinesAndClear()
		{
			rgbArrayClass pixels = new rgbArrayClass();
			pixels.InitBuffer(3, 3);
			pixels.SetRGB(1, 2, 10, 20, 30);
			Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), pixels.GetColor(1, 2).ToArgb());
			pixels.SetHue(0, 0, 1 / 12.0);
			Assert.Equal(Color.FromArgb(255, 128, 0).ToArgb(), pixels.GetColor(0, 0).ToArgb());
			pixels.SetHue(2, 0, 1 / 3.0);
			Assert.Equal(Color.Lime.ToArgb(), pixels.GetColor(2, 0).ToArgb());
			pixels.SetHSV(0, 1, ColorUtils.Color2HSV(Color.Blue));
			Assert.Equal(Color.Blue.ToArgb(), pixels.GetColor(0, 1).ToArgb());
			pixels.SetColor(1, 1, Color.Red);
			Assert.Equal(Color.Red.ToArgb(), pixels.GetColor(1, 1).ToArgb());

			pixels.CheckThenSetColor(3, 0, Color.Red);
			pixels.CheckThenSetHSV(0, -1, ColorUtils.Color2HSV(Color.Red));
			pixels.CheckThenSetHSV(2, 2, ColorUtils.Color2HSV(Color.Red));
			Assert.Equal(Color.Red.ToArgb(), pixels.GetColor(2, 2).ToArgb());
			Assert.Throws<IndexOutOfRangeException>(() => pixels.SetColor(3, 0, Color.Red));

			pixels.Clear();
			Assert.True(Enumerable.Range(0, 9).All(i => pixels.IsBlack(i % 3, i / 3)));
			pixels.DrawHorizontlLine(1, ColorUtils.Color2HSV(Color.Red));
			pixels.DrawHorizontlLine(3, ColorUtils.Color2HSV(Color.Red));
			pixels.DrawVerticalLine(2, ColorUtils.Color2HSV(Color.Blue));
			pixels.DrawVerticalLine(-1, ColorUtils.Color2HSV(Color.Blue));
			Assert.Equal(Color.Red.ToArgb(), pixels.GetColor(0, 1).ToArgb());
			Assert.Equal(Color.Blue.ToArgb(), pixels.GetColor(2, 1).ToArgb());
			Assert.Equal(Color.Blue.ToArgb(), pixels.GetColor(2, 0).ToArgb());
			Assert.True(pixels.IsBlack(0, 0) && pixels.IsBlack(1, 2));
		}

		[Fact]
		public void BitmapsLoadUprightAndBytesFlip()
		{
			using (Bitmap image = new Bitmap(3, 2))
			{
				image.SetPixel(0, 0, Color.Red);
				EffectBufferClass buffer = new EffectBufferClass(3, 2);
				buffer.LoadBitmap(image);
				Assert.Equal(Color.Red.ToArgb(), buffer.GetColor(0, 1).ToArgb());
				Assert.Equal(new byte[] { 0, 0, 255, 255 }, buffer.GetBytes(false).Take(4));
				Assert.Equal(new byte[] { 0, 0, 255, 255 }, buffer.GetBytes(true).Skip(12).Take(4));

				buffer.Clear();
				buffer.LoadBitmapOffset(image, 1, 0);
				Assert.Equal(Color.Red.ToArgb(), buffer.GetColor(1, 1).ToArgb());
				Assert.True(buffer.IsBlack(0, 1));

				buffer.SetColor(2, 0, Color.Blue);
				using (Bitmap output = new Bitmap(3, 2))
				{
					buffer.SetBitmap(output);
					Assert.Equal(Color.Red.ToArgb(), output.GetPixel(1, 0).ToArgb());
					Assert.Equal(Color.Blue.ToArgb(), output.GetPixel(2, 1).ToArgb());
				}
				// A bitmap of another size leaves the buffer as it is.
				buffer.LoadBitmap(new Bitmap(2, 2));
				Assert.Equal(Color.Red.ToArgb(), buffer.GetColor(1, 1).ToArgb());
			}
		}

		[Fact]
		public void RandomColoursStayInTheirRanges()
		{
			EffectBufferClass buffer = new EffectBufferClass(1, 1);
			HSVValue low = new HSVValue { hue = 0.2, saturation = 0.5, value = 0.1 };
			HSVValue high = new HSVValue { hue = 0.4, saturation = 0.6, value = 0.1 };
			for (int i = 0; i < 200; i++)
			{
				double r = buffer.RandomRange(5, 2);
				Assert.InRange(r, 2, 5);
				HSVValue hue = buffer.GetRandomHue();
				Assert.InRange(hue.hue, 0, 1);
				Assert.True(hue.saturation == 1.0 && hue.value == 1.0);
				HSVValue c = buffer.GetColorInRange(high, low);
				Assert.InRange(c.hue, 0.2, 0.4);
				Assert.InRange(c.saturation, 0.5, 0.6);
				Assert.Equal(1.0, c.value);
			}
		}
	}
}
