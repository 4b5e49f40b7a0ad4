using System;

namespace ZenriVel.PixelEditor.Effects
{
    using DotNetShared;

    public partial class EffectBufferClass : rgbArrayClass
    {
        protected static Random random = new Random();

        private long m_AbsoluteTick;       // used to set colors when time doesn't matter - this is absolute time coordinate

		/// <summary>
		/// This can be negative before the start, or larger than ExpectedTicks after the end.
		/// </summary>
		public long EffectTick { get { return m_AbsoluteTick - m_StartTick; } }			// adjusted for when the effect starts - does not mean elapsed time, could go past ExpectedTicks

		public long ExpectedTicks
        {
            get { return m_EndTick - m_StartTick; }
			// we can change the effect length by adjusting either the start or end - think it's cleaner to change the beginning
            set {m_EndTick  = m_StartTick + value; }
        }

        long m_StartTick;
        public long StartTick { get { return m_StartTick; } }

        long m_EndTick;     // not sure this needs to be a member - means ticksLen = m_EndTick - m_StartTick

        double m_TimeRatio;

        public long AbsoluteTick
        {
            get { return m_AbsoluteTick; }
            set
            {
                m_AbsoluteTick = value;
                long ticksInEffect = ExpectedTicks;
				// Clamped to 0..1. It is 0 when the effect has no length or the tick is negative.
				// Example: start 100, end 200, tick 150 gives 0.5, and tick 250 gives 1.0.
				m_TimeRatio = ticksInEffect > 0 && m_AbsoluteTick >= 0 ? Math.Max(0.0, Math.Min(1.0, (double)EffectTick / ticksInEffect)) : 0.0;	// when tick is -1 the time ratio isn't valid 
            }
        }
        public void StartEffect(long startTick, long endTick)
        {
            // A negative endTick keeps the current length and only shifts the start.
            if (endTick < 0)     // make no assumptions about consistency, if start tick changes call: b.StartEffect(b.AbsoluteTick, -1)
            {
                long ticks = ExpectedTicks;
                m_StartTick = startTick;
                m_EndTick = startTick + ticks;
            }
            else
            {
                m_StartTick = startTick;
                m_EndTick = endTick;
            }
        }

    	public EffectBufferClass()
		{
		}

		public EffectBufferClass(int newWidth, int newHeight)
		{
			InitBuffer(newWidth, newHeight);
		}
    }
}
