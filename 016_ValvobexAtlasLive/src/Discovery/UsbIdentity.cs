/*
 * Holds a USB camera's name and native identifier; CreateDevice builds a CameraDeviceInfo on the
 * Usb interface from that identifier and a format.
 */
namespace Valvobex.Atlas.Live.Discovery
{
    public class UsbIdentity
    {
        public string Name;
        public string DeviceIdentifier;

        public CameraDeviceInfo CreateDevice(ImageFormat format)
        {
            return CameraDeviceInfo.Create(DeviceIdentifier, Interface.Usb, format);
        }
    }
}
