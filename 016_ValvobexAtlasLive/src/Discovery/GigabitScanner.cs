/*
 * Polls GigE cameras through native scanner calls on a background thread and keeps a locked list
 * of the identities found so far. Start stops any running thread, clears the list and launches
 * ScanThread. Every five seconds ScanThread rescans, compares the result with the list under a
 * lock, then raises lost events before found events outside it. Stop signals the exit event and
 * joins the thread, and disposal stops before freeing the native scanner because the thread reads
 * nativeScannerPtr. GetDevices runs a single synchronous scan when no thread is scanning;
 * otherwise it copies the maintained list.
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
    public class GigabitScanner : DisposableObject
    {
        /// <summary>
        /// Native scanner handle allocated in the constructor and freed only in
        /// DisposeUnmanagedResources; every native call below passes it.
        /// </summary>
        private readonly IntPtr nativeScannerPtr;
        private Thread _scannerThread;
        /// <summary>
        /// Signalled by Stop to end ScanThread's wait, then reset after the join so that a later
        /// Start loops again instead of leaving after one pass.
        /// </summary>
        private readonly ManualResetEvent _exitScannerThread = new ManualResetEvent(false);
        /// <summary>
        /// Serialises the create-and-start and join sections in Start and Stop so two callers do
        /// not handle the thread at once.
        /// </summary>
        private readonly object lockThread = new object();
        /// <summary>
        /// Shared between ScanThread and the Cameras and GetDevices readers, which lock on the list
        /// object itself.
        /// </summary>
        private List<GigabitIdentity> listOfCameras;

        public GigabitScanner()
        {
            nativeScannerPtr = GIGE_PleoraScanner_alloc();
            listOfCameras = new List<GigabitIdentity>();
        }

        protected override void DisposeUnmanagedResources()
        {
            Stop();
            GIGE_PleoraScanner_free(nativeScannerPtr);
            base.DisposeUnmanagedResources();
        }

        public void Start()
        {
            // Make sure we stop first, just in case
            Stop();

            lock (lockThread)
            {
                listOfCameras.Clear();
                _scannerThread = new Thread(ScanThread);
                // Set before the thread starts, so a GetDevices call right after Start returns the
                // maintained list instead of running its own native scan.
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
                    _exitScannerThread.Set();
                    // Join blocks until the current pass finishes; WaitOne returns true on the
                    // signal, so the loop exits without waiting out the five seconds.
                    _scannerThread.Join();
                    _exitScannerThread.Reset();
                    _scannerThread = null;
                }
            }
        }

        public IReadOnlyList<GigabitIdentity> Cameras
        {
            get
            {
                // Returns an array copy so callers can enumerate it while ScanThread keeps
                // changing the list.
                lock (listOfCameras)
                {
                    return listOfCameras.ToArray();
                }
            }
        }

        public bool IsScanning { get; private set; }

        public List<GigabitIdentity> GetDevices()
        {
            if (!IsScanning)
            {
                // One-off native scan on the caller's thread: the scanner returns a count, and
                // devices are then read by index from 0 to count minus one.
                var numberOfCameras = GIGE_PleoraScanner_scan(nativeScannerPtr);
                var camList = new List<GigabitIdentity>();
                for (int i = 0; i < numberOfCameras; i++)
                {
                    string deviceId = ConstCharPtrMarshaler.ToString(GIGE_pleoraScanner_getDeviceId(nativeScannerPtr, i));

                    var gigabitIdentity = new GigabitIdentity { DeviceIdentifier = deviceId };
                    // Name and Ip are looked up by device id, not by index.
                    gigabitIdentity.Name = ConstCharPtrMarshaler.ToString(GIGE_pleoraScanner_getName(nativeScannerPtr, deviceId));
                    gigabitIdentity.Ip = ConstCharPtrMarshaler.ToString(GIGE_pleoraScanner_getIp(nativeScannerPtr, deviceId));
                    camList.Add(gigabitIdentity);
                }
                return camList;
            }

            lock (listOfCameras)
            {
                // ToList hands back a copy, so changes to the returned list do not touch the
                // scanner's state.
                return listOfCameras.ToList();
            }
        }

        public event EventHandler<GigabitCameraDiscoveredEventArgs> GigabitCameraDetected;
        public event EventHandler<GigabitCameraLostEventArgs> GigabitCameraLost;

        private void ScanThread()
        {
            try
            {
                IsScanning = true;
                do
                {
                    try
                    {
                        // Each pass first collects only device ids; names and IPs are fetched
                        // later, and only for newcomers.
                        var numberOfCameras = GIGE_PleoraScanner_scan(nativeScannerPtr);
                        var camList = new List<GigabitIdentity>();
                        for (int i = 0; i < numberOfCameras; i++)
                        {
                            string deviceId = ConstCharPtrMarshaler.ToString(GIGE_pleoraScanner_getDeviceId(nativeScannerPtr, i));
                            camList.Add(new GigabitIdentity { DeviceIdentifier = deviceId });
                        }

                        var camerasToRemove = new List<GigabitIdentity>();
                        var camerasToAdd = new List<GigabitIdentity>();

                        lock (listOfCameras)
                        {
                            // Iterates a snapshot because entries are removed inside the loop.
                            // Example: list A,B and scan B,C gives A removed and reported lost, B
                            // kept with its earlier Name and Ip, and C given a name and IP and
                            // reported found.
                            foreach (var camera in listOfCameras.ToArray())
                            {
                                var id = camera.DeviceIdentifier;
                                var running = camList.Where(x => x.DeviceIdentifier == id).FirstOrDefault();
                                if (running == null)
                                {
                                    listOfCameras.Remove(camera);
                                    camerasToRemove.Add(camera);
                                }
                            }

                            foreach (var camera in camList)
                            {
                                var id = camera.DeviceIdentifier;
                                var running = listOfCameras.Where(x => x.DeviceIdentifier == id).FirstOrDefault();
                                if (running == null)
                                {
                                    camera.Name = ConstCharPtrMarshaler.ToString(GIGE_pleoraScanner_getName(nativeScannerPtr, camera.DeviceIdentifier));
                                    camera.Ip = ConstCharPtrMarshaler.ToString(GIGE_pleoraScanner_getIp(nativeScannerPtr, camera.DeviceIdentifier));
                                    camerasToAdd.Add(camera);
                                    listOfCameras.Add(camera);
                                }
                            }
                        }

                        // Events are raised after the lock is released, so handlers run without
                        // holding it; in each pass all lost events come before any found event.
                        foreach (var camera in camerasToRemove)
                        {
                            GigabitCameraLost?.Invoke(this, new GigabitCameraLostEventArgs(camera));
                        }

                        foreach (var camera in camerasToAdd)
                        {
                            GigabitCameraDetected?.Invoke(this, new GigabitCameraDiscoveredEventArgs(camera));
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing pass is only traced; the loop still waits and tries again.
                        Trace.WriteLine("Gigabit camera scan pass failed: " + ex);
                    }
                } while (!_exitScannerThread.WaitOne(5000));
            }
            catch (Exception)
            {

                ;
            }
            finally
            {
                // Cleared when the thread ends, so GetDevices goes back to its own synchronous
                // scan.
                IsScanning = false;
            }
        }


        [DllImport("Valvobex.Atlas.PleoraWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GIGE_PleoraScanner_alloc();

        [DllImport("Valvobex.Atlas.PleoraWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern void GIGE_PleoraScanner_free(IntPtr nativePtr);

        [DllImport("Valvobex.Atlas.PleoraWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int GIGE_PleoraScanner_scan(IntPtr nativePtr);

        [DllImport("Valvobex.Atlas.PleoraWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GIGE_pleoraScanner_getDeviceId(IntPtr nativePtr, int index);

        /// <summary>
        /// The device id parameter is marshalled as LPStr, which overrides the Unicode CharSet for
        /// that argument; the same holds for getIp below.
        /// </summary>
        [DllImport("Valvobex.Atlas.PleoraWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GIGE_pleoraScanner_getName(IntPtr nativePtr, [MarshalAs(UnmanagedType.LPStr)]string deviceId);

        [DllImport("Valvobex.Atlas.PleoraWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr GIGE_pleoraScanner_getIp(IntPtr nativePtr, [MarshalAs(UnmanagedType.LPStr)]string deviceId);
    }
}
