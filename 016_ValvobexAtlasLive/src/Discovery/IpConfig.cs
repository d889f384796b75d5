/*
 * Wraps the adapter's IP configuration object for one camera, which is reached either through a
 * CameraDeviceInfo or through a source string with a GEV or RTSP protocol. Connect must run first:
 * it creates the adapter object, connects and stores the mapped result, and SetIp and EnableDhcp
 * throw until it has run. When that stored result is ConnectionFailed and a device is known, they
 * fall back to SetIpDisconnected using the device's hostname; otherwise they act on the connected
 * object. Disconnect releases the adapter object and sets Error back to NotConnected.
 */
using System;
using VALVOBEXCameraAdapter;
using Valvobex.Atlas.Live.Discovery;

namespace Valvobex.Atlas.Live.Discovery
{
    public class IpConfig
    {
        private readonly bool _gigabit;
        private readonly string _source;
        private readonly CameraDeviceInfo _device;
        private VALVOBEXCameraAdapter.IpConfig _config;
        private IpConfigError _ipConfigError;

        internal IpConfig(CameraDeviceInfo device)
        {
            Error = IpConfigError.NotConnected;
            // A null device is rejected here because the device path of Connect, SetIp and
            // EnableDhcp reads its identity and IP settings.
            _device = device ?? throw new InvalidOperationException("device is null");
        }

        public IpConfigError Error
        {
            get
            {
                return _ipConfigError;
            }
            private set
            {
                _ipConfigError = value;
            }
        }

        /// <summary>
        /// Source-based construction leaves _device null, so when Connect reports ConnectionFailed,
        /// SetIp and EnableDhcp just return that error.
        /// </summary>
        internal IpConfig(bool gigabit, string source)
        {
            _gigabit = gigabit;
            _source = source;
        }

        public IpConfigError Connect()
        {
            // A new adapter object is created on every call; the result goes into _ipConfigError,
            // which SetIp and EnableDhcp check to choose their path.
            _config = new VALVOBEXCameraAdapter.IpConfig();

            if (string.IsNullOrEmpty(_source))
            {
                if (_device == null)
                {
                    throw new InvalidOperationException("Source is empty. Make sure you use a valid source.");
                }

                // The device's Identity is cast with as, so an identity of another type reaches
                // Connect as null.
                _ipConfigError = ConvertFromCameraErrorToIpConfigError(_config.Connect(_device.Identity as VALVOBEXCameraAdapter.Identity));
            }
            else
            {
                // The gigabit flag picks the protocol name sent with the source: true gives GEV,
                // false gives RTSP.
                _ipConfigError = ConvertFromCameraErrorToIpConfigError(_config.Connect(_gigabit ? "GEV" : "RTSP", _source));
            }

            return _ipConfigError;
        }

        private static IpConfigError ConvertFromCameraErrorToIpConfigError(CameraError error)
        {
            switch (error)
            {
                case CameraError.NoError:
                    return IpConfigError.NoError;
                case CameraError.ConnectionFailed:
                    return IpConfigError.ConnectionFailed;
                case CameraError.CameraNotFound:
                    return IpConfigError.CameraNotFound;
                case CameraError.CameraLocked:
                    return IpConfigError.CameraLocked;
                case CameraError.Unknown:
                    return IpConfigError.Unknown;
                default:
                    // Any adapter error outside the five mapped values throws instead of returning
                    // a result.
                    throw new ArgumentOutOfRangeException("error");
            }
        }

        public void Disconnect()
        {
            if (_config != null)
            {
                _config.Disconnect();
                _config.Dispose();
                _config = null;
            }

            // Reset even when nothing was connected, so Error reads NotConnected after any
            // Disconnect.
            Error = IpConfigError.NotConnected;
        }

        public IpConfigError SetIp(string ip)
        {
            //Identity is used in order to connect when network id is assigned but not matching ipaddress.
            //Hence identity is not used when using source string to connect.
            if (string.IsNullOrEmpty(_source))
            {
                // Keeps the device's current subnet mask and gateway and changes only the address.
                return SetIp(ip, _device.IpSettings.SubnetMask, _device.IpSettings.DefaultGateway);
            }
            else
            {
                // Empty strings are passed for subnet mask and gateway on the source path.
                return SetIp(ip, "", "");
            }
        }

        public IpConfigError SetIp(string ip, string subnetMask, string gateway)
        {
            if (_config == null) throw new InvalidOperationException("Not connected");

            if (_ipConfigError == IpConfigError.ConnectionFailed)
            {
                if (_device == null) return _ipConfigError;
                // The last argument is false here, where EnableDhcp passes true; the device's
                // hostname names the camera while no connection exists.
                return ConvertFromCameraErrorToIpConfigError(_config.SetIpDisconnected(_device.IpSettings.Hostname, ip, subnetMask, gateway, false));
            }
            else
            {
                return ConvertFromCameraErrorToIpConfigError(_config.SetIp(ip, subnetMask, gateway));
            }
        }

        public bool IsDhcpValid
        {
            get
            {
                // Gives false when Connect has not run instead of throwing; the three properties
                // below do the same with false or an empty string.
                return _config != null && _config.IsSetDhcpSupported;
            }
        }

        public bool IsDhcpEnabled
        {
            get
            {
                return _config != null && _config.IsDhcpEnabled;
            }
        }

        public string DefaultGateway
        {
            get
            {
                return _config != null ? _config.DefaultGateway : string.Empty;
            }
        }

        public string SubnetMask
        {
            get
            {
                return _config != null ? _config.SubnetMask : string.Empty;
            }
        }

        public IpConfigError EnableDhcp()
        {
            if (_config == null) throw new InvalidOperationException("Not connected");

            if (_ipConfigError == IpConfigError.ConnectionFailed)
            {
                if (_device == null) return _ipConfigError;
                // Resends the device's existing address, mask and gateway, then disconnects, so
                // the caller must Connect again before making more changes.
                var ipConfigError = ConvertFromCameraErrorToIpConfigError(_config.SetIpDisconnected(_device.IpSettings.Hostname, _device.IpSettings.IpAddress, _device.IpSettings.SubnetMask, _device.IpSettings.DefaultGateway, true));
                Disconnect();
                return ipConfigError;
            }
            else
            {
                return ConvertFromCameraErrorToIpConfigError(_config.EnableDhcp());
            }
        }
    }
}
