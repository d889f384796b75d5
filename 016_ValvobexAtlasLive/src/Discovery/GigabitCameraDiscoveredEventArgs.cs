using System;

namespace Valvobex.Atlas.Live.Discovery
{
    /// <summary>
    /// Used to hold information about the camera that was discovered.
    /// </summary>
    public class GigabitIdentity
    {
        /// <summary>
        /// The name of the camera.
        /// </summary>
        public string Name;

        /// <summary>
        /// The camera IP adress.
        /// </summary>
        public string Ip;

        /// <summary>
        /// Identifier for the connected camera
        /// </summary>
        public string DeviceIdentifier;

        /// <summary>
        /// Creates a CameraDeviceInfo from the identity.
        /// </summary>
        public CameraDeviceInfo CreateDevice()
        {
            // Returns null when the scanner finds no camera at this address.
            return CameraDeviceInfo.Create(this.Ip, Interface.Gigabit);
        }

        /// <summary>
        /// Create a new CameraDevice from an ip address.
        /// </summary>
        /// <param name="ip">The IP address.</param>
        /// <returns>The CameraDevice.</returns>
        public static CameraDeviceInfo CreateFromIp(string ip)
        {
            // Same lookup as CreateDevice, but from a bare address, without an identity instance.
            return CameraDeviceInfo.Create(ip, Interface.Gigabit);
        }
    }

    /// <summary>
    /// Contains information about the discovered camera that was found.
    /// </summary>
    public class GigabitCameraDiscoveredEventArgs : EventArgs
    {
        /// <summary>
        /// The identity reference is stored as given. Its public fields can still be changed
        /// through it.
        /// </summary>
        internal GigabitCameraDiscoveredEventArgs(GigabitIdentity identity)
        {
            Camera = identity;
        }

        /// <summary>
        /// Indicates which camera was discovered.
        /// </summary>
        public GigabitIdentity Camera { get; }
    }

    /// <summary>
    /// Contains information about the discovered camera that was lost.
    /// </summary>
    public class GigabitCameraLostEventArgs : EventArgs
    {
        internal GigabitCameraLostEventArgs(GigabitIdentity identity)
        {
            Camera = identity;
        }

        /// <summary>
        /// Indicates which camera was lost.
        /// </summary>
        public GigabitIdentity Camera { get; }
    }
}
