/*
 * Holds the name, IP and device identifier reported for a network camera; both CreateDevice
 * overloads build a CameraDeviceInfo from the IP alone on the Network interface.
 */
namespace Valvobex.Atlas.Live.Discovery
{
    public class NetworkIdentity
    {
        public string Name;
        public string Ip;
        public string DeviceIdentifier;

        public CameraDeviceInfo CreateDevice(ImageFormat format)
        {
            return CameraDeviceInfo.Create(Ip, Interface.Network, format);
        }

        public CameraDeviceInfo CreateDevice()
        {
            return CameraDeviceInfo.Create(Ip, Interface.Network);
        }
    }
}
