/*
 * Routes each incoming camera frame into a fixed set of typed Video streams and publishes them
 * through StreamsUpdated. CreateStreams derives that set from the device info's selected streaming
 * format and the adapter identity, and also chooses the identity's format entry; it runs at
 * construction and again when Connect gets new device info. ImageReady fills Data on the matching
 * streams, raises the event, then clears Data, so the same Video objects are reused for every
 * frame. Static helpers find streams by type and build a matching decoder.
 */
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Live.Discovery;
using Valvobex.Atlas.Live.Interfaces;
using Valvobex.Atlas.Live.Log;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Valvobex.Atlas.Live.Device
{
    public class StreamingCamera : Camera
    {
        /// <summary>
        /// Streams are built right away, so an unknown format or an identity of another type makes
        /// the constructor throw InvalidOperationException.
        /// </summary>
        public StreamingCamera(CameraDeviceInfo camera, bool autoStartGrabbing = true) :
            base(autoStartGrabbing)
        {
            this.CameraDeviceInfo = camera;
            CreateStreams();
        }

        /// <summary>
        /// Uses the device info and streams already set up by the constructor.
        /// </summary>
        public void Connect()
        {
            ConnectCamera();
        }

        /// <summary>
        /// Streams are rebuilt for the new device info before the base connect is called, so a bad
        /// format throws before any connection attempt.
        /// </summary>
        public override void Connect(CameraDeviceInfo camera, Security.SecurityParameters securityParameters = null)
        {
            this.CameraDeviceInfo = camera;
            CreateStreams();
            base.Connect(camera, securityParameters);
        }

        private void CreateStreams()
        {
            var cameraDeviceInfo = this.CameraDeviceInfo;
            // The cast yields null for other identity types.
            var identity = cameraDeviceInfo.Identity as VALVOBEXCameraAdapter.Identity;

            // Both checks share one message, so the exception does not tell a missing format apart
            // from a wrong identity type.
            if (cameraDeviceInfo.SelectedStreamingFormat == ImageFormat.Unknown || identity == null)
            {
                throw new InvalidOperationException("Unknown streaming format");
            }
            // The recorder flag is copied before any stream choice, so it is set even when the
            // final branch below throws.
            identity.IsRecorderEnabled = cameraDeviceInfo.IsRecorderEnabled;

            if (cameraDeviceInfo.SelectedStreamingFormat == ImageFormat.ValvobexFileFormat)
            {
                this.Streams = new List<Video> { new ThermalMono16() };
            }
            else if (cameraDeviceInfo.SelectedStreamingFormat == ImageFormat.Argb)
            {
                // Argb picks one overlay stream: a NETWORK device identifier wins, then a YUY2 or
                // I420 format name, else JPEG. The name test reads the identity's SelectedFormat
                // as it stands before the loop below reassigns it.
                if (identity.DeviceIdentifier.Contains(@"NETWORK"))
                {
                    this.Streams = new List<Video> { new OverlayPpmArgb() };
                }
                else if (identity.SelectedFormat.Name.Contains("YUY2") || identity.SelectedFormat.Name.Contains("I420"))
                {
                    this.Streams = new List<Video> { new OverlayYuy2() };
                }else
                {
                    this.Streams = new List<Video> { new OverlayJpg() };
                }
            }
            else if (cameraDeviceInfo.SelectedStreamingFormat == ImageFormat.Dual)
            {
                // Dual yields two streams, thermal first and the overlay second; the YUY2 case is
                // not considered here.
                this.Streams = new List<Video> { new ThermalMono16() };
                
                if (identity.DeviceIdentifier.Contains(@"NETWORK"))
                {
                    this.Streams.Add(new OverlayPpmArgb());
                }
                else
                {
                    this.Streams.Add(new OverlayJpg());
                }
            }
            else
            {
                // Streams is cleared before throwing, so a failed rebuild leaves no streams from
                // an earlier format.
                this.Streams = null;
                throw new InvalidOperationException("Unknown streaming format");
            }

            //Set selected format
            foreach (var streamFormat in identity.Formats)
            {

                // The first format matching the mode wins: the one named DFVI for Dual, the first
                // FFF entry for the thermal format, the first non-FFF entry for Argb. With no
                // match, SelectedFormat keeps its previous value.
                if (cameraDeviceInfo.SelectedStreamingFormat == ImageFormat.Dual && streamFormat.Name == "DFVI")
                {
                    identity.SelectedFormat = streamFormat;
                    break;
                }
                else if (cameraDeviceInfo.SelectedStreamingFormat == ImageFormat.ValvobexFileFormat && streamFormat.IsFFF )
                {
                    identity.SelectedFormat = streamFormat;
                    break;
                }
                else if (cameraDeviceInfo.SelectedStreamingFormat == ImageFormat.Argb && !streamFormat.IsFFF)
                {
                    identity.SelectedFormat = streamFormat;
                    break;
                }
            }
        }


        /// <summary>
        /// Raised once per successfully routed frame; handlers must copy Data during the call
        /// because it is cleared right afterwards.
        /// </summary>
        public event EventHandler<StreamsUpdatedEventArgs> StreamsUpdated;

        /// <summary>
        /// Returns false after logging when the image is null, the format is not one of the three
        /// handled, or any step, a StreamsUpdated handler included, throws; fireImageReady is not
        /// read here.
        /// </summary>
        protected override bool ImageReady(ImageReadyEventArgs e, bool fireImageReady = true)
        {
            try
            {
                if (e.Image == null)
                {
                    throw new InvalidOperationException("Received image is null");
                }

                if (this.CameraDeviceInfo.SelectedStreamingFormat == ImageFormat.Dual)
                {
                    // In Dual mode e.Image carries the thermal frame and e.Jpg the overlay,
                    // whichever overlay type was created.
                    var outStream = (ThermalMono16)GetStreamFromType(this.Streams, StreamingType.ThermalMono16);
                    outStream.Data = e.Image;
                    outStream.FusionSettings.Pan = new Point(e.PanX, e.PanY);
                    // Corner coordinates become a position and size: first (10, 20) and last (110,
                    // 80) give a 100 by 60 rectangle at (10, 20).
                    outStream.FusionSettings.FusionDisplayArea = new Rectangle(
                        e.FirstFusionX,
                        e.FirstFusionY,
                        e.LastFusionX - e.FirstFusionX,
                        e.LastFusionY - e.FirstFusionY
                        );
                    outStream.FusionSettings.Zoom = (float)e.ZoomFactor;

                    //This will work for both Argb and Jpg.
                    Video overlayStream = (OverlayJpg)GetStreamFromType(this.Streams, StreamingType.Jpg);
                    if (overlayStream == null) overlayStream = (OverlayPpmArgb)GetStreamFromType(this.Streams, StreamingType.PpmArgb);
                    if (overlayStream != null)
                    {
                        overlayStream.Data = e.Jpg;
                    }
                }
                else if (this.CameraDeviceInfo.SelectedStreamingFormat == ImageFormat.Argb)
                {
                    // Tries Jpg, then PpmArgb, then Yuy2; CreateStreams creates just one of them
                    // for Argb, so the first non-null result is that stream.
                    Video outStream = (OverlayJpg)GetStreamFromType(this.Streams, StreamingType.Jpg);
                    if (outStream == null) outStream = (OverlayPpmArgb)GetStreamFromType(this.Streams, StreamingType.PpmArgb);
                    if (outStream == null) outStream = (OverlayYuy2)GetStreamFromType(this.Streams, StreamingType.Yuy2);
                    if (outStream != null)
                    {
                        outStream.Data = e.Image;
                    }
                }
                else if (this.CameraDeviceInfo.SelectedStreamingFormat == ImageFormat.ValvobexFileFormat)
                {
                    var outStream = (ThermalMono16)GetStreamFromType(this.Streams, StreamingType.ThermalMono16);
                    outStream.Data = e.Image;
                }
                else
                {
                    throw new InvalidOperationException("Unexpected streaming format received.");
                }

                StreamsUpdated?.Invoke(this, new StreamsUpdatedEventArgs(this.Streams));

                // Every stream is reset after the event, so a stream not filled in this frame
                // never carries bytes from an earlier one.
                foreach (var s in this.Streams)
                {
                    s.Data = null;
                }

            }
            catch (Exception ex)
            {
                LogWriter.Instance.WriteToLog("ERROR ImageReady: " + ex.Message);
                return false;
            }
            return true;
        }

        public List<Video> Streams { get; set; }


        /// <summary>
        /// Returns the first stream of the given type, or null for a null or empty list or when
        /// none matches.
        /// </summary>
        public static Video GetStreamFromType(List<Video> streams, StreamingType type)
        {
            if (streams == null || streams.Count == 0)
            {
                return null;
            }

            return streams.Where(x => x.StreamingType == type).FirstOrDefault();
        }

        /// <summary>
        /// Returns the first overlay stream in list order; in Dual mode that is the second entry,
        /// after the thermal stream.
        /// </summary>
        public static Video GetVisualVideoStream(List<Video> streams)
        {
            if (streams == null || streams.Count == 0)
            {
                return null;
            }

            return streams.Where(x => x.StreamingType == StreamingType.Jpg ||
                                      x.StreamingType == StreamingType.PpmArgb ||
                                      x.StreamingType == StreamingType.Yuy2).FirstOrDefault();
        }


        /// <summary>
        /// Returns null when no overlay stream exists, as in the thermal-only format; otherwise a
        /// new decoder for the overlay's type.
        /// </summary>
        public VisualImage CreateVisualImageDecoder()
        {
            var stream = GetVisualVideoStream(this.Streams);
            if (stream != null)
            {
                return CreateDecoder(stream.StreamingType) as VisualImage;
            }

            return null;
        }


        /// <summary>
        /// Returns a new decoder on each call: a ThermalImage for ThermalMono16, or a VisualImage
        /// set up with the codec name for the overlay types.
        /// </summary>
        public static Atlas.Image.ImageBase CreateDecoder(StreamingType type)
        {
            Atlas.Image.ImageBase newDecoder = null;

            if (type == StreamingType.ThermalMono16)
            {
                newDecoder = new ThermalImage();
                newDecoder.Create("2BCCDA76-3A41-48ec-99D4-C3289324D535;IR;FFF", false); //Create FFF image
            }
            else
            {
                newDecoder = new VisualImage();
                var decoderCreator = newDecoder as VisualImage;

                switch (type)
                {
                    case StreamingType.Jpg: decoderCreator.CreateDecoder(@"MJPG"); break;
                    case StreamingType.PpmArgb: decoderCreator.CreateDecoder(@"PPM_ARGB32"); break;
                    case StreamingType.Yuy2: decoderCreator.CreateDecoder(@"YUY2"); break;
                    // The half-built VisualImage is disposed before IndexOutOfRangeException
                    // propagates, so the failed decoder is released.
                    default:
                        decoderCreator.Dispose();
                        throw new IndexOutOfRangeException(@"Unknown image format");
                }
            }

            return newDecoder;
        }
    }
}
