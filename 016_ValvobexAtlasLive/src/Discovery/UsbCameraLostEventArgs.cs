/*
 * Carries the UsbIdentity that UsbScanner removed from its list, for UsbCameraLost handlers.
 */
using System;

namespace Valvobex.Atlas.Live.Discovery
{
    public class UsbCameraLostEventArgs : EventArgs
    {
        internal UsbCameraLostEventArgs(UsbIdentity identity)
        {
            Camera = identity;
        }

        public UsbIdentity Camera { get; }
    }
}
