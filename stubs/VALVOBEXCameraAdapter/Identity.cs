// Stands in for the identity and scanner types of the camera SDK wrapper VALVOBEXCameraAdapter
// (a C++/CLI assembly) that 016 Valvobex.Atlas.Live discovers cameras with: the members 016 calls.
// The one camera it knows is the SDK's camera emulator (EmulatedCamera).
using System;
using System.Collections.Generic;

namespace VALVOBEXCameraAdapter
{
    /// <summary>
    /// Both naming schemes are in use: Network is eScanDevicesGigE, Gigabit is eScanDevicesFileGvsp.
    /// </summary>
    [Flags]
    public enum ScanDevicesFlag
    {
        eScanDevicesNone = 0,
        eScanDevicesUsb = 1,
        eScanDevicesGigE = 2,
        eScanDevicesFirewire = 4,
        eScanDevicesEmulator = 8,
        eScanDevicesBluetooth = 16,
        eScanDevicesFileGvsp = 32,
        eScanDevicesAll = 0x7FFFFFFF,
        Usb = eScanDevicesUsb,
        Network = eScanDevicesGigE,
        Firewire = eScanDevicesFirewire,
        Emulator = eScanDevicesEmulator,
        Bluetooth = eScanDevicesBluetooth,
        Gigabit = eScanDevicesFileGvsp,
        All = eScanDevicesAll
    }

    public enum AuthenticationStatus
    {
        statusPending,
        statusApproved,
        statusRefused
    }

    public enum CameraError
    {
        NoError,
        ConnectionFailed,
        CameraNotFound,
        CameraLocked,
        Unknown
    }

    public class StreamingFormat
    {
        public string Name { get; set; }
        public bool IsFFF { get; set; }
    }

    public class AdapterInformation
    {
        public string Name { get; set; }
        public string MacAddress { get; set; }
        public bool IsWireless { get; set; }
    }

    public class IpSettings
    {
        public bool IsValid { get; set; }
        public string DefaultGateway { get; set; }
        public string SubnetMask { get; set; }
        public string MacAddress { get; set; }
        public string IpAddress { get; set; }
        public string Hosttarget { get; set; }
        public string Error { get; set; }
        public AdapterInformation AdapterInformation { get; set; } = new AdapterInformation();
    }

    public class UvcSettings
    {
        public bool IsValid { get; set; }
        public string DevId { get; set; }
        public string InterfaceName { get; set; }
    }

    public class Identity
    {
        public List<StreamingFormat> Formats { get; set; }
        public StreamingFormat SelectedFormat { get; set; }
        public string DeviceIdentifier { get; set; }
        public bool IsRecorderEnabled { get; set; }
        public int VideoQuality { get; set; }
        public string DisplayName { get; set; }
        public string Article { get; set; }
        public string ConfKitName { get; set; }
        public string OSImagekitName { get; set; }
        public string SerialNumber { get; set; }
        public string SWCombinationVersion { get; set; }
        public bool IsValvobexCamera { get; set; }
        public bool IsUsb3 { get; set; }
        public string TypeIdentifier { get; set; }
        public IpSettings IpSettings { get; set; } = new IpSettings();
        public UvcSettings UvcSettings { get; set; } = new UvcSettings();
    }

    public class DeviceErrorEventArgs : EventArgs
    {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class DeviceLostEventArgs : EventArgs
    {
        public string Device { get; set; }
    }

    public class DeviceEventArgs : EventArgs
    {
        public Identity DeviceIdentity { get; set; }
    }

    /// <summary>
    /// Scans for the emulated camera: Start raises CameraFound for it when the flags include the
    /// emulator, Stop raises CameraLost for it.
    /// </summary>
    public class VALVOBEXScanner : IDisposable
    {
        private readonly object _sync = new object();
        private bool _found;

        public event EventHandler<DeviceErrorEventArgs> DeviceError;
        public event EventHandler<DeviceEventArgs> CameraFound;
        public event EventHandler<DeviceLostEventArgs> CameraLost;

        public void Start(ScanDevicesFlag flags)
        {
            lock (_sync)
            {
                if (_found || (flags & ScanDevicesFlag.eScanDevicesEmulator) == 0)
                {
                    return;
                }
                _found = true;
            }
            CameraFound?.Invoke(this, new DeviceEventArgs { DeviceIdentity = EmulatedCamera.CreateIdentity() });
        }

        public void Stop()
        {
            lock (_sync)
            {
                if (!_found)
                {
                    return;
                }
                _found = false;
            }
            CameraLost?.Invoke(this, new DeviceLostEventArgs { Device = EmulatedCamera.DeviceId });
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// The emulated camera's identity for its own source on a scan that includes the emulator,
        /// or for its network address on a scan that includes the network (then with IP settings);
        /// null for anything else.
        /// </summary>
        public static Identity Find(string source, ScanDevicesFlag flags)
        {
            if (source == EmulatedCamera.Source && (flags & ScanDevicesFlag.eScanDevicesEmulator) != 0)
            {
                return EmulatedCamera.CreateIdentity();
            }
            if (source == EmulatedCamera.NetworkAddress && (flags & ScanDevicesFlag.eScanDevicesGigE) != 0)
            {
                Identity identity = EmulatedCamera.CreateIdentity();
                identity.IpSettings = new IpSettings { IsValid = true, IpAddress = source, SubnetMask = EmulatedCamera.SubnetMask, DefaultGateway = EmulatedCamera.DefaultGateway };
                return identity;
            }
            return null;
        }

        /// <summary>
        /// No certificate can be checked here: every request is refused and identity is left as
        /// given.
        /// </summary>
        public static AuthenticationStatus Resolve(string source, ScanDevicesFlag flags, string certPath, string baseName, string commonName, int timeoutMs, ref Identity identity)
        {
            return AuthenticationStatus.statusRefused;
        }
    }

    /// <summary>
    /// Address settings of the emulated camera: connects to it only, keeps what is written.
    /// </summary>
    public class IpConfig : IDisposable
    {
        private bool _connected;

        public CameraError Connect(Identity identity)
        {
            _connected = identity != null && identity.DeviceIdentifier == EmulatedCamera.DeviceId;
            return _connected ? CameraError.NoError : CameraError.CameraNotFound;
        }

        public CameraError Connect(string type, string source)
        {
            _connected = source == EmulatedCamera.Source;
            return _connected ? CameraError.NoError : CameraError.CameraNotFound;
        }

        public void Disconnect()
        {
            _connected = false;
        }

        public CameraError SetIp(string ip, string subnetMask, string gateway)
        {
            if (!_connected)
            {
                return CameraError.ConnectionFailed;
            }
            EmulatedCamera.SetAddress(ip, subnetMask, gateway, false);
            return CameraError.NoError;
        }

        public CameraError SetIpDisconnected(string host, string ip, string subnetMask, string gateway, bool dhcp)
        {
            if (host != EmulatedCamera.Source)
            {
                return CameraError.CameraNotFound;
            }
            EmulatedCamera.SetAddress(ip, subnetMask, gateway, dhcp);
            return CameraError.NoError;
        }

        public CameraError EnableDhcp()
        {
            if (!_connected)
            {
                return CameraError.ConnectionFailed;
            }
            EmulatedCamera.SetAddress(EmulatedCamera.IpAddress, EmulatedCamera.SubnetMask, EmulatedCamera.DefaultGateway, true);
            return CameraError.NoError;
        }

        public bool IsSetDhcpSupported => _connected;

        public bool IsDhcpEnabled => _connected && EmulatedCamera.IsDhcpEnabled;

        public string DefaultGateway => _connected ? EmulatedCamera.DefaultGateway : string.Empty;

        public string SubnetMask => _connected ? EmulatedCamera.SubnetMask : string.Empty;

        public void Dispose()
        {
            Disconnect();
        }
    }

    public static class CameraAdapter
    {
        public static string GetErrorMessageFromCode(int code)
        {
            return EmulatedCamera.ErrorMessage(code);
        }
    }
}
