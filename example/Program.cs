using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace ZenriVel.PixelEditor.Effects
{
	/// <summary>
	/// Does the editor's part: renders an effect over its frames and saves the last one as PNG.
	/// </summary>
	static class Program
	{
		static int Main(string[] args)
		{
			if (args.Length < 7)
			{
				Console.Error.WriteLine("usage: RenderExample <Bars|Butterfly|ColorWash> <settings> <palette> <width> <height> <frames> <out.png>");
				return 1;
			}
			int width = int.Parse(args[3]);
			int height = int.Parse(args[4]);
			int frames = int.Parse(args[5]);
			EffectBufferClass buffer = new EffectBufferClass(width, height);
			buffer.String2Palette(args[2]);
			EffectBaseClass effect = (EffectBaseClass)Activator.CreateInstance(typeof(EffectBaseClass).Assembly.GetType("ZenriVel.PixelEditor.Effects.Effect" + args[0], true));
			effect.buffer = buffer;
			effect.String2Parms(args[1]);
			effect.ResetState(true);
			buffer.StartEffect(0, frames);
			for (int tick = 0; tick < frames; tick++)
			{
				buffer.AbsoluteTick = tick;
				effect.Render();
			}
			using (Bitmap bitmap = new Bitmap(width, height))
			{
				buffer.SetBitmap(bitmap);
				bitmap.Save(args[6], ImageFormat.Png);
			}
			Console.WriteLine(effect.Parms2String());
			return 0;
		}
	}
}
