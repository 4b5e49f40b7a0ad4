using System;

namespace ZenriVel.PixelEditor.Effects
{
	/// <summary>
	/// An effect setting held within min..max (minLabel and maxLabel name the two ends on the
	/// editor's slider). It has a start and an end value, so it can change over the effect.
	/// </summary>
	class IntRange
	{
		int m_Min;
		int m_Max;
		int m_Start;
		int m_End;

		public IntRange(int min, int max, string minLabel, string maxLabel)
		{
			m_Min = min;
			m_Max = max;
			m_Start = m_End = min;
		}

		/// <summary>
		/// The value at timeRatio: the start value at 0, the end value at 1.
		/// </summary>
		public int GetValue(double timeRatio)
		{
			return m_Start + (int)Math.Round((m_End - m_Start) * timeRatio);
		}

		public void SetLockedValue(int value)
		{
			m_Start = m_End = Hold(value);
		}

		public void SetLockedValue(string value)
		{
			SetLockedValue(Convert.ToInt32(value));
		}

		/// <summary>
		/// "start,end", read back by FromString.
		/// </summary>
		public override string ToString()
		{
			return m_Start + "," + m_End;
		}

		/// <summary>
		/// Reads "start,end", or a plain number as a locked value.
		/// </summary>
		public void FromString(string text)
		{
			string[] values = text.Split(',');
			m_Start = Hold(Convert.ToInt32(values[0]));
			m_End = Hold(Convert.ToInt32(values[values.Length - 1]));
		}

		int Hold(int value)
		{
			return Math.Max(m_Min, Math.Min(m_Max, value));
		}
	}
}
