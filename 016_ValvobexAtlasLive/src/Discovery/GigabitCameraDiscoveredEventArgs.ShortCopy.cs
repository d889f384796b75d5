/*
 * Carries the GigabitIdentity of a camera that GigabitScanner has just added to its list, for
 * GigabitCameraDetected handlers.
 */
using System;

namespace Valvobex.Atlas.Live.Discovery
{
    public class GigabitCameraDiscoveredEventArgs : EventArgs
    {
        internal GigabitCameraDiscoveredEventArgs(GigabitIdentity identity)
        {
            Camera = identity;
        }

        public GigabitIdentity Camera { get; }
    }
}
