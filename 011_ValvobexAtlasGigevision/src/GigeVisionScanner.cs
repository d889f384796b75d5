/*
 * Finds GigE devices through a native discovery object that is created on the first scan, kept for
 * later scans, and disposed with the scanner.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Valvobex.Atlas.Image.Helpers;

namespace Valvobex.Atlas.Gigevision
{
    public class GigeVisionScanner : DisposableObject
    {
        private NativeDiscovery nativeDiscovery;

        /// <summary>
        /// Dispose managed resources
        /// </summary>
        protected override void DisposeManagedResources()
        {
            if (nativeDiscovery != null)
            {
                nativeDiscovery.Dispose();
            }

            base.DisposeManagedResources();
        }

        /// <summary>
        /// Scans for GigE device(s)
        /// </summary>
        /// <returns>Returns list of GigE device(s)</returns>
        public Task<List<GigeVisionDevice>> Scan()
        {
            TaskCompletionSource<List<GigeVisionDevice>> taskScan = new TaskCompletionSource<List<GigeVisionDevice>>();

            // The object is created lazily, so a scanner that never scans never allocates it.
            if (nativeDiscovery == null)
            {
                nativeDiscovery = new NativeDiscovery();
            }

            List<GigeVisionDevice> devices = nativeDiscovery.Scan();
            // The scan runs on the calling thread, so the returned task has already completed when
            // it is handed back.
            taskScan.SetResult(devices);

            return taskScan.Task;
        }

        
    }
}
