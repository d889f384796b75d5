/*
 * Carries the NetworkIdentity NetworkScanner removed from its list, for NetworkCameraLost
 * handlers.
 */
using System;

namespace Valvobex.Atlas.Live.Discovery
{
    public class NetworkCameraLostEventArgs : EventArgs
    {
        internal NetworkCameraLostEventArgs(NetworkIdentity identity)
        {
            Camera = identity;
        }

        public NetworkIdentity Camera { get; }
    }
}
