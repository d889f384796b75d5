/*
 * Declares unsafe callback delegate types that take a pointer to a native device info or device
 * event structure, plus a [Flags] enum of device-scan sources.
 */
namespace Valvobex.Cronos.Net.NetworkInformation
{
    using System;

    public unsafe delegate void NativeHandlerBonjourResolveReply(global::NativeDeviceInfo* pInfo);

    public unsafe delegate void NativeHandlerBonjourDeviceReply(global::NativeDeviceEvent* pInfo);

    /// <summary>
    /// Scan device flags, masks
    /// </summary>
    [FlagsAttribute()]
    public enum ScanDevicesFlag
    {
        /// <summary>
        /// 511 is the OR of every bit from 1 through 256, so ALL sets each source bit listed below.
        /// </summary>
        SCAN_DEVICES_ALL = 511,
        SCAN_DEVICES_PLEORA_EBUS = 256,
        SCAN_DEVICES_MOCKUP_CAMERA = 128,
        SCAN_DEVICES_CAMLINK = 64,
        SCAN_DEVICES_PLUGINS = 32,
        SCAN_DEVICES_NET_ADAPTERS = 16,
        SCAN_DEVICES_BONJOUR = 8,
        SCAN_DEVICES_CAPTURE = 4,
        SCAN_DEVICES_PLEORA = 2,
        SCAN_DEVICES_ATS = 1,
        SCAN_DEVICES_NONE = 0,
    }
}
