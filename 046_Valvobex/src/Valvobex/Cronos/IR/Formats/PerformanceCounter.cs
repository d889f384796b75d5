/*
 * Times a code section in CPU timestamp-counter clocks and converts the count to milliseconds
 * using a clock rate measured over the same interval. Start must be called before End, and End
 * before Msec or DebugOutput.
 */
namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// Measures elapsed CPU timestamp-counter ticks between Start and End. End derives m_freqMhz
    /// from the same interval measured with Stopwatch.
    /// </summary>
    public class PerformanceCounter
    {
        private int m_freqMhz;
        private ulong m_start;
        private ulong m_end;
        private long m_swStart;

        public void Start()
        {
            m_start = NativeFunctions.ReadTimeStampCounter();
            m_swStart = System.Diagnostics.Stopwatch.GetTimestamp();
        }

        public void End()
        {
            m_end = NativeFunctions.ReadTimeStampCounter();
            long ticks = System.Diagnostics.Stopwatch.GetTimestamp() - m_swStart;
            // If no Stopwatch time has passed, m_freqMhz is not updated, and Msec then divides by
            // the previous rate or by 0.
            if (ticks > 0)
            {
                // Derive clocks per microsecond from the measured interval.
                double micros = ticks * 1000000d / System.Diagnostics.Stopwatch.Frequency;
                // For example, 3,000,000 clocks over 1,000 µs gives 3,000, meaning 3 GHz.
                m_freqMhz = (int)((m_end - m_start) / micros);
            }
        }

        public ulong Clocks()
        {
            // Unsigned subtraction: if End runs before Start, or the counter goes backwards, the
            // result wraps to a very large number.
            return m_end - m_start;
        }

        public double Msec()
        {
            // Clocks divided by clocks per millisecond: 3,000,000 clocks at 3,000 MHz gives
            // 3,000,000 / 3,000,000 = 1.0 ms. With m_freqMhz at 0 the result is infinity, or NaN
            // for zero clocks.
            return ((double)(m_end - m_start) / (m_freqMhz * 1000d));
        }

        public void DebugOutput(string function, int count)
        {
            string message = function + " ";
            // Average clocks per iteration using integer division; a count of 0 throws
            // DivideByZeroException here.
            message += ((m_end - m_start) / (ulong)(long)count).ToString();
            message += " clock cycles and ";
            double num = this.Msec() / (float)count;
            message += num.ToString("F2");
            string.Concat(message, " Ms");
        }
    }
}
