/*
 * Times a section between Start and End from Module1's clock readings and formats the elapsed span
 * as ticks and as milliseconds.
 */
namespace Valvobex.Cronos.Filter.Adapter
{
    public class PerformanceCounter
    {
        private double m_start;
        private double m_end;
        private double m_ticks;

        public PerformanceCounter()
        {
            m_start = 0.0;
            m_end = 0.0;
            m_ticks = 0.0;
        }

        public void Start()
        {
            m_start = Module1.omp_get_wtime();
        }

        public void End()
        {
            m_end = Module1.omp_get_wtime();
            m_ticks = Module1.omp_get_wtick();
        }

        public void DisplayOutput(string function)
        {
            string text = function + " ";
            // The elapsed span divided by the tick length read at End gives the count of clock
            // ticks.
            text += ((m_end - m_start) / m_ticks).ToString("F2");
            text += " clock cycles and ";

            // The span is multiplied by 1000 to give the figure reported with the Ms suffix.
            double num = (m_end - m_start) * 1000.0;
            text += num.ToString("F2");
            text += " Ms";
        }
    }
}
