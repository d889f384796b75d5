using System;

namespace Valvobex.Atlas.Live.Discovery
{
    /// <summary>
    /// EventArgs for OnCameraFound
    /// </summary>
    /// <remarks>Use camera to interact w/ camera</remarks>
    public class CameraDiscoveredEventArgs : EventArgs
    {
        /// <summary>
        /// Created only inside the library, when a scanner reports a camera found.
        /// </summary>
        internal CameraDiscoveredEventArgs(DeviceIdentifier deviceIdentifier)
        {
            Device = deviceIdentifier;
        }

        /// <summary>
        /// Camera Id
        /// </summary>
        public DeviceIdentifier Device { get; }
    }
}
