/*
 * Times an interval on a raw counter read through Module1.ReadTimeStampCounter, calibrated against
 * Stopwatch. Start samples both clocks, End samples the raw counter again and derives its rate,
 * and Clocks, Msec and DebugOutput report the stored interval, so they need End to have run after
 * Start.
 */
using Valvobex.Cronos.IR;
using System.Diagnostics;

namespace Valvobex.Cronos.IR.Formats
{
	/// <summary>
	/// Summary description for PerformanceCounter.
	/// </summary>
	public class PerformanceCounter
	{
		// Methods
		public void Start()
		{
			this.m_start = Module1.ReadTimeStampCounter();
			this.m_swStart = Stopwatch.GetTimestamp();
		}

		public void End()
		{
			this.m_end = Module1.ReadTimeStampCounter();
			long ticks = Stopwatch.GetTimestamp() - this.m_swStart;
			if (ticks > 0)
			{
				// Derive clocks per microsecond from the measured interval.
				double micros = ticks * 1000000d / Stopwatch.Frequency;
				// Example: 3,000,000 counts over 1,000 microseconds gives 3000 counts per
				// microsecond; the cast truncates any fraction.
				this.m_freqMhz = (int)((this.m_end - this.m_start) / micros);
			}
		}

		public ulong Clocks()
		{
			return (this.m_end - this.m_start);
		}

		public double Msec()
		{
			// With that rate, 3,000,000 counts / (3000 * 1000) = 1 ms.
			return ((this.m_end - this.m_start) / (this.m_freqMhz * 1000d));
		}

		public void DebugOutput(string function, int count)
		{
			string message = function + " ";
			double num3;
			ulong clocksPerCall = (this.m_end - this.m_start) / ((ulong)(long)count);
			message = (message + clocksPerCall.ToString());
			message = (message + " clock cycles and ");
			num3 = this.Msec() / ((float)count);
			message = (message + num3.ToString("F2"));
			string message2 = message + " Ms";
		}



		// Fields
		private int m_freqMhz;
		private ulong m_start;
		private ulong m_end;
		private long m_swStart;
	}
}
