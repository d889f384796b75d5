using System;
using System.Collections.Generic;
using Valvobex.Atlas.Live.Security;
using Valvobex.Atlas.Live.Device;
using System.Xml;
using System.IO;

namespace Valvobex.Atlas.Live.Discovery
{
    /// <summary>
    /// Object containing ip settings for the camera.
    /// </summary>
    public class IpSettings
    {
        /// <summary>
        /// The IP address.
        /// </summary>
        public string IpAddress { get; internal set; }

        /// <summary>
        /// The camera hostname.
        /// </summary>
        public string Hostname { get; internal set; }

        /// <summary>
        /// The MAC Address.
        /// </summary>
        public string Mac { get; internal set; }

        /// <summary>
        /// The Subnet mask.
        /// </summary>
        public string SubnetMask { get; internal set; }

        /// <summary>
        /// The Default Gateway.
        /// </summary>
        public string DefaultGateway { get; internal set; }

        /// <summary>
        /// Wireless flag.
        /// </summary>
        public bool IsWireless { get; internal set; }

        /// <summary>
        /// Network adapter name.
        /// </summary>
        public string Adapter { get; internal set; }

        /// <summary>
        /// Network adapter mac.
        /// </summary>
        public string AdapterMac { get; internal set; }

        /// <summary>
        /// Indicates wether these settings are valid or not.
        /// </summary>
        public bool IsValid { get; internal set; }
    }

    /// <summary>
    /// Represents a "discovered" VALVOBEX Telemetric Camera. To get an instance of CameraDeviceInfo, use the Discovery class.
    /// </summary>
    public class CameraDeviceInfo
    {
        /// <summary>
        /// Only this assembly may create a blank instance. Outside code uses Create, Resolve or the
        /// copy constructor.
        /// </summary>
        internal CameraDeviceInfo()
        {
        }

        /// <summary>
        /// Creates a copy of the specified device.
        /// </summary>
        /// <param name="device">The device to copy.</param>
        public CameraDeviceInfo(CameraDeviceInfo device)
        {
            // A null argument is rejected before any field is read.
            if (device == null)
            {
                throw new InvalidOperationException("CameraDeviceInfo is null");
            }

            // This is a shallow copy: IpSettings, StreamingFormats and Identity are shared with
            // the source, so changing them through one instance shows in the other.
            CameraDeviceType = device.CameraDeviceType;
            Name = device.Name;
            IpSettings = device.IpSettings;
            Error = device.Error;
            StreamingFormats = device.StreamingFormats;
            SelectedStreamingFormat = device.SelectedStreamingFormat;
            DeviceIdentifier = device.DeviceIdentifier;
            Identity = device.Identity;
            Article = device.Article;
            SwCombinationVersion = device.SwCombinationVersion;
            OsImagekitName = device.OsImagekitName;
            ConfigurationKitName = device.ConfigurationKitName;
            SerialNumber = device.SerialNumber;
            IsValvobexCamera = device.IsValvobexCamera;

            // A fresh IpConfig bound to the copy is created only when there are IP settings. The
            // source's IpConfiguration is never shared.
            if (IpSettings != null)
            {
                IpConfiguration = new IpConfig(this);
            }

            VideoQuality = device.VideoQuality;
            IsRecorderEnabled = device.IsRecorderEnabled;
        }

        /// <summary>
        /// The <see cref="IpConfig"/> used to change ip settings.
        /// Only valid when the camera is connected.
        /// </summary>
        public IpConfig IpConfiguration { get; set; }

        /// <summary>
        /// Create a CameraDevice from a source and security parameters.
        /// </summary>
        /// <param name="source"> The source of the camera.</param>
        /// <param name="adapterInterface"> The communication adapter to be used.</param>
        /// <returns> The device if it was found, otherwise null.</returns>
        public static CameraDeviceInfo Create(string source, Interface adapterInterface)
        {
            // This path never queries the native scanner. The source is taken as an IP address
            // as-is, and the file format is the only and selected streaming format.
            if (adapterInterface == Interface.Spinnaker)
            {
                IpSettings ipSettings = new IpSettings { IpAddress = source };
                CameraDeviceInfo result = new CameraDeviceInfo { IpSettings = ipSettings, CameraDeviceType = adapterInterface, StreamingFormats = new List<ImageFormat> { ImageFormat.ValvobexFileFormat } };
                result.SelectedStreamingFormat = result.StreamingFormats[0];
                return result;
            }

            // Other interfaces go through the native scanner. If nothing is found, null is
            // returned.
            VALVOBEXCameraAdapter.Identity identity = VALVOBEXCameraAdapter.VALVOBEXScanner.Find(source, ConvertInterfaceEnumToNative(adapterInterface));

            return identity != null ? Discovery.CreateCameraDeviceInfo(identity) : null;
        }

        /// <summary>
        /// Resolve the source into a camera device..
        /// </summary>
        /// <param name="source">The source address. Could be an ip-address aso.</param>
        /// <param name="securityParameters">The <see cref="SecurityParameters"/>.</param>
        /// <param name="deviceInfo">The resulting <see cref="CameraDeviceInfo"/>, only valid when authenticationStatus is Approved.</param>
        /// <returns>The <see cref="AuthenticationStatus"/>.</returns>
        public static AuthenticationStatus Resolve(string source, SecurityParameters securityParameters, out CameraDeviceInfo deviceInfo)
        {
            deviceInfo = null;

            // A missing timeout defaults to 10000 ms. The cast truncates, so 2.5 s becomes 2500
            // and fractions of a millisecond are dropped. securityParameters must not be null.
            int timeoutMs = securityParameters.Timeout.HasValue ? (int)securityParameters.Timeout.Value.TotalMilliseconds : 10000;

            // The search is always over the network, whatever the source looks like.
            VALVOBEXCameraAdapter.Identity identity = new VALVOBEXCameraAdapter.Identity();
            VALVOBEXCameraAdapter.AuthenticationStatus authenticationStatus = VALVOBEXCameraAdapter.VALVOBEXScanner.Resolve(
                source,
                VALVOBEXCameraAdapter.ScanDevicesFlag.eScanDevicesGigE,
                securityParameters.CertificatePath,
                securityParameters.BaseName,
                securityParameters.CommonName,
                timeoutMs,
                ref identity);

            // deviceInfo is only set on approval. For Pending and every other status it stays
            // null.
            if (identity != null && authenticationStatus == VALVOBEXCameraAdapter.AuthenticationStatus.statusApproved)
            {
                deviceInfo = Discovery.CreateCameraDeviceInfo(identity);
            }

            // Native statuses other than Pending and Approved all become Unknown.
            switch (authenticationStatus)
            {
                case VALVOBEXCameraAdapter.AuthenticationStatus.statusPending:
                    return AuthenticationStatus.Pending;

                case VALVOBEXCameraAdapter.AuthenticationStatus.statusApproved:
                    return AuthenticationStatus.Approved;

                default:
                    return AuthenticationStatus.Unknown;
            }
        }

        /// <summary>
        /// Create a CameraDevice from a source.
        /// </summary>
        /// <param name="source">The source of the camera e.g. the Ipaddress.</param>
        /// <param name="adapterInterface">The communication adapter to be used.</param>
        /// <param name="format">The selected image format.</param>
        /// <returns>The device if it was found, otherwise null.</returns>
        public static CameraDeviceInfo Create(string source, Interface adapterInterface, ImageFormat format)
        {
            VALVOBEXCameraAdapter.Identity result = VALVOBEXCameraAdapter.VALVOBEXScanner.Find(source, ConvertInterfaceEnumToNative(adapterInterface));

            // Unlike the two-argument Create, the caller's format overrides whatever the identity
            // selected.
            if (result != null)
            {
                CameraDeviceInfo cameraResult = Discovery.CreateCameraDeviceInfo(result);
                cameraResult.SelectedStreamingFormat = format;
                return cameraResult;
            }

            return null;
        }

        /// <summary>
        /// Converts the Interface enum on to the native version.
        /// </summary>
        private static VALVOBEXCameraAdapter.ScanDevicesFlag ConvertInterfaceEnumToNative(Interface adapterInterface)
        {
            // Gigabit and Usb3 both map to the same native flag. Any value not listed throws
            // ArgumentOutOfRangeException.
            switch (adapterInterface)
            {
                case Interface.None:
                    return VALVOBEXCameraAdapter.ScanDevicesFlag.eScanDevicesNone;
                case Interface.Usb:
                    return VALVOBEXCameraAdapter.ScanDevicesFlag.eScanDevicesUsb;
                case Interface.Network:
                    return VALVOBEXCameraAdapter.ScanDevicesFlag.eScanDevicesGigE;
                case Interface.Firewire:
                    return VALVOBEXCameraAdapter.ScanDevicesFlag.eScanDevicesFirewire;
                case Interface.Emulator:
                    return VALVOBEXCameraAdapter.ScanDevicesFlag.eScanDevicesEmulator;
                case Interface.Bluetooth:
                    return VALVOBEXCameraAdapter.ScanDevicesFlag.eScanDevicesBluetooth;
                case Interface.Gigabit:
                    return VALVOBEXCameraAdapter.ScanDevicesFlag.eScanDevicesFileGvsp;
                case Interface.Usb3:
                    return VALVOBEXCameraAdapter.ScanDevicesFlag.eScanDevicesFileGvsp;
                case Interface.All:
                    return VALVOBEXCameraAdapter.ScanDevicesFlag.eScanDevicesAll;
                default:
                    throw new ArgumentOutOfRangeException("adapterInterface");
            }
        }

        /// <summary>
        /// Dump the information of this class to the specified stream.
        /// </summary>
        /// <param name="stream">The stream to dump to.</param>
        public void Dump(StreamWriter stream)
        {
            // Indented output with one attribute per line, for readability.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "  ";
            settings.NewLineOnAttributes = true;
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                // The comment records the library version, so a dump can be matched to the code
                // that wrote it.
                writer.WriteComment("Atlas version: " + CameraBase.Version);
                writer.WriteStartElement("Identity");
                writer.WriteAttributeString("Name", Name);
                writer.WriteAttributeString("Article", Article);
                writer.WriteAttributeString("SwCombinationVersion", SwCombinationVersion);
                writer.WriteAttributeString("OsImagekitName", OsImagekitName);
                writer.WriteAttributeString("ConfigurationKitName", ConfigurationKitName);
                writer.WriteAttributeString("SerialNumber", SerialNumber);
                writer.WriteAttributeString("SelectedStreamingFormat", SelectedStreamingFormat.ToString());
                writer.WriteAttributeString("IsRecorderEnabled", IsRecorderEnabled.ToString());
                writer.WriteAttributeString("CameraDeviceType", CameraDeviceType.ToString());
                writer.WriteAttributeString("Error", Error.ToString());
                writer.WriteAttributeString("DeviceIdentifier", DeviceIdentifier);

                writer.WriteStartElement("StreamingFormats");

                // StreamingFormats must not be null here, or the dump throws partway through
                // writing.
                foreach (ImageFormat format in StreamingFormats)
                {
                    writer.WriteStartElement("StreamingFormat");
                    writer.WriteAttributeString("ImageFormat", format.ToString());
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();

                // IP settings are written only when present and marked valid. Otherwise the
                // element is left out entirely.
                if (IpSettings != null)
                {
                    if (IpSettings.IsValid)
                    {
                        writer.WriteStartElement("IpSettings");
                        writer.WriteAttributeString("IsValid", IpSettings.IsValid.ToString());
                        writer.WriteAttributeString("IpAddress", IpSettings.IpAddress);
                        writer.WriteAttributeString("AdapterMac", IpSettings.AdapterMac);
                        writer.WriteAttributeString("DefaultGateway", IpSettings.DefaultGateway);
                        writer.WriteAttributeString("Hostname", IpSettings.Hostname);
                        writer.WriteAttributeString("MAC", IpSettings.Mac);
                        writer.WriteAttributeString("Subnetmask", IpSettings.SubnetMask);
                        writer.WriteAttributeString("Adapter", IpSettings.Adapter);
                        writer.WriteEndElement();
                    }
                }

                // UVC data exists only on the native identity type. Other identity types write no
                // UVC element.
                VALVOBEXCameraAdapter.Identity identity = Identity as VALVOBEXCameraAdapter.Identity;
                if (identity != null)
                {
                    if (identity.UvcSettings.IsValid)
                    {
                        writer.WriteStartElement("UVC");
                        writer.WriteAttributeString("IsValid", identity.UvcSettings.IsValid.ToString());
                        writer.WriteAttributeString("DevId", identity.UvcSettings.DevId);
                        writer.WriteAttributeString("InterfaceName", identity.UvcSettings.InterfaceName);
                        writer.WriteEndElement();
                    }
                }

                writer.WriteEndElement();
                // The flush pushes buffered XML into the caller's StreamWriter, which is left
                // open.
                writer.Flush();
            }
        }

        /// <summary>
        /// Dump the information of this class to the specified stream.
        /// </summary>
        /// <param name="path">The filepath.</param>
        public void DumpToFile(string path)
        {
            if (path == null)
            {
                throw new InvalidOperationException("Path is null");
            }

            // FileMode.Create truncates an existing file, so a shorter dump leaves no trailing
            // bytes from an old one.
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
            {
                StreamWriter stream = new StreamWriter(fs);
                Dump(stream);
            }
        }

        /// <summary>
        /// The Name of the streaming format to be used.
        /// </summary>
        public string StreamingFormatName
        {
            get
            {
                // Without a native identity the name is always "FFF" and nothing is selected.
                VALVOBEXCameraAdapter.Identity valvobexIdentity = Identity as VALVOBEXCameraAdapter.Identity;
                if (valvobexIdentity == null)
                {
                    return "FFF";
                }

                // Reading this property has a side effect: the first format matching the selected
                // kind becomes the identity's SelectedFormat.
                if (SelectedStreamingFormat == ImageFormat.ValvobexFileFormat)
                {
                    foreach (VALVOBEXCameraAdapter.StreamingFormat streamingFormat in valvobexIdentity.Formats)
                    {
                        if (streamingFormat.IsFFF)
                        {
                            valvobexIdentity.SelectedFormat = streamingFormat;
                            return streamingFormat.Name;
                        }
                    }
                }

                if (SelectedStreamingFormat == ImageFormat.Dual)
                {
                    foreach (VALVOBEXCameraAdapter.StreamingFormat streamingFormat in valvobexIdentity.Formats)
                    {
                        // Dual is matched by the exact format name "DFVI", not by a flag.
                        if (streamingFormat.Name == "DFVI")
                        {
                            valvobexIdentity.SelectedFormat = streamingFormat;
                            return streamingFormat.Name;
                        }
                    }
                }

                if (SelectedStreamingFormat == ImageFormat.Argb)
                {
                    foreach (VALVOBEXCameraAdapter.StreamingFormat streamingFormat in valvobexIdentity.Formats)
                    {
                        // Argb takes the first format that is not FFF.
                        if (!streamingFormat.IsFFF)
                        {
                            valvobexIdentity.SelectedFormat = streamingFormat;
                            return streamingFormat.Name;
                        }
                    }
                }

                // When no format matches, the identity's current selection is returned. That
                // selection must not be null.
                return valvobexIdentity.SelectedFormat.Name;
            }
        }

        /// <summary>
        /// Indicates whether the camera is a VALVOBEX camera.
        /// </summary>
        public bool IsValvobexCamera { get; internal set; }

        /// <summary>
        /// The type of adapter, e.g. gigabit.
        /// </summary>
        public Interface CameraDeviceType { get; internal set; }

        /// <summary>
        /// The name of the camera.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Object containing IP settings for the camera
        /// </summary>
        public IpSettings IpSettings { get; internal set; }

        /// <summary>
        /// Error flag.
        /// </summary>
        public bool Error { get; set; }

        /// <summary>
        /// If error flag is true this field will contain a error message.
        /// </summary>
        public string ErrorMessage { get; internal set; }

        /// <summary>
        /// List containing the available imaging formats for the camera
        /// </summary>
        public List<ImageFormat> StreamingFormats { get; internal set; }

        /// <summary>
        /// The Imaging format to use
        /// </summary>
        public ImageFormat SelectedStreamingFormat { get; set; }

        /// <summary>
        /// Unique device identifier
        /// </summary>
        public string DeviceIdentifier { get; set; }

        /// <summary>
        /// Internal identity
        /// </summary>
        internal object Identity { get; set; }

        /// <summary>
        /// Serial number of camera
        /// </summary>
        public string SerialNumber { get; internal set; }

        /// <summary>
        /// Name of the OS Im-age Kit
        /// </summary>
        public string OsImagekitName { get; internal set; }

        /// <summary>
        /// SW combination version
        /// </summary>
        public string SwCombinationVersion { get; internal set; }

        /// <summary>
        /// Name of the Configuration Kit
        /// </summary>
        public string ConfigurationKitName { get; internal set; }

        /// <summary>
        /// Camera Article
        /// </summary>
        public string Article { get; internal set; }

        /// <summary>
        /// Camera video quality strategy.
        /// </summary>
        public VideoQuality VideoQuality { get; set; }

        /// <summary>
        /// Enable/Disable video recorder.
        /// </summary>
        public bool IsRecorderEnabled { get; set; }
    }

    /// <summary>
    /// Event arguments when a camera is found.
    /// </summary>
    public class CameraDeviceInfoEventArgs : EventArgs
    {
        /// <summary>
        /// Only this assembly raises found events, so the argument is created here and is read-only
        /// afterwards.
        /// </summary>
        internal CameraDeviceInfoEventArgs(CameraDeviceInfo info)
        {
            CameraDevice = info;
        }

        /// <summary>
        /// Camera which was found.
        /// </summary>
        public CameraDeviceInfo CameraDevice { get; }
    }
}
