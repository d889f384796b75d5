/*
 * Carries the GigabitIdentity that GigabitScanner removed from its list, for GigabitCameraLost
 * handlers.
 */
using System;

namespace Valvobex.Atlas.Live.Discovery
{
    public class GigabitCameraLostEventArgs : EventArgs
    {
        internal GigabitCameraLostEventArgs(GigabitIdentity identity)
        {
            Camera = identity;
        }

        public GigabitIdentity Camera { get; }
    }
}
