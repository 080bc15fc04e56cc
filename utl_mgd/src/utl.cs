using System.Diagnostics;

namespace utl
{
    /// <summary>
    /// Interval timer kept in unmanaged memory (callers hold it by pointer). Elapsed is in
    /// seconds and sums every Start..Stop interval since the last Reset, plus the running one.
    /// </summary>
    public struct PerformanceTimer
    {
        private long m_start;
        private long m_elapsed;
        private int m_running;

        public static unsafe PerformanceTimer* Init(PerformanceTimer* p)
        {
            *p = default(PerformanceTimer);
            return p;
        }

        public void Start()
        {
            if (m_running == 0) {
                m_start = Stopwatch.GetTimestamp();
                m_running = 1;
            }
        }

        public void Stop()
        {
            if (m_running != 0) {
                m_elapsed += Stopwatch.GetTimestamp() - m_start;
                m_running = 0;
            }
        }

        public void Reset()
        {
            m_elapsed = 0;
            m_start = Stopwatch.GetTimestamp();
        }

        public double Elapsed()
        {
            long ticks = m_elapsed + (m_running != 0 ? Stopwatch.GetTimestamp() - m_start : 0);
            return (double)ticks / Stopwatch.Frequency;
        }
    }

    /// <summary>
    /// Interrupt flag shared with native code by pointer.
    /// </summary>
    public struct InterruptControl
    {
        public int m_interrupt;
    }
}
