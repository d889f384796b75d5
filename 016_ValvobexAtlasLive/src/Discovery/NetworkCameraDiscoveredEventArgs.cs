/*
 * Carries the NetworkIdentity that NetworkScanner has just added, for NetworkCameraDetected
 * handlers.
 */
using System;

namespace Valvobex.Atlas.Live.Discovery
{
    public class NetworkCameraDiscoveredEventArgs : EventArgs
    {
        internal NetworkCameraDiscoveredEventArgs(NetworkIdentity identity)
        {
            Camera = identity;
        }

        public NetworkIdentity Camera { get; }
    }
}
