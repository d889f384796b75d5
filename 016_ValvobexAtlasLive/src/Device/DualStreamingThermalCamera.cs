/*
 * Extends ThermalCamera for devices whose frames carry thermal data together with an optional JPEG
 * visual image. Connect chooses the visual decoder from the device identifier and accepts only
 * devices that offer a "DFVI" format. ImageReady then loads each frame into a ThermalImageFrame
 * and a VisualImage, and records image sizes and fusion geometry. The Visual and Thermal getters
 * swap each image's buffers under its lock before returning it, so readers see the last complete
 * image while the next one is being decoded. FusionSettings is created on first use and is
 * rewritten on every frame that ImageReady accepts.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Live.Discovery;
using Valvobex.Atlas.Live.Interfaces;
using Valvobex.Atlas.Live.Recorder;
using Valvobex.Atlas.Live.Security;

namespace Valvobex.Atlas.Live.Device
{
    /// <summary>
    /// Zoom, pan and display area of the thermal image inside the visual image, copied from the
    /// most recent frame.
    /// </summary>
    public class FusionSettings
    {
        /// <summary>The zoom factor</summary>
        public float Zoom { get; set; }
        /// <summary>Pan offset (X/Y) after zoom</summary>
        public Point Pan { get; set; }

        /// <summary>
        /// Export FusionSettings data as Rectangle (x, y, width, height)
        /// </summary>
        public Rectangle FusionDisplayArea { get; set; }
    }

    public class DualStreamingThermalCamera : ThermalCamera
    {
        /// <summary>A Valvobex Image Frame with thermal data.</summary>
        private ThermalImageFrame thermalImageFrame;

        /// <summary>
        /// Backing field for Visual; the getter locks and swaps this instance on every read.
        /// </summary>
        private VisualImage _visualImage;

        /// <summary>
        /// Backing field for the lazily created FusionSettings property.
        /// </summary>
        private FusionSettings fusionSettings;

        /// <summary>
        /// The parameterless constructor starts grabbing automatically and selects the Dual
        /// streaming format.
        /// </summary>
        public DualStreamingThermalCamera()
            : this(true, DualStreamingFormat.Dual)
        {
        }

        public DualStreamingThermalCamera(bool autoStartGrabbing, DualStreamingFormat dualStreamingFormat)
            : base(autoStartGrabbing)
        {
            SelectedStreamingFormat = dualStreamingFormat;

            Recorder = new ThermalImageRecorder(this);

            // Both image holders are created here, so Connect and ImageReady can use them without
            // null checks.
            Visual = new VisualImage();
            thermalImageFrame = new ThermalImageFrame();
        }

        public override void Dispose()
        {
            // The frame is released before base.Dispose runs.
            if (thermalImageFrame != null)
            {
                thermalImageFrame.Dispose();
            }
            base.Dispose();
        }

        /// <summary>
        /// Select the preferred streaming format.
        /// </summary>
        public DualStreamingFormat SelectedStreamingFormat { get; set; }

        /// <summary>
        ///     Gets the visual image.
        /// </summary>
        public VisualImage Visual
        {
            get
            {
                try
                {
                    // The lock keeps the swap from interleaving with a decode that is loading the
                    // same image.
                    _visualImage.EnterLock();
                    // Swap buffer to protect the current image from being overwritten until the next image has been fully decoded.
                    _visualImage.Swap();
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.Message);
                }
                finally
                {
                    _visualImage.ExitLock();
                }
                return _visualImage;
            }
            set => _visualImage = value;
        }

        /// <summary>
        ///     Gets the thermal image.
        /// </summary>
        public ThermalImage Thermal
        {
            get
            {
                // With no thermal frame there is nothing to swap, and the getter returns null.
                if (thermalImageFrame != null)
                {
                    try
                    {
                        thermalImageFrame.ThermalImage.EnterLock();
                        // Swap buffer to protect the current image from being overwritten until the next image has been fully decoded.
                        thermalImageFrame.ThermalImage.Swap();
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex.Message);
                    }
                    finally
                    {
                        thermalImageFrame.ThermalImage.ExitLock();
                    }
                    return thermalImageFrame.ThermalImage;
                }
                return null;
            }
        }

        public override void Connect(CameraDeviceInfo camera, SecurityParameters securityParameters = null)
        {
            // Only VALVOBEXCameraAdapter identities are accepted; any other identity falls through
            // to the exception at the end.
            var cameraIdentity = camera.Identity as VALVOBEXCameraAdapter.Identity;
            if (cameraIdentity != null)
            {
                // The recorder flag is copied from the device info into the identity before
                // base.Connect opens the device.
                cameraIdentity.IsRecorderEnabled = camera.IsRecorderEnabled;

                // Identifiers containing "NETWORK" use a PPM_ARGB32 visual decoder; all others use
                // an MJPG decoder.
                if (cameraIdentity.DeviceIdentifier.Contains("NETWORK"))
                {
                    FormatVisualImage = _visualImage.CreateDecoder("PPM_ARGB32");
                }
                else
                {
                    FormatVisualImage = _visualImage.CreateDecoder("MJPG");
                }

                // The first format named exactly "DFVI" is selected and connection stops
                // searching; a device without one throws.
                foreach (var format in cameraIdentity.Formats)
                {
                    if (format.Name == "DFVI")
                    {
                        cameraIdentity.SelectedFormat = format;
                        base.Connect(camera, securityParameters);
                        return;
                    }
                }
            }
            throw new InvalidOperationException("Unknown streaming format");
        }

        /// <summary>
        ///     Decode image and do local processing.
        /// </summary>
        protected override bool ImageReady(ImageReadyEventArgs e, bool fireImageReady = true)
        {
            // A frame without thermal data is rejected before any state changes, and the method
            // returns false.
            if (e.Image == null)
            {
                return false;
            }
            try
            {
                bool frameProcessed = true;

                // In Fusion mode the base class loads the frame with its own event suppressed, so
                // only this method raises ImageReceived, once per frame.
                if (SelectedStreamingFormat == DualStreamingFormat.Fusion)
                {
                    // While images are disabled nothing is decoded, yet the sizes and fusion
                    // settings below are still updated and the event can still fire.
                    if (!IsImageDisabled)
                    {
                        // call base only to load Bitmap into ThermalImage
                        base.ImageReady(e, fireImageReady: false);

                        // The visual image is loaded only when the frame carries JPEG data, so a
                        // frame without it leaves the previous visual image in place.
                        thermalImageFrame.Load(e.Image);

                        if (e.Jpg != null)
                        {
                            _visualImage.Load(e.Jpg);
                        }
                    }
                }
                else
                {
                    if (!IsImageDisabled)
                    {
                        thermalImageFrame.Load(e.Image);

                        if (e.Jpg != null)
                        {
                            _visualImage.Load(e.Jpg);
                        }
                    }
                }

                // Sizes are copied from every accepted frame and are not checked against the
                // decoded images.
                WidthThermalImage = e.WidthThermalImage;
                HeightThermalImage = e.HeightThermalImage;
                WidthVisualImage = e.WidthVisualImage;
                HeightVisualImage = e.HeightVisualImage;
                FusionSettings.Zoom = e.ZoomFactor;
                FusionSettings.Pan = new Point(e.PanX, e.PanY);
                // Width and height are end minus start; for example, FirstFusionX 10 and
                // LastFusionX 330 give a width of 320.
                FusionSettings.FusionDisplayArea = new Rectangle(e.FirstFusionX, e.FirstFusionY, e.LastFusionX - e.FirstFusionX, e.LastFusionY - e.FirstFusionY);
                // Callers pass false to update this camera's state without notifying subscribers.
                if (fireImageReady)
                {
                    FireImageReceived(e.Image, e.Jpg);
                }
                return frameProcessed;
            }
            catch (Exception)
            {
            }
            // Reached only when processing threw; the exception is discarded and the frame
            // reported as not processed.
            return false;
        }

        /// <summary>
        ///     Gets width in pixels for the VisualImage
        /// </summary>
        public int WidthVisualImage { get; private set; }

        /// <summary>
        ///     Gets height in pixels for the VisualImage
        /// </summary>
        public int HeightVisualImage { get; private set; }

        /// <summary>
        ///     Gets width in pixels for the ThermalImage
        /// </summary>
        public int WidthThermalImage { get; private set; }

        /// <summary>
        ///     Gets height in pixels for the ThermalImage
        /// </summary>
        public int HeightThermalImage { get; private set; }

        /// <summary>
        /// Created on first access and reused afterwards, so callers always receive the same
        /// instance.
        /// </summary>
        public FusionSettings FusionSettings => fusionSettings ?? (fusionSettings = new FusionSettings());
    }
}
