/*
 * Picks the camera adapter for a discovered device: Spinnaker devices get a SpinnakerAdapter,
 * every other device type gets a CLICameraAdapter, and the GigE Vision path always returns a
 * SpinnakerAdapter.
 */
using Valvobex.Atlas.Live.Discovery;
using Valvobex.Atlas.Live.Interfaces;
using Valvobex.Atlas.Live.CameraEngines;

namespace Valvobex.Atlas.Live.Device
{
    static class CameraFactory
    {
        public static ICameraAdapter Create(CameraDeviceInfo cameraDeviceInfo)
        {
            if (cameraDeviceInfo.CameraDeviceType == Interface.Spinnaker)
            {
                return new SpinnakerAdapter();
            }
            return new CLICameraAdapter();
        }

        public static ICameraAdapter CreateGigeVisionCamera()
        {
            return new SpinnakerAdapter();
        }
    }
}
