using System;
using System.Collections.Generic;

namespace ZenriVel.PixelEditor.Effects
{
	/// <summary>
	/// Abstract base of the effects. The caller sets buffer, then calls Render for each frame.
	/// </summary>
	public abstract class EffectBaseClass
	{
		/// <summary>
		/// Names the xLights 3 settings format that ImportParms reads.
		/// </summary>
		public const string ImportXlights3 = "xLights3";

		// separate the settings in Parms2String and String2Parms
		protected const string parmsep = ";";
		protected const char parmsepch = ';';

		/// <summary>
		/// The buffer the effect renders into, set by the caller.
		/// </summary>
		public EffectBufferClass buffer;

		public abstract string Parms2String();
		public abstract void String2Parms(string parmString);
		public abstract void ImportParms(String programNameVersion, Dictionary<string, string> dicParms);
		public abstract void ResetParms();
		public abstract void ResetState(bool newEffect);
		public abstract void Render();

		/// <summary>
		/// How many palette colours the effect reads: all of them unless the effect says otherwise.
		/// </summary>
		public virtual int MaxColorsUsed
		{
			get
			{
				return int.MaxValue;
			}
		}
	}
}
