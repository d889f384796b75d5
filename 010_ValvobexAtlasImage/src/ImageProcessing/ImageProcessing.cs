using System.Drawing;
using Valvobex.Cronos.Filter.Adapter;

namespace Valvobex.Atlas.Image.ImageProcessing
{
    using System;
    using System.Collections.Generic;

    using Cronos.Filter;
    using Cronos.IR.Formats;
    using Filters;
    using Interfaces;
    using Palettes;

    /// <summary>
    /// Image processing logic.
    /// </summary>
    public class ImageProcessing
    {
        private readonly IrsdkWrapper _irsdk;

        /// <summary>
        /// Exactly one of _irImage and _videoFrame is set, depending on which public constructor
        /// ran. The other stays null.
        /// </summary>
        private readonly ThermalImage _irImage;

        private readonly Valvobex.Atlas.Image.VisualImage _videoFrame;

        private FaceTracker _faceTracker;

        /// <summary>
        /// Gets or sets a value indicating that frame copies should be created on RunPipeline().
        /// </summary>
        /// <value>
        ///   <c>true</c> if create copy of frame before running pipeline; otherwise, <c>false</c>.
        /// </value>
        internal bool CreateCopy { get; set; }

        /// <summary>
        /// Gets the thermal pipeline.
        /// </summary>
        /// <value>
        /// The thermal pipeline.
        /// </value>
        internal ThermalPipeline ThermalPipeline { get; private set; }

        /// <summary>
        /// Gets or sets the pipeline built from the thermal pipeline filters.
        /// </summary>
        protected Pipeline Pipeline { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageProcessing"/> class.
        /// </summary>
        /// <param name="image">The IR image.</param>
        /// <param name="irImage">The IR image.</param>
        internal ImageProcessing(IrsdkWrapper image, ThermalImage irImage)
            : this(image, (ImageBase)irImage)
        {
            _irImage = irImage;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageProcessing"/> class.
        /// </summary>
        /// <param name="image">The IR image.</param>
        /// <param name="videoFrame">The visual image.</param>
        internal ImageProcessing(IrsdkWrapper image, Valvobex.Atlas.Image.VisualImage videoFrame)
            : this(image, (ImageBase)null)
        {
            _videoFrame = videoFrame;
        }

        private ImageProcessing(IrsdkWrapper image, ImageBase irImage)
        {
            _irsdk = image;
            Pipeline = new Pipeline();
            ThermalPipeline = new ThermalPipeline(irImage);
        }

        /// <summary>
        /// Run the pipeline
        /// </summary>
        /// <returns>IPixels (result of pipeline)</returns>
        internal Interfaces.IPixels RunPipeline()
        {
            IFrame frame;
            if (CreateCopy)
            {
                frame = _irsdk.Frame;
            }    
            else
            {
                frame = _irsdk.Frame;
            }
            
            // With an empty thermal pipeline the frame is not processed, and Pipeline keeps its
            // previous contents.
            if (ThermalPipeline.Count > 0)
            {
                // Rebuilt from ThermalPipeline on every run, with each filter converted by
                // FilterAdapter, so changes to ThermalPipeline take effect on the next call.
                Pipeline = new Pipeline();
                
                foreach (var filter in ThermalPipeline.GetPipeLine())
                {
                    var coreFilter = FilterAdapter.GetCoreFilter(filter);
                    Pipeline.Add(coreFilter);
                }
                
                Pipeline.Run(ref frame);
            }
            
            return null;
        }

        /// <summary>
        /// Format and convert thermal image values for different purposes.
        /// </summary>
        /// <returns>IPixels</returns>
        public Interfaces.IPixels GetPixels()
        {
            try
            {
                IFrame frame = _irsdk.Frame;

                var pipeline = _irImage.Pipeline;
                // A fused image in ThermalOnly mode is rendered through the fusion pipeline
                // instead of the image's own pipeline.
                if (_irImage.Fusion != null &&                          // If image is fused
                    _irImage.Fusion.Mode is Valvobex.Atlas.Image.Fusion.ThermalOnly)
                {
                    pipeline = _irImage.Fusion.Pipeline;
                }
                var result = pipeline.Run(ref frame, true);

                return new PixelAdapter2(result);

            }
            catch (Exception e)
            {
                // Any exception from reading the frame or running the pipeline surfaces as
                // InvalidOperationException.
                throw new InvalidOperationException("Failed to create image");
            }
        }

        /// <summary>
        /// Replaces the signal values.
        /// </summary>
        /// <param name="values">The values.</param>
        public void ReplaceSignalValues(ushort[] values)
        {
            // Does nothing when the current frame does not implement IReplaceSignalValues.
            if (_irsdk.Frame is IReplaceSignalValues signalValues)
            {
                signalValues.ReplaceValues(values);
            }
        }

        /// <summary>
        /// Replaces the signal values.
        /// </summary>
        /// <param name="values">The values.</param>
        public void ReplaceSignalValues(ushort[] values, int width, int height)
        {
            if (_irsdk.Frame is IReplaceSignalValues signalValues)
            {
                signalValues.ReplaceValues(values, width, height);
            }
        }

        /// <summary>
        /// Replaces the fusion image.
        /// </summary>
        /// <param name="jpg"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void ReplaceFusionImage(byte[] jpg, int width, int height, float zoomFactor, int xpanVal, int ypanVal, float rotateDeg, int firstFusionX, int lastFusionX, int firstFusionY, int lastFusionY)
        {
            // The byte count passed on is the full length of jpg, so the whole array must be the
            // image.
            if (_irsdk.Frame is IReplaceSignalValues signalValues)
            {
                signalValues.ReplaceFusionImage(jpg, jpg.Length, width, height, zoomFactor, xpanVal, ypanVal, rotateDeg, firstFusionX, lastFusionX, firstFusionY, lastFusionY);
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when there is no frame or the processed image is not in
        /// Celsius. The tracker is created on first use and is shared with LocateFaces.
        /// </summary>
        internal List<Rectangle> LocateBodies(
            Rectangle roi,
            Size minSize,
            Size maxSize
            )
        {
            List<Rectangle> bodies = null;
            if (_faceTracker == null)
            {
                _faceTracker = new FaceTracker();
            }
                        
            IFrame frame = _irsdk.Frame;

            Cronos.IR.Formats.IPixels image = _irsdk.Frame;
            if (image != null)
            {
                // Uses the thermal image's pipeline when this instance wraps a thermal image, and
                // otherwise the visual image's pipeline.
                var processedImage = (_irImage != null) ? _irImage.Pipeline.Run(ref frame) : _videoFrame.Pipeline.Run(ref frame, image);
                // Lock and unlock bracket the tracking call. The pixel format check runs while the
                // data is locked.
                processedImage.LockPixelData();               
                if (processedImage.PixelFormat == PixelFormat.Format32f)
                {
                    bodies = _faceTracker.TrackBodies(
                        processedImage,
                        roi,
                        minSize,
                        maxSize
                        );
                }
                processedImage.UnlockPixelData();
            }
            return bodies;
        }

        /// <summary>
        /// Same flow as LocateBodies, using face tracking. It returns null when there is no frame
        /// or no Celsius output.
        /// </summary>
        internal List<Rectangle> LocateFaces(
            Rectangle roi,
            Size minSize,
            Size maxSize
            )
        {
            List<Rectangle> faces = null;
            if (_faceTracker == null)
            {
                _faceTracker = new FaceTracker();
            }

            IFrame frame = _irsdk.Frame;

            Cronos.IR.Formats.IPixels image = _irsdk.Frame;
            if (image != null)
            {
                var processedImage = (_irImage != null) ? _irImage.Pipeline.Run(ref frame) : _videoFrame.Pipeline.Run(ref frame, image);
                processedImage.LockPixelData();
                if (processedImage.PixelFormat == PixelFormat.Format32f)
                {
                    faces = _faceTracker.Track(
                        processedImage,
                        roi,
                        minSize,
                        maxSize
                        );
                }
                processedImage.UnlockPixelData();
            }
            return faces;
        }

        /// <summary>
        /// Static: it uses only its arguments. Width and Height of the returned data stay at zero.
        /// </summary>
        internal static AlignmentData AlignImages(
            List<Point> coordinatesIr,
            List<Point> coordinatesDc,
            int width,
            int height,
            int widthDc,
            int heightDc
            )
        {
            AlignmentParams param = new DcAlignment().CreateAlignment(
                coordinatesIr,
                coordinatesDc,
                width,
                height,
                widthDc,
                heightDc
                );

            return new AlignmentData
            {
                PanX = param.panX,
                PanY = param.panY,
                Rotation = param.rotation,
                Zoom = param.zoom
            };
        }

        /// <summary>
        /// Copies the current pixel data to the destination image.
        /// </summary>
        /// <param name="imageDst">The destination image.</param>
        /// <returns>True if supported and successfull.</returns>
        internal bool CopyTo(ImageBase imageDst)
        {
            // Returns false without touching imageDst when the current frame does not implement
            // IPixels2.
            IPixels2 pixels = _irsdk.Frame as IPixels2;
            if (pixels == null)
            {
                return false;
            }

            Cronos.IR.Formats.IPixels dst = imageDst.IrsdkWrapper.Frame;
            pixels.CopyTo(dst);
            
            return true;
        }
    }
}
