using System;
using System.Linq;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Live.Discovery;
using Valvobex.Atlas.Live.Recorder;
using Valvobex.Atlas.Live.Security;
using ImageFormat = Valvobex.Atlas.Live.Discovery.ImageFormat;

namespace Valvobex.Atlas.Live.Device
{
    /// <summary>
    /// VideoOverlayCamera represents a visual VALVOBEX camera that can connect to two channel streaming enabled devices like VALVOBEX E-Series, T-Series and P-Series or visual streaming BNC box like Video Overlay Engine (VOE), MaXlaser and CMO
    /// </summary>
    public class VideoOverlayCamera : Camera
    {
        /// <summary>
        /// Creates a VideoOverlayCamera instance
        /// </summary>
        public VideoOverlayCamera()
            : this(true)
        { }

        /// <summary>
        /// Creates a VideoOverlayCamera instance
        /// </summary>
        public VideoOverlayCamera(bool autoStartGrabbing)
            : base(autoStartGrabbing)
        {
            Image = new VisualImage();
        }

        public override void Connect(CameraDeviceInfo camera, SecurityParameters securityParameters = null)
        {
            // Only ARGB streaming is accepted, and Identity must be a
            // VALVOBEXCameraAdapter.Identity. Anything else throws before connecting.
            if (camera.SelectedStreamingFormat != ImageFormat.Argb)
            {
                throw new InvalidOperationException("Selected image format is not ARGB");
            }

            if (camera.Identity is VALVOBEXCameraAdapter.Identity identity)
            {
                // The first non-FFF format is selected, the same choice ConnectToCamera makes for
                // Argb.
                foreach (var sf in identity.Formats.Where(streamingFormat => !streamingFormat.IsFFF))
                {
                    identity.SelectedFormat = sf;
                    break;
                }

                var visualImage = Image as VisualImage;
                // The decoder depends on the streaming format name. A recorder is created only for
                // JPG; otherwise Recorder keeps its previous value, which is null on a new
                // instance.
                FormatVisualImage = visualImage.CreateDecoder(camera.StreamingFormatName);
                if (FormatVisualImage == VisualImageFormat.Jpg)
                {
                    Recorder = new VideoRecorder(this);
                }
                
                if (camera.Identity is VALVOBEXCameraAdapter.Identity cameraIdentity)
                {
                    cameraIdentity.VideoQuality = (int)camera.VideoQuality;
                    cameraIdentity.IsRecorderEnabled = camera.IsRecorderEnabled;
                }
            }
            else
            {
                throw new InvalidOperationException("Unknown streaming format");
            }
            base.Connect(camera, securityParameters);
        }

        /// <summary>
        /// Gets the retrieved image from the visual device
        /// </summary>
        public VisualImage VisualImage
        {
            get { return GetImage() as VisualImage; }
        }
    }
}
