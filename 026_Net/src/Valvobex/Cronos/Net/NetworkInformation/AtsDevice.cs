/*
 * Pairs an interface index with a camera serial number and interface name, all exposed as public
 * fields. The parameterless constructor marks an unset device with index -1 and empty strings
 * instead of the defaults 0 and null.
 */
namespace Valvobex.Cronos.Net.NetworkInformation
{
    public class AtsDevice
    {
        public AtsDevice(int nInterfaceIndex, string strCameraSerialNumber, string strInterfaceName)
        {
            this.m_nInterfaceIndex = nInterfaceIndex;
            this.m_strCameraSerialNumber = strCameraSerialNumber;
            this.m_strInterfaceName = strInterfaceName;
        }

        public AtsDevice()
        {
            this.m_nInterfaceIndex = -1;
            this.m_strCameraSerialNumber = "";
            this.m_strInterfaceName = "";
        }

        public int m_nInterfaceIndex;
        public string m_strCameraSerialNumber;
        public string m_strInterfaceName;
    }
}
