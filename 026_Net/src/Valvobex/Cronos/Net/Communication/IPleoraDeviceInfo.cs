/*
 * Holds the identifying fields of one Pleora device: interface and device indexes, IP and MAC
 * addresses, user-defined name, model and manufacturer text.
 */
namespace Valvobex.Cronos.Net.Communication
{
    public abstract class IPleoraDeviceInfo
    {
        // Fields
        public int nInterfaceIndex;
        public int nDeviceIndex;
        public string strIPAddress;
        public string strMACAddress;
        public string strUserDefinedName;
        public string strModel;
        public string strManufacturerInfo;    
    }
}
