using System;

namespace Valvobex.Atlas.Live.Discovery
{
    /// <summary>
    /// EventArgs for OnCameraLost
    /// </summary>
    /// <remarks>Use camera to interact w/ camera</remarks>
    public class CameraLostEventArgs : EventArgs
    {
        /// <summary>
        /// Created only inside the library, when a scanner reports a camera lost.
        /// </summary>
        internal CameraLostEventArgs(DeviceIdentifier deviceIdentifier)
        {
            Device = deviceIdentifier;
        }

        /// <summary>
        /// Camera Id
        /// </summary>
        public DeviceIdentifier Device { get; }
    }
}
