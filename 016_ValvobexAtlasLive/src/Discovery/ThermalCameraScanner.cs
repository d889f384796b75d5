/*
 * Gathers camera discovery from network, USB, Gigabit, GigE Vision and emulator sources into one
 * list of DeviceIdentifier values and one pair of DeviceFound and DeviceLost events. Start stops
 * everything, then starts each source whose flag is set. Network, USB and Gigabit scanners push
 * events that the handlers here convert, while GigE Vision devices are polled every ten seconds by
 * a thread owned by this class. Every path ends in OnDeviceFound or OnDeviceLost, which update the
 * list under its lock and then raise the event. The static Resolve methods turn an identifier back
 * into a CameraDeviceInfo, with authentication for network cameras when security parameters are
 * given.
 */
using Valvobex.Atlas.Gigevision;
using Valvobex.Atlas.Live.Decoders;
using Valvobex.Atlas.Live.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Valvobex.Atlas.Live.Discovery
{
    public class ThermalCameraScanner : DisposableObject
    {
        /// <summary>
        /// Sub-scanners are created by Start when their flag is given; the network, USB and GigE
        /// Vision instances are reused across Starts, while a new GigabitScanner is created each
        /// time.
        /// </summary>
        private NetworkScanner networkScanner;
        private GigeVisionScanner gigeVisionScanner;
        private UsbScanner usbScanner;
        private GigabitScanner gigabitScanner;
        /// <summary>
        /// Set by Stop to end the GigE Vision polling loop and reset by Start before each new
        /// thread, because Stop leaves it signalled.
        /// </summary>
        private readonly ManualResetEvent _exitGigEScannerThread = new ManualResetEvent(false);
        private Thread _gigEScannerThread;
        private readonly object lockThread = new object();
        /// <summary>
        /// The aggregated list, matched by DeviceId plus Interface on insert; it also serves as the
        /// lock object for every read and write of it.
        /// </summary>
        private List<DeviceIdentifier> listOfCameras = new List<DeviceIdentifier>();

        /// <summary>
        /// Start scanning for cameras on the given interfaces
        /// </summary>
        public void Start(Interface adapterInterfaces = Interface.Default)
        {
            // Make sure we stop first, just in case
            Stop();

            // Start w/ the basic adapters
            if (adapterInterfaces.HasFlag(Interface.Network))
            {
                // Handlers are attached only when the scanner is first created, so a second Start
                // does not subscribe twice.
                if (networkScanner == null)
                {
                    networkScanner = new NetworkScanner();
                    networkScanner.NetworkCameraDetected += NetworkScanner_NetworkCameraDetected;
                    networkScanner.NetworkCameraLost += NetworkScanner_NetworkCameraLost;
                }

                networkScanner.Start();
            }

            if (adapterInterfaces.HasFlag(Interface.Spinnaker))
            {
                try
                {
                    if (gigeVisionScanner == null)
                    {
                        gigeVisionScanner = new GigeVisionScanner();
                    }

                    _gigEScannerThread = new Thread(ScanThreadGigeVision);
                    // Without this Reset, the signal left by Stop would make WaitOne return at
                    // once and the new thread would exit after a single scan.
                    _exitGigEScannerThread.Reset();
                    _gigEScannerThread.Start();
                }
                catch (Exception)
                {
                    // Any failure while creating the scanner or starting the thread comes out as
                    // this exception, and the original exception is discarded.
                    throw new InvalidOperationException("Failed to start scanning for GigeVision cameras. Make sure Spinnaker is installed.");
                }
            }

            if (adapterInterfaces.HasFlag(Interface.Usb))
            {
                if (usbScanner == null)
                {
                    usbScanner = new UsbScanner();
                    usbScanner.UsbCameraDetected += UsbScanner_UsbCameraDetected;
                    usbScanner.UsbCameraLost += UsbScanner_UsbCameraLost;
                }

                usbScanner.Start();
            }

            if (adapterInterfaces.HasFlag(Interface.Emulator))
            {
                // The emulator has no scanner: a fixed identifier goes straight to OnDeviceFound,
                // so each Start raises DeviceFound for it again while the list keeps a single
                // entry.
                var emulator = new DeviceIdentifier
                {
                    DeviceId = "EMULATOR_1",
                    Name = "Camera Emulator",
                    Interface = Interface.Emulator,
                    Source = "Emulator"
                };
                OnDeviceFound(emulator);
            }

            if (adapterInterfaces.HasFlag(Interface.Gigabit))
            {
                try
                {
                    // Created anew on every Start with this flag; any failure, including native
                    // allocation, becomes this InvalidOperationException.
                    gigabitScanner = new GigabitScanner();
                    gigabitScanner.GigabitCameraDetected += GigabitScanner_GigabitCameraDetected;
                    gigabitScanner.GigabitCameraLost += GigabitScanner_GigabitCameraLost;
                    gigabitScanner.Start();
                }
                catch (Exception)
                {
                    throw new InvalidOperationException("Failed to start scanning for EBUS cameras. Make sure the EBUS SDK is installed.");
                }
            }
        }

        private void GigabitScanner_GigabitCameraLost(object sender, GigabitCameraLostEventArgs e)
        {
            // Gigabit cameras use their IP as both DeviceId and Source, so the aggregated list
            // keys them by address, not by the native device id.
            var device = new DeviceIdentifier
            {
                DeviceId = e.Camera.Ip,
                Name = e.Camera.Name,
                Interface = Interface.Gigabit,
                Source = e.Camera.Ip
            };
            OnDeviceLost(device);
        }

        private void GigabitScanner_GigabitCameraDetected(object sender, GigabitCameraDiscoveredEventArgs e)
        {
            var device = new DeviceIdentifier
            {
                DeviceId = e.Camera.Ip,
                Name = e.Camera.Name,
                Interface = Interface.Gigabit,
                Source = e.Camera.Ip
            };
            OnDeviceFound(device);
        }

        private void UsbScanner_UsbCameraLost(object sender, UsbCameraLostEventArgs e)
        {
            // USB cameras use the native device identifier as both DeviceId and Source; Resolve
            // later passes that value to CameraDeviceInfo.Create.
            var device = new DeviceIdentifier
            {
                DeviceId = e.Camera.DeviceIdentifier,
                Name = e.Camera.Name,
                Interface = Interface.Usb,
                Source = e.Camera.DeviceIdentifier
            };
            OnDeviceLost(device);
        }

        private void UsbScanner_UsbCameraDetected(object sender, UsbCameraDiscoveredEventArgs e)
        {
            var device = new DeviceIdentifier
            {
                DeviceId = e.Camera.DeviceIdentifier,
                Name = e.Camera.Name,
                Interface = Interface.Usb,
                Source = e.Camera.DeviceIdentifier
            };
            OnDeviceFound(device);
        }

        protected override void DisposeUnmanagedResources()
        {
            // Stop runs first so the GigE Vision thread has exited before its scanner is disposed.
            Stop();

            if (networkScanner != null)
            {
                // Handlers are detached before disposal so later callbacks from a sub-scanner no
                // longer reach this object.
                networkScanner.NetworkCameraDetected -= NetworkScanner_NetworkCameraDetected;
                networkScanner.NetworkCameraLost -= NetworkScanner_NetworkCameraLost;
                networkScanner.Dispose();
            }

            if (gigeVisionScanner != null)
            {
                gigeVisionScanner.Dispose();
            }

            if (usbScanner != null)
            {
                usbScanner.UsbCameraDetected -= UsbScanner_UsbCameraDetected;
                usbScanner.UsbCameraLost -= UsbScanner_UsbCameraLost;
                usbScanner.Dispose();
            }

            if (gigabitScanner != null)
            {
                gigabitScanner.GigabitCameraDetected -= GigabitScanner_GigabitCameraDetected;
                gigabitScanner.GigabitCameraLost -= GigabitScanner_GigabitCameraLost;
                gigabitScanner.Dispose();
                gigabitScanner = null;
            }

            base.DisposeUnmanagedResources();
        }

        private void NetworkScanner_NetworkCameraLost(object sender, NetworkCameraLostEventArgs e)
        {
            // Network cameras are keyed by IP in both DeviceId and Source, the same value
            // NetworkIdentity.CreateDevice uses.
            var device = new DeviceIdentifier
            {
                DeviceId = e.Camera.Ip,
                Name = e.Camera.Name,
                Interface = Interface.Network,
                Source = e.Camera.Ip
            };
            OnDeviceLost(device);
        }

        private void NetworkScanner_NetworkCameraDetected(object sender, NetworkCameraDiscoveredEventArgs e)
        {
            var device = new DeviceIdentifier
            {
                DeviceId = e.Camera.Ip,
                Name = e.Camera.Name,
                Interface = Interface.Network,
                Source = e.Camera.Ip
            };
            OnDeviceFound(device);
        }

        public static AuthenticationStatus Resolve(DeviceIdentifier device,
            SecurityParameters securityParameters, out CameraDeviceInfo deviceInfo)
        {
            // Only network cameras with security parameters go through authentication; every other
            // case resolves plainly and reports Approved even if Resolve returns null.
            if (device.Interface != Interface.Network || securityParameters == null)
            {
                deviceInfo = Resolve(device);
                return AuthenticationStatus.Approved;
            }
            else
            {
                // The Source, an IP for network cameras, goes to CameraDeviceInfo.Resolve with the
                // credentials, which sets deviceInfo and supplies the status.
                return CameraDeviceInfo.Resolve(device.Source, securityParameters, out deviceInfo);
            }
        }

        public static CameraDeviceInfo Resolve(DeviceIdentifier deviceIdentifier)
        {
            // Each interface maps to CameraDeviceInfo.Create with the stored Source; an interface
            // not listed gives null.
            switch (deviceIdentifier.Interface)
            {
                case Interface.Usb:
                    return CameraDeviceInfo.Create(deviceIdentifier.Source, Interface.Usb);
                case Interface.Network:
                    return CameraDeviceInfo.Create(deviceIdentifier.Source, Interface.Network);
                case Interface.Firewire:
                    return CameraDeviceInfo.Create(deviceIdentifier.Source, Interface.Firewire);
                case Interface.Emulator:
                    return CameraDeviceInfo.Create(deviceIdentifier.Source, Interface.Emulator);
                case Interface.Gigabit:
                    return CameraDeviceInfo.Create(deviceIdentifier.Source, Interface.Gigabit);
                case Interface.Usb3:
                    return CameraDeviceInfo.Create(deviceIdentifier.Source, Interface.Usb3);
                case Interface.Spinnaker: 
                    // Spinnaker is the only case that copies the identifier's Name onto the
                    // created device info.
                    var cameraDeviceInfo = CameraDeviceInfo.Create(deviceIdentifier.Source, Interface.Spinnaker); 
                    if (cameraDeviceInfo != null)
                    {
                        cameraDeviceInfo.Name = deviceIdentifier.Name;
                    }
                    return cameraDeviceInfo;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Stop scanning for cameras
        /// </summary>
        /// <remarks>Waits for the GigE Vision scanner thread to exit</remarks>
        public void Stop()
        {
            // The lock serialises concurrent Stop calls around joining and clearing the polling
            // thread.
            lock (lockThread)
            {
                if (_gigEScannerThread != null)
                {
                    _exitGigEScannerThread.Set();
                    // Join waits at most for the scan already in progress, since the set event
                    // ends the ten-second wait at once.
                    _gigEScannerThread.Join();
                    _gigEScannerThread = null;
                }
            }

            // USB, network and Gigabit scanners are only stopped here; they stay allocated for the
            // next Start or for disposal.
            if (usbScanner != null)
            {
                usbScanner.Stop();
            }

            if (networkScanner != null)
            {
                networkScanner.Stop();
            }

            if (gigabitScanner != null)
            {
                gigabitScanner.Stop();
            }
        }

        /// <summary>
        /// Runs on its own thread and waits for each scan to finish, so Join in Stop returns only
        /// after polling ends; a scan that fails is tried again on the next poll.
        /// </summary>
        private void ScanThreadGigeVision()
        {
            // This local list of GigeVisionDevice shadows the listOfCameras field and remembers
            // devices between passes; the shared field changes only through OnDeviceFound and
            // OnDeviceLost.
            var listOfCameras = new List<GigeVisionDevice>();
            do
            {
                try
                {
                // The asynchronous scan is awaited synchronously, so each pass finishes before the
                // next wait begins.
                var foundCameras = gigeVisionScanner.Scan().GetAwaiter().GetResult();

                // Find lost cameras
                var camerasToRemove = new List<GigeVisionDevice>();
                var camerasToAdd = new List<GigeVisionDevice>();

                foreach (var camera in listOfCameras.ToArray())
                {
                    var id = camera.DeviceId;
                    // Devices are matched by DeviceId only. Example: remembered X,Y and scan Y,Z
                    // gives X reported lost, Y unchanged and Z reported found.
                    var running = foundCameras.Where(x => x.DeviceId == id).Count();
                    if (running == 0)
                    {
                        listOfCameras.Remove(camera);
                        camerasToRemove.Add(camera);
                    }
                }

                // Find new cameras
                foreach (var camera in foundCameras)
                {
                    var id = camera.DeviceId;
                    var running = listOfCameras.Where(x => x.DeviceId == id).Count();
                    if (running == 0)
                    {
                        camerasToAdd.Add(camera);
                        listOfCameras.Add(camera);
                    }
                }

                // Send out events on cameras lost and found
                foreach (GigeVisionDevice camera in camerasToRemove)
                {
                    // Lost events rebuild the identifier from the remembered device, with its
                    // IpAddress as Source.
                    var id = new DeviceIdentifier
                    {
                        DeviceId = camera.DeviceId,
                        Name = camera.Name,
                        Source = camera.IpAddress,
                        Interface = Interface.Spinnaker
                    };
                    OnDeviceLost(id);
                }
                foreach (GigeVisionDevice camera in camerasToAdd)
                {
                    var id = new DeviceIdentifier
                    {
                        DeviceId = camera.DeviceId,
                        Name = camera.Name,
                        Interface = Interface.Spinnaker,
                        Source = camera.IpAddress
                    };
                    OnDeviceFound(id);
                }

                }
                catch (Exception)
                {
                    // The scan is tried again after the next wait.
                }
            } while (!_exitGigEScannerThread.WaitOne(10000));
        }

        /// <summary>
        /// Current camera list
        /// </summary>
        /// <value>A list of discovered cameras</value>
        public List<DeviceIdentifier> Cameras
        {
            get
            {
                // lock resource
                lock (listOfCameras)
                {
                    // return camera list
                    return listOfCameras.ToList();
                }
            }
        }

        /// <summary>
        /// A camera is found
        /// </summary>
        public event EventHandler<CameraDiscoveredEventArgs> DeviceFound;

        /// <summary>
        /// Fires an event that a camera was found
        /// </summary>
        /// <param name="device"></param>
        private void OnDeviceFound(DeviceIdentifier device)
        {
            // lock resource
            lock (listOfCameras)
            {
                // A device already listed with the same id and interface is not added again.
                if (!listOfCameras.Any(x => x.DeviceId == device.DeviceId && x.Interface == device.Interface))
                {
                    // Only the first report of an id and interface pair is stored; DeviceFound is
                    // still raised for repeats.
                    listOfCameras.Add(device);
                }
            }

            // check if subscribers exist
            DeviceFound?.Invoke(this, new CameraDiscoveredEventArgs(device));
        }

        /// <summary>
        /// A camera is lost
        /// </summary>
        public event EventHandler<CameraLostEventArgs> DeviceLost;

        /// <summary>
        /// Fires an event that a camera was lost
        /// </summary>
        /// <param name="device">The lost camera</param>
        private void OnDeviceLost(DeviceIdentifier device)
        {
            // lock resource
            lock (listOfCameras)
            {
                // List.Remove drops the first entry that Equals the given identifier, which the
                // handlers build anew; DeviceLost is raised whether or not an entry was removed.
                listOfCameras.Remove(device);
            }

            // check if subscribers exist
            DeviceLost?.Invoke(this, new CameraLostEventArgs(device));
        }
    }
}
