/*
 * Tracks network cameras through an AtlasCoreDiscovery session that calls back on each device
 * found or lost. The callbacks keep a list of NetworkIdentity entries and raise matching events.
 * Start replaces any earlier session and clears the list before scanning; Stop halts the session
 * without disposing it, and disposal releases it.
 */
using Valvobex.Atlas.Live.Decoders;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valvobex.Atlas.Live.Discovery
{

    public class NetworkScanner : DisposableObject
    {
        private AtlasCoreDiscovery atlasCoreDiscovery;

        private List<NetworkIdentity> listOfCameras;
        public NetworkScanner()
        {
            listOfCameras = new List<NetworkIdentity>();
        }

        protected override void DisposeManagedResources()
        {
            base.DisposeManagedResources();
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
            // An earlier session is disposed before a new one is created, so only the newest
            // session is held.
            if (atlasCoreDiscovery != null)
            {
                atlasCoreDiscovery.Dispose();
            }

            listOfCameras.Clear();
            atlasCoreDiscovery = new AtlasCoreDiscovery();
            atlasCoreDiscovery.Scan(CommunicationInterface.Network, OnNetworkCameraFound, OnNetworkCameraLost);
        }

        public void Stop()
        {
            if (atlasCoreDiscovery != null)
            {
                atlasCoreDiscovery.Stop();
            }
        }

        private void OnNetworkCameraFound(CameraDeviceInfo deviceInfo)
        {
            var cam = new NetworkIdentity
            {
                Ip = deviceInfo.IpSettings.IpAddress,
                Name = deviceInfo.Name,
                DeviceIdentifier = deviceInfo.DeviceIdentifier
            };
            // Every reported device is appended without checking for an existing entry.
            listOfCameras.Add(cam);
            NetworkCameraDetected?.Invoke(this, new NetworkCameraDiscoveredEventArgs(cam));
        }

        private void OnNetworkCameraLost(string deviceId)
        {
            // Only the first entry with a matching identifier is removed, and an unknown id raises
            // no event.
            var cam = listOfCameras.Where(x => x.DeviceIdentifier == deviceId).FirstOrDefault();
            if (cam != null)
            {
                listOfCameras.Remove(cam);
                NetworkCameraLost?.Invoke(this, new NetworkCameraLostEventArgs(cam));
            }
        }

        /// <summary>
        /// Exposes the live list itself, not a copy, and nothing here locks it.
        /// </summary>
        public IReadOnlyList<NetworkIdentity> Cameras => listOfCameras;

        public event EventHandler<NetworkCameraDiscoveredEventArgs> NetworkCameraDetected;
        public event EventHandler<NetworkCameraLostEventArgs> NetworkCameraLost;

    }
}
