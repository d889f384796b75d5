using System;
using System.Threading.Tasks;
using Valvobex.Atlas.Gigevision.Remote;
using Valvobex.Atlas.Gigevision.Streaming;
using Valvobex.Atlas.Image.Helpers;

namespace Valvobex.Atlas.Gigevision
{
    /// <summary>
    /// Owns the native link and the stream. The stream is disposed in the managed pass and the
    /// native wrapper in the unmanaged pass.
    /// </summary>
    public abstract class GigeVisionCamera : DisposableObject
    {
        private NativeSpinnakerWrapper nativeSpinnakerWrapper;

        /// <summary>
        /// Check if the camera is connected, or throw an exception
        /// </summary>
        internal void ThrowIfNotConnected()
        {
            // Disconnect does not clear the wrapper, so this only throws before the first Connect
            // or after dispose.
            if (nativeSpinnakerWrapper == null)
            {
                throw new InvalidOperationException("Camera is not connected.");
            }
        }

        /// <summary>
        /// DisposeManaged Resources
        /// </summary>
        protected override void DisposeManagedResources()
        {
            if (Stream != null)
            {
                Stream.Dispose();
                Stream = null;
            }

            base.DisposeManagedResources();
        }

        /// <summary>
        /// Dispose Unmanagaed Resources
        /// </summary>
        protected override void DisposeUnmanagedResources()
        {
            if (nativeSpinnakerWrapper != null)
            {
                nativeSpinnakerWrapper.Dispose();
                nativeSpinnakerWrapper = null;
            }

            base.DisposeUnmanagedResources();
        }

        /// <summary>
        /// Connect to camera
        /// </summary>
        /// <param name="ip">Ip adress for camera</param>
        public Task<GigeVisionError> Connect(string ip)
        {
            // Everything below runs synchronously, so the returned task is already complete.
            TaskCompletionSource<GigeVisionError> taskConnect = new TaskCompletionSource<GigeVisionError>();

            // Stops any running grab thread and closes and frees the previous native link before a
            // new wrapper is made.
            Disconnect();
            nativeSpinnakerWrapper?.Dispose();

            nativeSpinnakerWrapper = new NativeSpinnakerWrapper();
            GigeVisionError error = nativeSpinnakerWrapper.Connect(ip);
            taskConnect.SetResult(error);

            // On failure IsConnected stays false (Disconnect set it) and Remote stays null.
            if (error == GigeVisionError.OK)
            {
                IsConnected = true;
                OnIsConnected();
            }

            return taskConnect.Task;
        }

        /// <summary>
        /// KeepAlive and reset the heartbeat timer
        /// </summary>
        public bool Heartbeat()
        {
            // Returns false rather than throwing, so a heartbeat timer can keep running across
            // disconnects.
            if (nativeSpinnakerWrapper == null || !IsConnected)
            {
                return false;
            }

            return nativeSpinnakerWrapper.Heartbeat();
        }

        /// <summary>
        /// We are connected to a camera
        /// </summary>
        protected virtual void OnIsConnected()
        {
            Remote = new GigeVisionRemoteControl(this);
        }

        /// <summary>
        /// Get and set the remote control
        /// </summary>
        public GigeVisionRemoteControl Remote { get; protected set; }

        /// <summary>
        /// Get the VideoFeed
        /// </summary>
        public GigeVisionStream Stream { get; protected set; }

        /// <summary>
        /// Disconnect from camera
        /// </summary>
        public void Disconnect()
        {
            // The grab thread is joined and native grabbing stopped while the native link is still
            // open.
            if (Stream != null)
            {
                Stream.StopGrabbing();
            }

            if (nativeSpinnakerWrapper != null)
            {
                nativeSpinnakerWrapper.Disconnect();
            }

            // Runs even when nothing was connected, so Disconnect can be called repeatedly;
            // Connect always calls it first.
            IsConnected = false;
            OnDisconnected();
        }

        /// <summary>
        /// Get event oDisconnect
        /// </summary>
        protected virtual void OnDisconnected()
        {
            // A new Remote is made on the next successful Connect.
            Remote = null;
        }

        /// <summary>
        /// Get/Set IsConnected
        /// </summary>
        public bool IsConnected { get; set; }

        /// <summary>
        /// Get nativeSpinnakerWrapper
        /// </summary>
        /// <returns></returns>
        internal NativeSpinnakerWrapper GetSpinnakerWrapper()
        {
            // Null before the first Connect and after dispose.
            return nativeSpinnakerWrapper;
        }
    }
}
