using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Xunit;

namespace ZenriVel.PixelEditor.Effects
{
	public class EffectTests
	{
		// An effect joined to a buffer the way the editor does it, over ticks 0..10.
		static EffectBaseClass Start(string name, string parms, EffectBufferClass buffer)
		{
			EffectBaseClass effect = (EffectBaseClass)Activator.CreateInstance(typeof(EffectBaseClass).Assembly.GetType("ZenriVel.PixelEditor.Effects.Effect" + name));
			effect.buffer = buffer;
			effect.String2Parms(parms);
			effect.ResetState(true);
			buffer.StartEffect(0, 10);
			return effect;
		}

		static EffectBufferClass Buffer(int width, int height, params Color[] colors)
		{
			EffectBufferClass buffer = new EffectBufferClass(width, height);
			foreach (Color c in colors)
			{
				buffer.AddPaletteEntry(c, c, true);
			}
			return buffer;
		}

		static void Render(EffectBaseClass effect, params long[] ticks)
		{
			foreach (long tick in ticks)
			{
				effect.buffer.AbsoluteTick = tick;
				effect.Render();
			}
		}

		// One letter a pixel along column 0 (rows y = 0 up) or row 0 (columns): R, G, W, K for
		// black, '.' for any other colour.
		static string Line(EffectBufferClass b, bool columns)
		{
			string s = "";
			for (int i = 0; i < (columns ? b.width : b.height); i++)
			{
				int rgb = (columns ? b.GetColor(i, 0) : b.GetColor(0, i)).ToArgb() & 0xffffff;
				s += rgb == 0xff0000 ? 'R' : rgb == 0x00ff00 ? 'G' : rgb == 0xffffff ? 'W' : rgb == 0 ? 'K' : '.';
			}
			return s;
		}

		[Theory]
		[InlineData("down;1;False;False;0;0", false, 1, "RRRRGGGG")]
		[InlineData("down;1;False;False;50;0", false, 2, "RRGGGGRR")]
		[InlineData("up;1;False;False;0;0", false, 1, "GGGGRRRR")]
		[InlineData("left;1;False;False;0;0", true, 1, "RRRRGGGG")]
		[InlineData("right;1;False;False;0;0", true, 1, "GGGGRRRR")]
		[InlineData("block_up;1;False;False;50;0", false, 3, "RRRRGGGG")]
		[InlineData("V_expand;1;False;False;0;0", false, 1, "RRGGGGRR")]
		[InlineData("H_compress;1;False;False;0;50", true, 1, "GGGGRRRR")]
		[InlineData("down;1;True;False;0;0", false, 1, "WRRRWGGG")]
		[InlineData("down;1;False;True;0;0", false, 1, "...K...K")]
		public void BarsRendersBarsOfPaletteColours(string parms, bool columns, int frames, string expected)
		{
			EffectBufferClass buffer = Buffer(8, 8, Color.Red, Color.Lime);
			Render(Start("Bars", parms, buffer), Enumerable.Range(0, frames).Select(t => (long)t).ToArray());
			Assert.Equal(expected, Line(buffer, columns));
		}

		// Each style has a pixel whose pattern value is 0: red in rainbow colours, palette colour 0
		// in palette colours, and black when skip 3 drops band 0 of 10 chunks.
		[Theory]
		[InlineData("linear", 3, 3)]
		[InlineData("radial", 8, 8)]
		[InlineData("blocks", 8, 8)]
		[InlineData("corner", 5, 5)]
		public void ButterflyRendersEachStyle(string style, int x, int y)
		{
			EffectBufferClass buffer = Buffer(16, 16, Color.Blue, Color.Lime);
			Render(Start("Butterfly", style + ";1;2;normal;0;25;rainbow", buffer), 0, 1);
			Assert.Equal(Color.Red.ToArgb(), buffer.GetColor(x, y).ToArgb());
			Assert.True(Enumerable.Range(0, 256).Select(i => buffer.GetColor(i % 16, i / 16).ToArgb()).Distinct().Count() > 10);
			Render(Start("Butterfly", style + ";1;2;normal;0;25;palette", buffer), 0, 1);
			Assert.Equal(Color.Blue.ToArgb(), buffer.GetColor(x, y).ToArgb());
			Render(Start("Butterfly", style + ";10;3;normal;0;25;rainbow", buffer), 0, 1);
			Assert.True(buffer.IsBlack(x, y));
			Assert.Contains(Enumerable.Range(0, 256), i => !buffer.IsBlack(i % 16, i / 16));
		}

		[Fact]
		public void ColorWashFillsWithPaletteColourZeroAndFades()
		{
			EffectBufferClass buffer = Buffer(5, 5, Color.Lime, Color.Red);
			Render(Start("ColorWash", "full;full", buffer), 0);
			Assert.All(Enumerable.Range(0, 25), i => Assert.Equal(Color.Lime.ToArgb(), buffer.GetColor(i % 5, i / 5).ToArgb()));
			Render(Start("ColorWash", "center_on;top_to_bottom", buffer), 0);
			Assert.Equal(Color.FromArgb(0, 204, 0).ToArgb(), buffer.GetColor(2, 4).ToArgb());
			Assert.True(buffer.IsBlack(0, 4));
			Assert.True(buffer.IsBlack(2, 0));
			Render(Start("ColorWash", "left_to_right;full", buffer), 0);
			Assert.Equal("G...", Line(buffer, true).Substring(0, 4));
			buffer = Buffer(1, 1, Color.Lime);
			Render(Start("ColorWash", "center_on;center_on", buffer), 0);
			Assert.Equal(Color.Lime.ToArgb(), buffer.GetColor(0, 0).ToArgb());
		}

		[Theory]
		[InlineData("Bars", "block_left;2,4;True;True;5,40;-50,20", "down", "down;1,1;False;False;12,12;0,0", "nope;3", "up;3,3;False;False;12,12;0,0")]
		[InlineData("Butterfly", "corner;3,7;4,5;reverse;90,180;10,30;palette", "radial", "radial;1,1;2,2;normal;0,0;25,25;rainbow", "nope;5", "linear;5,5;2,2;normal;0,0;25,25;rainbow")]
		[InlineData("ColorWash", "center_off;bottom_to_top", "right_to_left", "right_to_left;full", "nope", "full;full")]
		public void SettingsStringRoundTripsAndDefaultsTheRest(string name, string full, string shorter, string shorterRead, string unknown, string unknownRead)
		{
			EffectBufferClass buffer = Buffer(4, 4, Color.Red);
			Assert.Equal(full, Start(name, full, buffer).Parms2String());
			Assert.Equal(shorterRead, Start(name, shorter, buffer).Parms2String());
			Assert.Equal(unknownRead, Start(name, unknown, buffer).Parms2String());
		}

		static Dictionary<string, string> Keys(string pairs)
		{
			return pairs.Split(' ').ToDictionary(p => p.Split('=')[0], p => p.Split('=')[1]);
		}

		[Theory]
		[InlineData("Bars", "CHOICE_Bars_Direction=H-compress SLIDER_Bars_BarCount=3 CHECKBOX_Bars_Highlight=1 CHECKBOX_Bars_3D=0 SLIDER_Speed=3", "H_compress;3,3;True;False;7,7;0,0")]
		[InlineData("Bars", "CHOICE_Bars_Direction=sideways", "up;1,1;False;False;12,12;0,0")]
		[InlineData("Butterfly", "CHOICE_Butterfly_Colors=Palette CHOICE_Butterfly_Direction=Reverse SLIDER_Butterfly_Style=5 SLIDER_Butterfly_Chunks=4 SLIDER_Butterfly_Skip=3 SLIDER_Speed=10", "corner;4,4;3,3;reverse;0,0;25,25;palette")]
		[InlineData("Butterfly", "SLIDER_Butterfly_Style=4", "linear;1,1;2,2;normal;0,0;25,25;rainbow")]
		[InlineData("ColorWash", "CHECKBOX_ColorWash_HFade=1 CHECKBOX_ColorWash_VFade=0", "center_on;full")]
		public void ImportParmsMapsXlights3Keys(string name, string pairs, string expected)
		{
			EffectBaseClass effect = Start(name, "", Buffer(4, 4, Color.Red));
			effect.ImportParms(EffectBaseClass.ImportXlights3, Keys(pairs));
			Assert.Equal(expected, effect.Parms2String());
		}

		[Fact]
		public void TimingGivesEffectTickAndTimeRatioThatSettingsFollow()
		{
			EffectBufferClass buffer = Buffer(8, 8, Color.Red, Color.Lime);
			buffer.StartEffect(100, 200);
			buffer.AbsoluteTick = 150;
			Assert.Equal(50, buffer.EffectTick);
			Assert.Equal(0.5, buffer.TimeRatio);
			buffer.AbsoluteTick = 250;
			Assert.Equal(1.0, buffer.TimeRatio);
			buffer.AbsoluteTick = 50;
			Assert.Equal(-50, buffer.EffectTick);
			Assert.Equal(0.0, buffer.TimeRatio);
			buffer.StartEffect(300, -1);
			Assert.Equal(100, buffer.ExpectedTicks);

			// The palette repeat goes from 1 to 2 over the effect, so the bars halve.
			EffectBaseClass bars = Start("Bars", "down;1,2;False;False;0;0", buffer);
			Render(bars, 0);
			Assert.Equal("RRRRGGGG", Line(buffer, false));
			Render(bars, 10);
			Assert.Equal("RRGGRRGG", Line(buffer, false));
		}

		[Fact]
		public void BarsImportThrowsWithoutDirectionAndOtherFormatsChangeNothing()
		{
			EffectBaseClass bars = Start("Bars", "", Buffer(4, 4, Color.Red));
			Assert.Throws<KeyNotFoundException>(() => bars.ImportParms(EffectBaseClass.ImportXlights3, Keys("SLIDER_Speed=3")));
			bars.ImportParms("other", Keys("CHOICE_Bars_Direction=down"));
			Assert.Equal("up;1,1;False;False;12,12;0,0", bars.Parms2String());
		}

		[Fact]
		public void ColorWashImportLeavesUncheckedFadesAsTheyWere()
		{
			EffectBaseClass wash = Start("ColorWash", "left_to_right;top_to_bottom", Buffer(4, 4, Color.Red));
			wash.ImportParms(EffectBaseClass.ImportXlights3, Keys("CHECKBOX_ColorWash_HFade=0 CHECKBOX_ColorWash_VFade=1"));
			Assert.Equal("left_to_right;center_on", wash.Parms2String());
		}

		[Fact]
		public void SettingsAreHeldWithinTheirRangeAndBadFlagsThrow()
		{
			EffectBufferClass buffer = Buffer(4, 4, Color.Red);
			Assert.Equal("up;5,5;False;False;0,50;-50,-50", Start("Bars", "up;9;False;False;-5,99;-80", buffer).Parms2String());
			Assert.Throws<FormatException>(() => Start("Bars", "up;1;yes", buffer));
		}

		// Bars reads palette indexes outside the active colours when there are none, or when the
		// tick lies before the start: it renders black, and does not throw.
		[Theory]
		[InlineData(0, 25)]
		[InlineData(2, 5)]
		public void BarsWithNoColoursOrBeforeTheStartRendersWithoutThrowing(int colors, long tick)
		{
			EffectBufferClass buffer = Buffer(8, 8, new[] { Color.Red, Color.Lime }.Take(colors).ToArray());
			EffectBaseClass bars = Start("Bars", "block_down;1;False;False;50;0", buffer);
			buffer.StartEffect(20, 30);
			Render(bars, tick);
			Assert.Contains('K', Line(buffer, false));
		}
	}
}
