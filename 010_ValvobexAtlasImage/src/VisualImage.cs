/*
 * Wraps a visual frame held by IrsdkWrapper and turns it into output pixels through the filter
 * pipeline in Pipeline. CreateDecoder picks a decoder from a streaming format name. RenderTo
 * writes into a caller's pixel buffer, Image returns a Bitmap, and ImageArray returns a byte
 * array. All three read IrsdkWrapper.Frame and call Pipeline.Run. SetRotate stores an angle that
 * the Image getter applies to its bitmap after the pipeline has run. SetRotate and SetSketch mark
 * the pipeline dirty so it is reset at the next draw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Valvobex.Atlas.Image.ImageProcessing;
using Valvobex.Atlas.Image.Interfaces;
using Valvobex.Cronos.Filter;
using Valvobex.Cronos.Filter.Adapter;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using PixelFormat = Valvobex.Cronos.IR.Formats.PixelFormat;
using IPixels = Valvobex.Cronos.IR.Formats.IPixels;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// The object that represents a visual image, which can be a <see cref="Valvobex.Cronos.IR.Formats.IRFrame">IRFrame</see> or a <see cref="Valvobex.Cronos.IR.Ptw.PTW1">PTW1</see>.
    /// For a proper Valvobex thermal image format, use <see cref="ThermalImage"></see>.
    /// </summary>
    /// <seealso cref="ThermalImage">Thermalmage</seealso>
    public class VisualImage : ImageBase, IDisposable
    {
        private RotationARGBFilter _rotationFilter;
        private readonly ImageOverlayColorizationFilter _imageOverlayFilter;
        /// <summary>
        /// Holds the overlay filter and then the resize filter. Run applies them in list order, and
        /// each filter's output becomes the next filter's input.
        /// </summary>
        internal readonly List<Valvobex.Cronos.Filter.IFilter> _filters;

        private readonly ResizeFilter _resizeFilter;

        /// <summary>
        /// RenderTo, Image and ImageArray all run the frame through this pipeline, while SetRotate
        /// and SetSketch mark it dirty.
        /// </summary>
        internal VisualImageFilterPipeline Pipeline;

        #region private members

        /// <summary>
        /// Stays null when the parameterless constructor is used, because only the string
        /// constructor assigns it.
        /// </summary>
        private readonly String FormatId;

        #endregion private memebers

        private AlignmentData _alignmentData;

        /// <summary>
        /// Null means no rotation. SetRotate only ever sets Rotate90, Rotate270 or null.
        /// </summary>
        protected RotateFlipType? m_RotationAngle; // The angle to rotate the image, in degrees 0, 90, 180, or 270.

        public VisualImage()
        {
            Pipeline = new VisualImageFilterPipeline();

            _filters = new List<Valvobex.Cronos.Filter.IFilter>();

            // Configure ImageOverlayColorizationFilter - only used for Diff. Images
            _imageOverlayFilter = new ImageOverlayColorizationFilter();

            _resizeFilter = new ResizeFilter();

            IrsdkWrapper = new IrsdkWrapper();

            // IrsdkWrapper must already be assigned at this point, since it is passed to the image
            // processing object here.
            _imageProcessing = new ImageProcessing.ImageProcessing(IrsdkWrapper, this);

            // The order of these two Add calls is the order in which Run applies the filters.
            _filters.Add(_imageOverlayFilter);
            _filters.Add(_resizeFilter);
        }
        
        /// <summary>
        /// Initializes a new object to access a visual image with the <paramref name="formatId"/> sent in.
        /// </summary>
        /// <param name="formatId">The string format option for the image.</param>
        public VisualImage(String formatId) : this()
        {
            // Chains to this(), so the pipeline, filters and wrapper exist before the format id is
            // stored.
            FormatId = formatId;
        }

        public void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Matches the name exactly, including case, and calls Create with a decoder description.
        /// It returns the format the decoded frames will have. A null or unrecognised name reaches
        /// the default case and throws.
        /// </summary>
        public VisualImageFormat CreateDecoder(String format)
        {
            switch (format)
            {
                case "MJPG":
                    // JPEG_PLAIN below creates the same JPEG decoder and also reports Jpg.
                    Create("628CCF1E-9C46-44e8-8ED1-10AA1ABB5A44;Visual;JPEG_PLAIN", true);
                    return VisualImageFormat.Jpg;
                case "YUY2":
                    Create("42295130-86FB-4960-8B76-CD6952B2420F;Visual;YUY2", true);
                    return VisualImageFormat.Yuy2;
                case "JPEG_PLAIN":
                    Create("628CCF1E-9C46-44e8-8ED1-10AA1ABB5A44;Visual;JPEG_PLAIN", true);
                    return VisualImageFormat.Jpg;
                case "PPM_ARGB32":
                    Create("C82BADA1-ADDC-45bf-951E-EA5FE64FB294;Visual;PPM_ARGB32", true);
                    return VisualImageFormat.Argb32;
                default:
                    throw new InvalidOperationException("Unknown streaming format.");
            }
        }

        /// <summary>
        /// Reads 0 when there is no resize filter, and a set is then ignored. OutputHeight follows
        /// the same rule.
        /// </summary>
        internal Int32 OutputWidth
        {
            get
            {
                if (_resizeFilter == null)
                    return 0;
                return _resizeFilter.Width;
            }
            set
            {
                if (_resizeFilter != null)
                    _resizeFilter.Width = value;
            }
        }

        internal Int32 OutputHeight
        {
            get
            {
                if (_resizeFilter == null)
                    return 0;
                return _resizeFilter.Height;
            }
            set
            {
                if (_resizeFilter != null)
                    _resizeFilter.Height = value;
            }
        }

        
        /// <summary>
        /// Always stores the value. A non-null value is pushed to the format only when the format
        /// implements IFormat2, and alignment is then turned on. A null value turns alignment off
        /// on an IFormat2 format. A format that does not implement IFormat2 is left untouched
        /// either way.
        /// </summary>
        internal AlignmentData AlignmentData
        {
            get { return _alignmentData; }
            set
            {
                // Cast once so that both branches can use it. It is null when there is no format
                // or when the format does not implement IFormat2.
                var format = IrsdkWrapper.Format as IFormat2;

                _alignmentData = value;
                if (IrsdkWrapper.Format != null && _alignmentData != null)
                {
                    if (format != null)
                    {
                        format.SetAlignmentData(
                            _alignmentData.Width,
                            _alignmentData.Height,
                            _alignmentData.Rotation,
                            _alignmentData.Zoom,
                            _alignmentData.PanX,
                            _alignmentData.PanY);

                        format.IsAlignmentEnabled = true;
                    }
                }
                else if (format != null)
                {
                    format.IsAlignmentEnabled = false;
                }
            }
        }

        /// <summary>
        /// Wraps the caller's pixels in an adapter, attaches it as the pipeline output, runs the
        /// pipeline and detaches it in finally. The pipeline therefore never keeps the caller's
        /// buffer after returning. Any exception is replaced by an InvalidOperationException.
        /// </summary>
        public override void RenderTo(Interfaces.IPixels imagePixels)
        {
            var pixelAdapter = new PixelAdapter(imagePixels);

            try
            {
                var frame = IrsdkWrapper.Frame;
                // The finally block still runs on this return, so DetachOutputImage is called even
                // though nothing was attached.
                if (frame == null) return;

                Pipeline.AttachOutputImage(pixelAdapter);

                // Passed by ref, so the pipeline may replace input, while frame keeps the
                // reference read above.
                var input = IrsdkWrapper.Frame;

                Pipeline.Run(ref input, frame);
            }
            catch (Exception)
            {
                throw new InvalidOperationException("Failed to render to image.");
            }
            finally
            {
                Pipeline.DetachOutputImage();
            }
        }

        /// <summary>
        /// Returns null when there is no frame, when either side is 1 pixel or less, or when the
        /// pipeline yields nothing. It also returns null when any exception occurs, because
        /// exceptions are swallowed here.
        /// </summary>
        public override Bitmap Image
        {
            get
            {
                try
                {
                    var frame = IrsdkWrapper.Frame;

                    IPixels inPixels = frame;
                    // A 1×480 frame fails the width test and gives null, just like a missing
                    // frame.
                    if (inPixels != null && inPixels.Width > 1 && inPixels.Height > 1)
                    {
                        // Sizes the resize filter to the input, so a 640×480 frame comes out at
                        // 640×480.
                        OutputWidth = inPixels.Width;
                        OutputHeight = inPixels.Height;

						IPixels outPixels = null;
                        outPixels = Pipeline.Run(ref frame, inPixels);
                        if (outPixels != null)
                        {
                            // Locked so that PixelData stays valid while it is wrapped below. Any
                            // pixel format other than ARGB32 is read as 24-bit RGB.
                            outPixels.LockPixelData();

                            try
                            {
                                // The returned bitmap is a copy of the pipeline's pixel memory,
                                // which is unlocked in finally before the caller uses the bitmap.
                                Bitmap view = new Bitmap(outPixels.Width, outPixels.Height, outPixels.Stride,
									(outPixels.PixelFormat == PixelFormat.ARGB32) ? System.Drawing.Imaging.PixelFormat.Format32bppArgb : System.Drawing.Imaging.PixelFormat.Format24bppRgb, 
									outPixels.PixelData);
                                Bitmap bmp = new Bitmap(view);
                                // The view never owned the pixel memory, so disposing it releases
                                // only the GDI+ wrapper.
                                view.Dispose();

                                // Rotation happens on the copy after the pipeline, so Rotate90
                                // turns a 640×480 result into 480×640. Values without a case leave
                                // the bitmap as it is.
                                if (m_RotationAngle != null)
                                {
                                    switch (m_RotationAngle.Value)
                                    {
                                        case RotateFlipType.Rotate90:
                                            bmp.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                                            break;
                                        case RotateFlipType.Rotate180:
                                            bmp.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                                            break;
                                        case RotateFlipType.Rotate270:
                                            bmp.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
                                            break;
                                        case RotateFlipType.Rotate0FlipHorizontal:
                                            bmp.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
                                            break;
                                        case RotateFlipType.Rotate180FlipHorizontal:
                                            bmp.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
                                            break;
                                    }
                                }
                                    
                                // Returning here still runs the finally block, so the pixels are
                                // unlocked before the caller receives the bitmap.
                                return bmp; 
                            }

                            finally
                            {
                                outPixels.UnlockPixelData();
                            }
                        }
					}
                }
                catch (Exception)
                {
                }

                return null;
            }
        }

        /// <summary>
        /// Fills the array as [row, column, channel] with channels in R, G, B order. It returns
        /// null when there is no frame and wraps any failure in an InvalidOperationException.
        /// </summary>
        public Byte[,,] ImageArray()
        {
            try
            {
                var frame = IrsdkWrapper.Frame;
                IPixels inPixels = frame;
                if (inPixels != null)
                {
                    Byte[,,] imageArray = new Byte[inPixels.Height, inPixels.Width, 3];

                    var outPixels = Pipeline.Run(ref frame, inPixels);
                    outPixels.LockPixelData();
                    // ARGB32 output has 4 bytes per pixel, and every other format is treated as
                    // having 3.
                    var bytesPerPixel = (outPixels.PixelFormat == PixelFormat.ARGB32) ? 4 : 3;

                    var idxOrig = 0;
                    // Row i starts at byte Stride*i. With width 3, 3 bytes per pixel and stride
                    // 12, row 1 starts at byte 12, not 9.
                    for (var i = 0; i < outPixels.Height; i++)
                    {
                        var jp = 0;
                        for (var j = 0; j < outPixels.Width; j++)
                        {
                            // Reads 4 bytes per pixel in B, G, R, A order for 32-bit output, or 3
                            // bytes in B, G, R order for 24-bit output. The alpha byte is not used.
                            var outB = Marshal.ReadByte(outPixels.PixelData + idxOrig + jp);
                            var outG = Marshal.ReadByte(outPixels.PixelData + idxOrig + jp + 1);
                            var outR = Marshal.ReadByte(outPixels.PixelData + idxOrig + jp + 2);
                            if (bytesPerPixel == 4)
                                Marshal.ReadByte(outPixels.PixelData + idxOrig + jp + 3);

                            // Swaps the B, G, R order in memory into R, G, B order in the array.
                            imageArray[i, j, 0] = outR;
                            imageArray[i, j, 1] = outG;
                            imageArray[i, j, 2] = outB;

                            // With 4 bytes per pixel, pixel j starts at byte 4*j of its row, so
                            // the third pixel starts at byte 8.
                            jp = jp + bytesPerPixel;
                        }
                        // Rows advance by stride, which can be larger than width × bytes per pixel because of
                        // padding.
                        idxOrig = outPixels.Stride*(i + 1);
                    }

                    outPixels.UnlockPixelData();
                    return imageArray;
                }
                return null;
            }
            catch (Exception)
            {
                throw new InvalidOperationException("Failed to create bitmap image");
            }
        }
        
        #region internal functions

        /// <summary>
        /// Hands the same output buffer to both filters. DetachOutputImage releases them in reverse
        /// order, the resize filter first.
        /// </summary>
        internal void AttachOutputImage(IPixels outputImage)
        {
            if(_imageOverlayFilter != null)
            {
                _imageOverlayFilter.AttachOutputImage(outputImage);
            }
            if(_resizeFilter != null)
            {
                _resizeFilter.AttachOutputImage(outputImage);
            }
        }

        internal void DetachOutputImage()
        {
            if (_resizeFilter != null)
            {
                _resizeFilter.DetachOutputImage();
            }

            if(_imageOverlayFilter != null)
            {
                _imageOverlayFilter.DetachOutputImage();
            }
        }

        /// <summary>
        /// Threads the pixels through each filter in turn. Because frame is passed by ref, a filter
        /// may replace it for the filters that follow.
        /// </summary>
        internal void Run(IFrame frame, IPixels pixels)
        {
            foreach(var filter in _filters)
            {
                pixels = filter.Update(ref frame, pixels);
            }
        }
        #endregion internal functions

        #region private methods

        /// <summary>
        /// Holds the frame's write lock while it detaches the pixels and, for an ISketch frame that
        /// has a sketch, the sketch too. The finally block releases the lock even if Detach throws.
        /// </summary>
        private void DetachFrame()
        {
            IrsdkWrapper.Frame.LockWrite();
            try
            {
                if (IrsdkWrapper.Frame == null) return;
                ((IPixels)IrsdkWrapper.Frame).Detach();
                var sketchFrame = IrsdkWrapper.Frame as ISketch;
                if (sketchFrame != null)
                {
                    if (sketchFrame.Sketch != null)
                        sketchFrame.Sketch.Detach();
                }
            }
            finally
            {
                IrsdkWrapper.Frame.UnlockWrite();
            }
        }

        #endregion private methods

        /// <summary>
        /// Runs under the frame's write lock. Because only the sign of the angle counts,
        /// SetRotate(180) stores Rotate90, exactly as SetRotate(1) does.
        /// </summary>
        public virtual void SetRotate(Int32 rotAngle)
        {
            IrsdkWrapper.Frame.LockWrite();
            try
            {
                // Only the sign counts: positive means 90 degrees and negative means 270. Zero
                // clears the rotation.
                if (rotAngle > 0)
                    m_RotationAngle = RotateFlipType.Rotate90;
                else if (rotAngle < 0)
                    m_RotationAngle = RotateFlipType.Rotate270;
                else
                    m_RotationAngle = null; // no rotation

                // Making sure reset of pipeline is done at next draw
                Pipeline.SetDirty(true);
                // The write lock is still held here, so Changed handlers run while the frame is
                // locked.
                RaiseChangedEvent();
            }
            finally
            {
                IrsdkWrapper.Frame.UnlockWrite();
            }
        }

        /// <summary>
        /// Acts only when the frame implements ISketch and has a sketch. In every other case
        /// nothing changes, the pipeline is not marked dirty and no event is raised. Exceptions are
        /// swallowed, so a failure goes unseen by the caller.
        /// </summary>
        public void SetSketch(Boolean value)
        {
            try
            {
                // Switch __ONLY__ for IRFrames, don't do this for all frame types.
                var sketchFrame = IrsdkWrapper.Frame as ISketch;
                if (sketchFrame != null)
                {
                    if (sketchFrame.Sketch != null)
                    {
                        var enabled = value;

                        sketchFrame.Enabled = enabled;

                        // Making sure reset of pipeline is done at next draw
                        Pipeline.SetDirty(true);
                        RaiseChangedEvent();
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
