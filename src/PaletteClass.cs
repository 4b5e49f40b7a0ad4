using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace ZenriVel.PixelEditor.Effects
{
	using DotNetShared;

	/// <summary>
	/// The palette behind EffectBufferClass: entries with a start and an end colour, each active
	/// or not.
	/// </summary>
	class PaletteClass
	{
		struct Entry
		{
			public Color start;
			public Color end;
			public bool active;
		}

		List<Entry> m_Entries = new List<Entry>();

		public bool StartEndColors
		{
			get;
			set;
		}

		public int ActiveColorCount
		{
			get { return m_Entries.FindAll(e => e.active).Count; }
		}

		public void AddEntry(Color startColor, Color endColor, bool active)
		{
			m_Entries.Add(new Entry { start = startColor, end = endColor, active = active });
		}

		public void Clear()
		{
			m_Entries.Clear();
		}

		/// <summary>
		/// The idx-th active entry: its start colour, or with StartEndColors its blend from start
		/// to end at timeRatio. An index outside the active entries gives black.
		/// </summary>
		public Color GetColor(int idx, double timeRatio)
		{
			foreach (Entry e in m_Entries)
			{
				if (e.active && idx-- == 0)
				{
					return StartEndColors ? ColorUtils.Get2ColorBlend(e.start, e.end, timeRatio) : e.start;
				}
			}
			return Color.Black;
		}

		public bool GetEntry(int idx, out Color startColor, out Color endColor, out bool active)
		{
			bool found = idx >= 0 && idx < m_Entries.Count;
			Entry e = found ? m_Entries[idx] : new Entry();
			startColor = e.start;
			endColor = e.end;
			active = e.active;
			return found;
		}

		/// <summary>
		/// StartEndColors, then each entry as start,end,active with the colours in hex ARGB, for
		/// example "False;FFFF0000,FF0000FF,True;FF00FF00,FF00FF00,False".
		/// </summary>
		public string Palette2String()
		{
			string text = StartEndColors.ToString();
			foreach (Entry e in m_Entries)
			{
				text += ";" + e.start.ToArgb().ToString("X8") + "," + e.end.ToArgb().ToString("X8") + "," + e.active;
			}
			return text;
		}

		public void String2Palette(string paletteString)
		{
			string[] parts = paletteString.Split(';');
			StartEndColors = Convert.ToBoolean(parts[0]);
			Clear();
			for (int i = 1; i < parts.Length; i++)
			{
				string[] entry = parts[i].Split(',');
				AddEntry(Color.FromArgb(int.Parse(entry[0], NumberStyles.HexNumber)),
					Color.FromArgb(int.Parse(entry[1], NumberStyles.HexNumber)), Convert.ToBoolean(entry[2]));
			}
		}
	}
}
