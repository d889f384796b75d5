/*
 * Specialises Camera for thermal devices. A ThermalImageFrame owns the ThermalImage that serves as
 * the base Image, and incoming frames are loaded into the frame rather than directly into the
 * image. Devices of type Spinnaker get a GigE Vision adapter and all others use the base factory.
 * ThermalImageRecorder handles recording.
 */
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Live.Interfaces;
using Valvobex.Atlas.Live.Recorder;
using System;
using System.Drawing;

namespace Valvobex.Atlas.Live.Device
{
    /// <summary>
    /// ThermalCamera represents a thermal VALVOBEX camera that can connect to thermal devices like A/AX-Series, E/ExM-Series, T-Series and P-Series
    /// </summary>
    public class ThermalCamera : Camera
    {
        /// <summary>
        /// Owns the ThermalImage assigned to Image. It is disposed in Dispose before the base class
        /// disposes the image.
        /// </summary>
        private ThermalImageFrame _thermalImageFrame;

        /// <summary>
        /// Creates a ThermalCamera instance
        /// </summary>
        public ThermalCamera()
            : this(true)
        { }

        /// <summary>
        /// Creates a ThermalCamera instance
        /// </summary>
        public ThermalCamera(bool autoStartGrabbing)
            : base(autoStartGrabbing)
        {
            _thermalImageFrame = new ThermalImageFrame();
            Image = _thermalImageFrame.ThermalImage;

            Recorder = new ThermalImageRecorder(this);
        }

        #region IDisposable Members

        public override void Dispose()
        {
            if (!_thermalImageFrame.IsDisposed)
            {
                _thermalImageFrame.Dispose();
            }

            base.Dispose();
        }
        #endregion

        public override void Connect(Discovery.CameraDeviceInfo camera, Security.SecurityParameters securityParameters = null)
        {
            base.Connect(camera, securityParameters);
        }

        internal override void CreateDeviceFromFactory()
        {
            // Spinnaker devices always get a new GigE Vision adapter here, while the base path
            // reuses an existing Device.
            if (CameraDeviceInfo.CameraDeviceType == Discovery.Interface.Spinnaker)
            {
                Device = CameraFactory.CreateGigeVisionCamera();
            }
            else
            {
                base.CreateDeviceFromFactory();
            }
        }

        /// <summary>
        /// Gets the ThermalImage object.
        /// </summary>
        public ThermalImage ThermalImage
        {
            // Each read swaps the image buffers under the image lock, so reading it twice in a row
            // returns different buffer contents.
            get { return GetImage() as ThermalImage; }
        }

        internal ImageProcessing ImageProcessing
        {
            // Each access creates a new ImageProcessing bound to this camera.
            get { return new ImageProcessing(this); }
        }

        protected override bool ImageReady(ImageReadyEventArgs e, bool fireImageReady = true)
        {
            if (e == null)
            {
                throw new InvalidOperationException("image bytes are null");
            }

            bool result = true;

            byte[] visualBytes = e.Image;
            if (!IsImageDisabled)
            {
                // The frame object loads the bytes in place of the base Image.Load. The frame is
                // passed on and its result returned as in the base method.
                result = _thermalImageFrame.Load(e.Image); //Important. Load the image data into the image object
            }

            if (fireImageReady)
            {
                FireImageReceived(visualBytes, e.Jpg);
            }

            return result;
        }
        
    }
}
