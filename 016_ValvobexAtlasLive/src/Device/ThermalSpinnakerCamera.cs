using Valvobex.Atlas.Live.Discovery;
using Valvobex.Atlas.Live.Security;

namespace Valvobex.Atlas.Live.Device
{
    /// <summary>
    /// Represents a thermal camera that uses the Spinnaker library to communicate with
    /// the camera instead of directly via GevVision. Requires additionally installing
    /// Spinnaker on the target machine.
    /// </summary>
    public class ThermalSpinnakerCamera : ThermalCamera
    {

        /// <summary>
        /// Creates a default instance of the GigeVisionCamera using the factory class.
        /// </summary>
        internal override void CreateDeviceFromFactory()
        {
            // Builds the device through the GigE Vision factory instead of the default one.
            this.Device = CameraFactory.CreateGigeVisionCamera();
        }

        /// <summary>
        /// Connect to a given camera. The camera may be currently found.
        /// </summary>
        /// <param name="camera">The camera to connect to</param>
        public override void Connect(CameraDeviceInfo camera, SecurityParameters securityParameters)
        {
            // The info is set directly and the base Connect is bypassed, so securityParameters is
            // ignored.
            this.CameraDeviceInfo = camera;
            this.ConnectCamera();
        }

    }
}
