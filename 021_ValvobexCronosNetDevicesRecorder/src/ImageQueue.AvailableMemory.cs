using System;
using System.Diagnostics;

namespace Valvobex.Cronos.Net.Devices.Recorder
{
    public partial class ImageQueue
    {
        /// <summary>
        /// Memory the process can use for the queue: the lower of the address space left to the
        /// process and the available physical memory, where the system reports it.
        /// </summary>
        /// <returns>the available memory in bytes</returns>
        public static long CheckForAvailableMemory()
        {
            long mem = Environment.Is64BitProcess ? long.MaxValue : int.MaxValue - GC.GetTotalMemory(false);
            try
            {
                using (PerformanceCounter counter = new PerformanceCounter("Memory", "Available Bytes"))
                {
                    mem = Math.Min(mem, (long)counter.NextValue());
                }
            }
            catch (Exception)
            {
            }
            return mem;
        }
    }
}
