/*
 * Interface-kind bit masks for scans; each member is a separate power of two, 1 through 64, so
 * masks combine with bitwise OR.
 */
namespace Valvobex.Cronos.Net.NetworkInformation
{
    /// <summary>
    /// Scan interfaces flags, masks
    /// </summary>
    public enum InterfacesFlags
    {
        SCAN_INTERFACE_SERIAL = 64,
        SCAN_INTERFACE_ETHERNET = 32,
        SCAN_INTERFACE_FRAMELINK_EXPRESS = 16,
        SCAN_INTERFACE_FRAMELINK = 8,
        SCAN_INTERFACE_CORECO = 4,
        SCAN_INTERFACE_USB = 2,
        SCAN_INTERFACE_ALL = 1,
    }
}
