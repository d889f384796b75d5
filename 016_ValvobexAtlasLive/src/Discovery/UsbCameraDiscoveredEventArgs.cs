/*
 * Carries the UsbIdentity that UsbScanner has just added, for UsbCameraDetected handlers.
 */
using System;

namespace Valvobex.Atlas.Live.Discovery
{
    public class UsbCameraDiscoveredEventArgs : EventArgs
    {
        internal UsbCameraDiscoveredEventArgs(UsbIdentity identity)
        {
            Camera = identity;
        }

        public UsbIdentity Camera { get; }
    }
}
