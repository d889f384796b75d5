/*
 * Polls the native UVC scanner for USB cameras and reports changes as events. Start launches a
 * background thread that scans once right away and then every 5 seconds until Stop signals the
 * exit event. Each pass compares the device identifiers found with the known list, removes missing
 * cameras, and adds new ones only when the native resolve call succeeds; the lost events are
 * raised after the list lock is released, followed by the detected events. GetDevices returns a
 * copy of that list while polling and otherwise runs one synchronous scan. A single native scanner
 * handle is allocated in the constructor, used by all these calls, and freed on dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Diagnostics;
using Valvobex.Atlas.Live.Decoders;
using ConstCharPtrMarshaler = Valvobex.Atlas.Image.Helpers.ConstCharPtrMarshaler;

namespace Valvobex.Atlas.Live.Discovery
{
    public class UsbScanner : DisposableObject
    {
        #region Interop

        [DllImport("VALVOBEXCommunications.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr VALVOBEX_UVC_UvcScanner_alloc();

        [DllImport("VALVOBEXCommunications.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern void VALVOBEX_UVC_UvcScanner_free(IntPtr nativePtr);

        [DllImport("VALVOBEXCommunications.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int VALVOBEX_UVC_UvcScanner_scan(IntPtr nativePtr);

        [DllImport("VALVOBEXCommunications.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr VALVOBEX_UVC_UvcScanner_getDeviceId(IntPtr nativePtr, int index);

        [DllImport("VALVOBEXCommunications.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr VALVOBEX_UVC_UvcScanner_getName(IntPtr nativePtr);

        [DllImport("VALVOBEXCommunications.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool VALVOBEX_UVC_UvcScanner_resolve(IntPtr nativePtr, int index);

        #endregion

        /// <summary>
        /// Native handle created in the constructor and freed in DisposeUnmanagedResources after
        /// the polling thread has stopped.
        /// </summary>
        private readonly IntPtr nativeScannerPtr;
        /// <summary>
        /// Set by Stop to end the polling wait, and reset by Start before a new thread begins.
        /// </summary>
        private readonly ManualResetEvent _exitScannerThread = new ManualResetEvent(false);
        /// <summary>
        /// Serializes Start and Stop so only one polling thread exists at a time; the camera list
        /// is guarded separately by locking on the list.
        /// </summary>
        private readonly object lockThread = new object();
        private Thread _scannerThread;
        /// <summary>
        /// Cameras known from earlier passes; only resolved cameras are added.
        /// </summary>
        private List<UsbIdentity> listOfCameras;

        public event EventHandler<UsbCameraDiscoveredEventArgs> UsbCameraDetected;
        public event EventHandler<UsbCameraLostEventArgs> UsbCameraLost;

        public UsbScanner()
        {
            nativeScannerPtr = VALVOBEX_UVC_UvcScanner_alloc();
            listOfCameras = new List<UsbIdentity>();
        }

        protected override void DisposeUnmanagedResources()
        {
            // Stopping first makes sure no polling pass is still using the native handle when it
            // is freed.
            Stop();
            VALVOBEX_UVC_UvcScanner_free(nativeScannerPtr);
            base.DisposeUnmanagedResources();
        }

        public void Start()
        {
            // Any running poller is stopped and joined before a new one is created, and the list
            // is cleared so every camera is reported again as detected.
            Stop();
            _exitScannerThread.Reset();
            lock (lockThread)
            {
                listOfCameras.Clear();
                _scannerThread = new Thread(ScanThread);
                // Set before the thread starts, so GetDevices sees polling as active as soon as
                // Start returns.
                IsScanning = true;
                _scannerThread.Start();
            }
        }

        public void Stop()
        {
            lock (lockThread)
            {
                if (_scannerThread != null)
                {
                    // The exit event stays set after the join; Start resets it before the next
                    // thread runs.
                    _exitScannerThread.Set();
                    _scannerThread.Join();
                    _scannerThread = null;
                }
            }
        }

        /// <summary>
        /// Returns a snapshot array, so callers can enumerate it while the poller changes the list.
        /// </summary>
        public IReadOnlyList<UsbIdentity> Cameras
        {
            get
            {
                lock (listOfCameras)
                {
                    return listOfCameras.ToArray();
                }
            }
        }

        public bool IsScanning { get; private set; }

        public List<UsbIdentity> GetDevices()
        {
            // While polling, the known list is copied instead of scanning the native device
            // concurrently.
            if (IsScanning)
            {
                lock (listOfCameras)
                {
                    return listOfCameras.ToList();
                }
            }

            // The scan result is used as the device count; zero or a negative value gives an empty
            // list.
            int scanResult = VALVOBEX_UVC_UvcScanner_scan(nativeScannerPtr);
            var devices = new List<UsbIdentity>();
            for (int i = 0; i < scanResult; ++i)
            {
                var deviceId = ConstCharPtrMarshaler.ToString(VALVOBEX_UVC_UvcScanner_getDeviceId(nativeScannerPtr, i));
                var camera = new UsbIdentity { DeviceIdentifier = deviceId };
                // getName takes no index and reports the device resolved last, so resolve must
                // come right before it; the resolve result is not checked here.
                VALVOBEX_UVC_UvcScanner_resolve(nativeScannerPtr, i);
                camera.Name = ConstCharPtrMarshaler.ToString(VALVOBEX_UVC_UvcScanner_getName(nativeScannerPtr));
                devices.Add(camera);
            }
            return devices;
        }

        private void ScanThread()
        {
            // Milliseconds between passes; the first pass runs immediately.
            var uvcScanTimeout = 5000;

            try
            {
                IsScanning = true;
                do
                {
                    try
                    {
                        var scanResult = VALVOBEX_UVC_UvcScanner_scan(nativeScannerPtr);
                        var devices = new List<UsbIdentity>();
                        for (int i = 0; i < scanResult; ++i)
                        {
                            var deviceId = ConstCharPtrMarshaler.ToString(VALVOBEX_UVC_UvcScanner_getDeviceId(nativeScannerPtr, i));
                            devices.Add(new UsbIdentity { DeviceIdentifier = deviceId });
                        }

                        // Lost and discovered cameras are collected under the lock and reported
                        // after it is released.
                        var lost = new List<UsbIdentity>();
                        var discovered = new List<UsbIdentity>();
                        lock (listOfCameras)
                        {
                            var uvcCameras = listOfCameras.ToArray();
                            foreach (var camera in uvcCameras)
                            {
                                // A known camera whose identifier is missing from this pass is
                                // removed and reported as lost.
                                if (devices.Where(x => x.DeviceIdentifier == camera.DeviceIdentifier).FirstOrDefault() == null)
                                {
                                    listOfCameras.Remove(camera);
                                    lost.Add(camera);
                                }
                            }
                            for (var i = 0; i < devices.Count; ++i)
                            {
                                var camera = devices[i];
                                if (listOfCameras.Where(x => x.DeviceIdentifier == camera.DeviceIdentifier).FirstOrDefault() == null)
                                {
                                    // Index i matches the native scan order because devices was
                                    // built in that order.
                                    var resolved = VALVOBEX_UVC_UvcScanner_resolve(nativeScannerPtr, i);
                                    if (resolved)
                                    {
                                        camera.Name = ConstCharPtrMarshaler.ToString(VALVOBEX_UVC_UvcScanner_getName(nativeScannerPtr));
                                        discovered.Add(camera);
                                        // A camera that fails to resolve is not added, so it is
                                        // tried again on the next pass.
                                        listOfCameras.Add(camera);
                                    }
                                    else
                                    {
                                        Trace.WriteLine("Failed to resolve USB camera: " + camera.DeviceIdentifier);
                                    }
                                }
                            }
                        }
                        // Handlers run on the polling thread, with all lost cameras reported
                        // before the newly detected ones.
                        foreach (var camera in lost)
                        {
                            UsbCameraLost?.Invoke(this, new UsbCameraLostEventArgs(camera));
                        }
                        foreach (var camera in discovered)
                        {
                            UsbCameraDetected?.Invoke(this, new UsbCameraDiscoveredEventArgs(camera));
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing pass is logged and polling continues with the next pass.
                        Trace.WriteLine("USB camera scan pass failed: " + ex);
                    }
                } while (!_exitScannerThread.WaitOne(uvcScanTimeout));
            }
            catch (Exception)
            {
            }
            finally
            {
                // Cleared however the thread ends, so GetDevices goes back to scanning directly.
                IsScanning = false;
            }
        }
    }
}
