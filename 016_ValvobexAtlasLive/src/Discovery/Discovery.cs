/*
 * Runs camera discovery on one dedicated background thread, driven by three reset events: exit,
 * stop and start. Public Start and Stop calls only record flags and signal those events, and the
 * thread then starts or stops the VALVOBEX scanner and a network-only AtlasCoreDiscovery. Scanner
 * callbacks keep a list of found identities under a lock on that list, and raise DeviceFound,
 * DeviceLost or DeviceError with CameraDeviceInfo objects built by CreateCameraDeviceInfo.
 * Start(int) is a blocking variant that scans every interface for a set time and then returns one
 * device info per device and streaming format. _sync guards the scanner and the IsScanning flag;
 * _devices is guarded by its own monitor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Timers;
using Valvobex.Atlas.Live.Decoders;
using Valvobex.Atlas.Live.Log;
using Timer = System.Timers.Timer;

namespace Valvobex.Atlas.Live.Discovery
{

    public class Discovery : DisposableObject
    {
        /// <summary>
        /// Set to null during disposal; StopScanning checks for that before using it.
        /// </summary>
        private VALVOBEXCameraAdapter.VALVOBEXScanner _scanner;
        /// <summary>
        /// Identities reported by the scanner; cleared on each Start and always accessed under a
        /// lock on the list itself.
        /// </summary>
        private readonly List<VALVOBEXCameraAdapter.Identity> _devices = new List<VALVOBEXCameraAdapter.Identity>();
        private readonly object _sync = new object();

        /// <summary>
        /// The order of these three events in ScanThread's wait array gives them their priority.
        /// </summary>
        private readonly ManualResetEvent _startScanner = new ManualResetEvent(false);
        private readonly ManualResetEvent _stopScanner = new ManualResetEvent(false);
        private readonly ManualResetEvent _exitScannerThread = new ManualResetEvent(false);

        /// <summary>
        /// Starts signalled and is reset while the thread handles a start or stop request, so
        /// Start(int) can wait until no request is in progress.
        /// </summary>
        private readonly ManualResetEvent _scannerThreadIdle = new ManualResetEvent(true);
        private readonly Thread _scannerThread;
        private AtlasCoreDiscovery atlasCoreDiscovery;
        /// <summary>
        /// Scanner flags computed by Start(Interface) and read by the thread when the start request
        /// is handled.
        /// </summary>
        private VALVOBEXCameraAdapter.ScanDevicesFlag _scanDevicesFlags;
        /// <summary>
        /// Signalled by the timer to release the caller blocked in Start(int).
        /// </summary>
        private AutoResetEvent _autoEvent;
        private Timer _waitTimer;

        public event EventHandler<CameraDeviceInfoEventArgs> DeviceFound;
        public event EventHandler<CameraDeviceInfoEventArgs> DeviceLost;
        public event EventHandler<Device.DeviceErrorEventArgs> DeviceError;

        /// <summary>
        /// Scans all interfaces by default; the thread starts at once and waits idle for the first
        /// request.
        /// </summary>
        public Discovery()
        {
            Flags = Interface.All;
            _scanner = new VALVOBEXCameraAdapter.VALVOBEXScanner();
            _scanner.DeviceError += _scanner_DeviceError;
            _scanner.CameraFound += _scanner_CameraFound;
            _scanner.CameraLost += _scanner_CameraLost;
            _scannerThread = new Thread(ScanThread);
            _scannerThread.Start();
        }

        protected override void DisposeManagedResources()
        {
            try
            {
                // Stop only signals the thread; the thread exits before it can see that request,
                // so the check after its loop is what actually stops scanning.
                if (IsScanning)
                {
                    Stop();
                }

                _exitScannerThread.Set();
                // Join waits until the thread has finished, so no request can touch the scanner
                // while it is being disposed.
                _scannerThread.Join();

                // Handlers are detached before the scanner is disposed, so no scanner callback
                // reaches this object afterwards.
                Monitor.Enter(_sync);
                if (_scanner != null)
                {
                    _scanner.DeviceError -= _scanner_DeviceError;
                    _scanner.CameraFound -= _scanner_CameraFound;
                    _scanner.CameraLost -= _scanner_CameraLost;
                    _scanner.Dispose();
                    _scanner = null;
                }
            }
            catch (Exception e)
            {
                Trace.TraceError(e.Message);
            }
            finally
            {
                Monitor.Exit(_sync);
            }
            base.DisposeManagedResources();
        }

        protected override void DisposeUnmanagedResources()
        {
            // The network discovery is released here as well, because StopScanning disposes it
            // only while scanning.
            atlasCoreDiscovery?.Dispose();
            atlasCoreDiscovery = null;
            base.DisposeUnmanagedResources();
        }

        private void OnNetworkCameraFound(CameraDeviceInfo deviceInfo)
        {

        }

        private void OnNetworkCameraLost(string deviceIdentifier)
        {
        }

        private void ScanThread()
        {
            var eventHandles = new WaitHandle[]
            {
                _exitScannerThread,
                _stopScanner,
                _startScanner
            };

            int waitResult;

            // WaitAny returns the lowest index among the signalled events, so exit wins over stop,
            // and stop wins over start; index 0 ends the loop.
            while ((waitResult = WaitHandle.WaitAny(eventHandles)) != 0)
            {
                _scannerThreadIdle.Reset();

                if (waitResult == 1)
                {
                    StopScanning();
                    // Each event is reset after its request has been handled, so a second request
                    // made during handling is lost rather than queued.
                    _stopScanner.Reset();
                }
                else
                {
                    // Flags are taken from the last Start call at the time the request is handled.
                    StartScanning(_scanDevicesFlags);
                    _startScanner.Reset();
                    // Each start replaces any earlier network discovery with a new one that scans
                    // only the network interface.
                    atlasCoreDiscovery?.Dispose();
                    atlasCoreDiscovery = new AtlasCoreDiscovery();
                    atlasCoreDiscovery.Scan(CommunicationInterface.Network, OnNetworkCameraFound, OnNetworkCameraLost);
                }

                _scannerThreadIdle.Set();
            }

            // Scanning still running when the exit signal arrives is stopped here, on the scanning
            // thread.
            if (IsScanning)
            {
                StopScanning();
            }
        }

        public bool IsScanning { get; private set; }

        /// <summary>
        /// The flags arrive as object and are cast back; any other type throws
        /// InvalidCastException.
        /// </summary>
        private void StartScanning(object threadContext)
        {
            var scannerFlags = (VALVOBEXCameraAdapter.ScanDevicesFlag)threadContext;

            try
            {
                Monitor.Enter(_sync);
                // IsScanning is set before the scanner starts, so StopScanning will try to stop it
                // even if Start throws.
                IsScanning = true;
                _scanner.Start(scannerFlags);
            }
            finally
            {
                Monitor.Exit(_sync);
            }
        }

        public Interface Flags { get; set; }

        /// <summary>
        /// Runs on the caller's thread and returns at once; the actual start happens on the
        /// scanning thread.
        /// </summary>
        public void Start(Interface adapterInterfaces)
        {
            try
            {
                Monitor.Enter(_sync);

                Flags = adapterInterfaces;

                LogWriter.Instance.WriteToLog($"Discovery: scanning {adapterInterfaces} interfaces.");

                var selectedFlags = VALVOBEXCameraAdapter.ScanDevicesFlag.All;
                // HasFlag is true only when every bit of Interface.All is present; otherwise the
                // scanner flags are built one interface at a time.
                if (adapterInterfaces.HasFlag(Interface.All) == false)
                {
                    selectedFlags = 0;
                    if (adapterInterfaces.HasFlag(Interface.Bluetooth))
                    {
                        selectedFlags |= VALVOBEXCameraAdapter.ScanDevicesFlag.Bluetooth;
                    }
                    if (adapterInterfaces.HasFlag(Interface.Emulator))
                    {
                        selectedFlags |= VALVOBEXCameraAdapter.ScanDevicesFlag.Emulator;
                    }

                    if (adapterInterfaces.HasFlag(Interface.Firewire))
                    {
                        selectedFlags |= VALVOBEXCameraAdapter.ScanDevicesFlag.Firewire;
                    }

                    if (adapterInterfaces.HasFlag(Interface.Network))
                    {
                        selectedFlags |= VALVOBEXCameraAdapter.ScanDevicesFlag.Network;
                    }

                    if (adapterInterfaces.HasFlag(Interface.Usb) == true)
                    {
                        selectedFlags |= VALVOBEXCameraAdapter.ScanDevicesFlag.Usb;
                    }

                    // Gigabit and Usb3 both map to the scanner's Gigabit flag; for example, Usb |
                    // Usb3 gives Usb | Gigabit.
                    if (adapterInterfaces.HasFlag(Interface.Gigabit) == true || adapterInterfaces.HasFlag(Interface.Usb3))
                    {
                        selectedFlags |= VALVOBEXCameraAdapter.ScanDevicesFlag.Gigabit;
                    }
                }

                _scanDevicesFlags = selectedFlags;

                // The list is cleared before the start is signalled, so devices from an earlier
                // scan are not reported twice.
                lock (_devices)
                {
                    _devices.Clear();
                }

                _startScanner.Set();
            }
            catch (Exception e)
            {
                // The failure is logged and rethrown; the finally block still releases _sync.
                LogWriter.Instance.WriteToLog($"ERROR Discovery: Start scanning - {e.Message}");
                throw;
            }
            finally
            {
                Monitor.Exit(_sync);
            }
        }

        private void _scanner_DeviceError(object sender, VALVOBEXCameraAdapter.DeviceErrorEventArgs e)
        {
            var args = new Device.DeviceErrorEventArgs
            {
                ErrorCode = e.ErrorCode,
                ErrorMessage = e.ErrorMessage
            };
            OnScannerError(args);
        }

        /// <summary>
        /// Starts again with the interfaces used last, or with all interfaces if Start(Interface)
        /// was never called.
        /// </summary>
        public void Start()
        {
            Start(Flags);
        }
        /// <summary>
        /// Blocks for the given number of seconds while scanning all interfaces; for example, 5
        /// gives a 5000 ms timer, and System.Timers.Timer rejects intervals of zero or less.
        /// </summary>
        public List<CameraDeviceInfo> Start(int seconds)
        {
            // Waits until the thread has finished any start or stop it is handling before a new
            // scan is requested.
            _scannerThreadIdle.WaitOne();
            _autoEvent = new AutoResetEvent(false);
            _waitTimer = new Timer(seconds * 1000);
            _waitTimer.Elapsed += OnTimedEvent;
            Start(Interface.All);
            _waitTimer.Enabled = true;
            _autoEvent.WaitOne();
            // Stop returns right away, so the scanner may still add devices after this point until
            // the thread handles the stop.
            Stop();

            _waitTimer.Enabled = false;
            _waitTimer.Elapsed -= OnTimedEvent;

            var deviceInfos = new List<CameraDeviceInfo>();
            try
            {
                Monitor.Enter(_devices);
                // Each device yields one entry per streaming format; a device with Dual and Argb
                // gives two entries, each with its own SelectedStreamingFormat.
                foreach (var device in _devices)
                {
                    var cameraInfo = CreateCameraDeviceInfo(device);
                    foreach (var imageFormat in cameraInfo.StreamingFormats)
                    {
                        cameraInfo.SelectedStreamingFormat = imageFormat;
                        // The copy is taken after SelectedStreamingFormat is set, so each entry
                        // keeps the format that was current for it.
                        var info = new CameraDeviceInfo(cameraInfo);
                        deviceInfos.Add(info);
                    }
                }
            }
            finally
            {
                Monitor.Exit(_devices);
            }
            return deviceInfos;
        }

        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            // Releases Start(int) when the interval has elapsed.
            _autoEvent.Set();
        }

        private void StopScanning()
        {
            try
            {
                Monitor.Enter(_sync);
                // Calling this when not scanning, or after the scanner has been released, does
                // nothing.
                if (IsScanning && _scanner != null)
                {
                    _scanner.Stop();
                    atlasCoreDiscovery?.Dispose();
                    atlasCoreDiscovery = null;
                    IsScanning = false;
                    LogWriter.Instance.WriteToLog("Discovery: Stopped.");
                }
            }
            catch (Exception e)
            {
                Trace.TraceError(e.Message);
            }
            finally
            {
                Monitor.Exit(_sync);
            }
        }

        /// <summary>
        /// Only signals the thread; the scanner stops asynchronously when the thread handles the
        /// request.
        /// </summary>
        public void Stop()
        {
            _stopScanner.Set();
        }

        private void _scanner_CameraLost(object sender, VALVOBEXCameraAdapter.DeviceLostEventArgs e)
        {
            VALVOBEXCameraAdapter.Identity lostDevice = null;
            try
            {
                Monitor.Enter(_devices);
                var index = 0;
                // The loop walks a copy of the list, and the index counts positions in that copy;
                // because the loop breaks right after RemoveAt, the index still matches the live
                // list.
                foreach (var camera in _devices.ToArray())
                {
                    if (camera.DeviceIdentifier == e.Device)
                    {
                        _devices.RemoveAt(index);
                        lostDevice = camera;
                        break;
                    }

                    ++index;
                }
            }
            finally
            {
                Monitor.Exit(_devices);
            }
            // The event is raised after the lock is released, and only when an identity matched;
            // an unknown identifier is ignored.
            if (lostDevice != null)
            {
                OnCameraDeviceLost(CreateCameraDeviceInfo(lostDevice));
            }
        }

        private void _scanner_CameraFound(object sender, VALVOBEXCameraAdapter.DeviceEventArgs e)
        {
            try
            {
                Monitor.Enter(_devices);
                // The identity is appended without checking whether the same identifier is already
                // listed.
                _devices.Add(e.DeviceIdentity);
            }
            finally
            {
                Monitor.Exit(_devices);
            }
            OnNewCameraDevice(CreateCameraDeviceInfo(e.DeviceIdentity));
        }

        /// <summary>
        /// Converts a scanner identity into the public device info. The device type is chosen in
        /// this order: valid IP settings, valid UVC settings, USB3, then an "EMULATOR" type
        /// identifier; anything else throws.
        /// </summary>
        internal static CameraDeviceInfo CreateCameraDeviceInfo(VALVOBEXCameraAdapter.Identity identity)
        {
            var info = new CameraDeviceInfo
            {
                Identity = identity,
                Name = identity.DisplayName,
                DeviceIdentifier = identity.DeviceIdentifier,
                Article = identity.Article,
                ConfigurationKitName = identity.ConfKitName,
                OsImagekitName = identity.OSImagekitName,
                SerialNumber = identity.SerialNumber,
                SwCombinationVersion = identity.SWCombinationVersion,
                IsValvobexCamera = identity.IsValvobexCamera,
                IsRecorderEnabled = identity.IsRecorderEnabled
            };

            if (identity.IpSettings.IsValid)
            {
                // Among IP devices, a type identifier containing "GEV" marks a Gigabit device and
                // all others are Network devices.
                info.CameraDeviceType = identity.TypeIdentifier.Contains("GEV") ? Interface.Gigabit : Interface.Network;

                var ipSettings = new IpSettings
                {
                    DefaultGateway = identity.IpSettings.DefaultGateway,
                    Adapter = identity.IpSettings.AdapterInformation.Name,
                    AdapterMac = identity.IpSettings.AdapterInformation.MacAddress,
                    SubnetMask = identity.IpSettings.SubnetMask,
                    Mac = identity.IpSettings.MacAddress,
                    IpAddress = identity.IpSettings.IpAddress,
                    IsWireless = identity.IpSettings.AdapterInformation.IsWireless,
                    Hostname = identity.IpSettings.Hosttarget,
                    IsValid = true
                };
                // Error is true exactly when the IP settings carry a non-empty error text.
                info.Error = string.IsNullOrEmpty(identity.IpSettings.Error) == false;
                info.ErrorMessage = identity.IpSettings.Error;
                info.IpSettings = ipSettings;
                info.IpConfiguration = new IpConfig(info);
            }
            else if (identity.UvcSettings.IsValid)
            {
                // A UVC interface named "USB" gives Usb; any other UVC interface name is treated
                // as FileSystem.
                info.CameraDeviceType = identity.UvcSettings.InterfaceName == "USB" ? Interface.Usb : Interface.FileSystem;
            }
            else if (identity.IsUsb3)
            {
                info.CameraDeviceType = Interface.Usb3;
            }
            else if (identity.TypeIdentifier.Contains("EMULATOR"))
            {
                info.CameraDeviceType = Interface.Emulator;
            }
            else
            {
                throw new InvalidOperationException("Unknown Camera Device Type");
            }

            // The list starts empty, so a device whose Formats is null ends up with no streaming
            // formats and Argb selected.
            info.StreamingFormats = new List<ImageFormat>();
            if (identity.Formats != null)
            {
                foreach (var format in identity.Formats)
                {
                    // Formats are reduced to distinct kinds: FFF with DFVI in the name gives Dual,
                    // other FFF gives ValvobexFileFormat, and anything else gives Argb.
                    if (format.IsFFF && format.Name.Contains("DFVI"))
                    {
                        if (!info.StreamingFormats.Contains(ImageFormat.Dual))
                        {
                            info.StreamingFormats.Add(ImageFormat.Dual);
                        }
                    }
                    else if (format.IsFFF)
                    {
                        if (!info.StreamingFormats.Contains(ImageFormat.ValvobexFileFormat))
                        {
                            info.StreamingFormats.Add(ImageFormat.ValvobexFileFormat);
                        }
                    }
                    else
                    {
                        if (!info.StreamingFormats.Contains(ImageFormat.Argb))
                        {
                            info.StreamingFormats.Add(ImageFormat.Argb);
                        }
                    }
                }
            }
            // The first format in discovery order becomes the default; for FFF "DFVI", another FFF
            // format and a non-FFF format this gives Dual, ValvobexFileFormat, Argb, and Dual is
            // selected.
            info.SelectedStreamingFormat = info.StreamingFormats.Any() ? info.StreamingFormats[0] : ImageFormat.Argb;
            return info;
        }

        private void OnNewCameraDevice(CameraDeviceInfo info)
        {
            LogWriter.Instance.WriteToLog($"EVENT Discovery: DeviceFound - {info.Name}");
            // Subscribers are called synchronously on the scanner's callback thread.
            DeviceFound?.Invoke(this, new CameraDeviceInfoEventArgs(info));
        }

        private void OnCameraDeviceLost(CameraDeviceInfo info)
        {
            LogWriter.Instance.WriteToLog($"EVENT Discovery: DeviceLost - {info.Name}");
            DeviceLost?.Invoke(this, new CameraDeviceInfoEventArgs(info));
        }

        private void OnScannerError(Device.DeviceErrorEventArgs args)
        {
            LogWriter.Instance.WriteToLog($"ERROR Discovery ({args.ErrorCode}): {args.ErrorMessage}");
            // Errors are logged first and then passed to subscribers unchanged.
            DeviceError?.Invoke(this, args);
        }
    }
}
