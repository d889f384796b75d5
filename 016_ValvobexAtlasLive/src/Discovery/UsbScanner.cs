/*
 * Tracks USB cameras through an AtlasCoreDiscovery session whose found and lost callbacks update a
 * list of UsbIdentity entries and raise matching events. Start disposes any earlier session,
 * clears the list and begins a new scan. Stop halts the session but keeps it until disposal or the
 * next Start.
 */
using Valvobex.Atlas.Live.Decoders;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valvobex.Atlas.Live.Discovery
{
    public class UsbScanner : DisposableObject
    {

        private AtlasCoreDiscovery atlasCoreDiscovery;
        /// <summary>
        /// Holds the identities reported so far; Start clears it, and nothing here locks it.
        /// </summary>
        private List<UsbIdentity> listOfCameras;

        public UsbScanner()
        {
            listOfCameras = new List<UsbIdentity>();
        }

        protected override void DisposeUnmanagedResources()
        {
            if (atlasCoreDiscovery != null)
            {
                atlasCoreDiscovery.Dispose();
            }
            atlasCoreDiscovery = null;

            base.DisposeUnmanagedResources();
        }


        public void Start()
        {
            if (atlasCoreDiscovery != null)
            {
                // The earlier session is disposed before being replaced, so only the newest one is
                // held.
                atlasCoreDiscovery.Dispose();
            }

            listOfCameras.Clear();
            atlasCoreDiscovery = new AtlasCoreDiscovery();
            atlasCoreDiscovery.Scan(CommunicationInterface.Usb, OnUsbCameraFound, OnUsbCameraLost);
        }

        public void Stop()
        {
            if (atlasCoreDiscovery != null)
            {
                atlasCoreDiscovery.Stop();
            }
        }

        private void OnUsbCameraFound(CameraDeviceInfo deviceInfo)
        {
            var cam = new UsbIdentity
            {
                Name = deviceInfo.Name,
                DeviceIdentifier = deviceInfo.DeviceIdentifier
            };
            // Every report is appended without checking for an existing entry.
            listOfCameras.Add(cam);
            UsbCameraDetected?.Invoke(this, new UsbCameraDiscoveredEventArgs(cam));
        }

        private void OnUsbCameraLost(string deviceId)
        {
            // Only the first matching entry is removed; an identifier not in the list raises no
            // event.
            var cam = listOfCameras.Where(x => x.DeviceIdentifier == deviceId).FirstOrDefault();
            if (cam != null)
            {
                listOfCameras.Remove(cam);
                UsbCameraLost?.Invoke(this, new UsbCameraLostEventArgs(cam));
            }
        }

        public event EventHandler<UsbCameraDiscoveredEventArgs> UsbCameraDetected;
        public event EventHandler<UsbCameraLostEventArgs> UsbCameraLost;
    }
}
