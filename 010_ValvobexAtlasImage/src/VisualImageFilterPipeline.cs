/*
 * Runs a visual image through a fixed chain of zoom, image-overlay and resize filters. An optional
 * rotation filter goes in front of the chain and lasts for one Run only. Setting RotateFlip or
 * Flip creates that rotation filter. Run updates it first, may copy pan offsets from the frame's
 * metadata into the zoom filter, passes the pixels through each fixed filter in turn, and then
 * disposes the rotation filter. The property wrappers, AttachOutputImage and SetDirty pass
 * settings on to the filters, and ConvertBitmapToPixels copies bitmap rows into a pixel buffer.
 */
using System;
using System.Linq;
using Valvobex.Cronos.Filter;
using Valvobex.Cronos.IR.Formats;
using Point = System.Drawing.Point;

namespace Valvobex.Atlas.Image
{
    internal class VisualImageFilterPipeline : IDisposable
    {
        private bool _isDisposed;
        private ZoomColorizationFilter _zoomFilter;
        private ImageOverlayColorizationFilter _imageOverlayFilter;
        private ResizeFilter _resizeFilter;
        private RotationARGBFilter _rotationFilter;
        /// <summary>
        /// Holds the fixed filters in run order. The rotation filter is kept apart because it is
        /// created and dropped per Run.
        /// </summary>
        private System.Collections.Generic.List<IFilter> _filters;

        public VisualImageFilterPipeline()
        {
            // List order is execution order in Run: zoom, then overlay, then resize.
            _filters = new System.Collections.Generic.List<IFilter>();
            _zoomFilter = new ZoomColorizationFilter();
            _filters.Add(_zoomFilter);

            _imageOverlayFilter = new ImageOverlayColorizationFilter();
            _filters.Add(_imageOverlayFilter);

            _resizeFilter = new ResizeFilter();
            _filters.Add(_resizeFilter);
        }

        /// <summary>
        /// Dispose(false) touches no filters, so the finalizer only marks the instance disposed.
        /// </summary>
        ~VisualImageFilterPipeline()
        {
            Dispose(false);
        }

        /// <summary>
        /// Each wrapper returns a neutral default when its filter is null (zoom factor 1, rotation
        /// 0, pan 0), and each setter then does nothing.
        /// </summary>
        public float ZoomFactor { get { return _zoomFilter == null ? 1 : _zoomFilter.ZoomFactor; } set { if (_zoomFilter != null) _zoomFilter.ZoomFactor = value; } }
        public float ZoomRotate { get { return _zoomFilter == null ? 0 : _zoomFilter.ZoomRotate; } set { if (_zoomFilter != null) _zoomFilter.ZoomRotate = value; } }
        public int PanX { get { return _zoomFilter == null ? 0 : _zoomFilter.PanX; } set { if (_zoomFilter != null) _zoomFilter.PanX = value; } }
        public int PanY { get { return _zoomFilter == null ? 0 : _zoomFilter.PanY; } set { if (_zoomFilter != null) _zoomFilter.PanY = value; } }

        public int OutputWidth { get { return _resizeFilter == null ? 0 : _resizeFilter.Width; } set { if (_resizeFilter != null) _resizeFilter.Width = value; } }
        public int OutputHeight { get { return _resizeFilter == null ? 0 : _resizeFilter.Height; } set { if (_resizeFilter != null) _resizeFilter.Height = value; } }

        public Valvobex.Cronos.IR.RotateFlipType? RotateFlip
        {
            get { return _rotationFilter == null ? (Valvobex.Cronos.IR.RotateFlipType?)null : _rotationFilter.RotateFlip; }
            // Setting any value, null included, allocates the rotation filter, so the next Run
            // does a rotation pass and the metadata pan lookup.
            set
            {
                AllocateRotationFilter();
                _rotationFilter.RotateFlip = value;
            }
        }

        public Valvobex.Cronos.IR.MirrorMode Flip
        {
            // Without a rotation filter, this reads as MirrorMode value 0.
            get { return _rotationFilter == null ? 0 : _rotationFilter.Flip; }
            set
            {
                AllocateRotationFilter();
                _rotationFilter.Flip = value;
            }
        }

        /// <summary>
        /// Only the three fixed filters get the output image; the rotation filter is never
        /// attached.
        /// </summary>
        public void AttachOutputImage(IPixels outputImage)
        {
            if (_zoomFilter != null) _zoomFilter.AttachOutputImage(outputImage);
            if (_imageOverlayFilter != null) _imageOverlayFilter.AttachOutputImage(outputImage);
            if (_resizeFilter != null) _resizeFilter.AttachOutputImage(outputImage);
        }

        public void DetachOutputImage()
        {
            if (_resizeFilter != null) _resizeFilter.DetachOutputImage();
            if (_imageOverlayFilter != null) _imageOverlayFilter.DetachOutputImage();
            if (_zoomFilter != null) _zoomFilter.DetachOutputImage();
        }

        public void SetDirty(bool dirty)
        {
            // The rotation filter is included only while it exists, that is, between setting
            // RotateFlip or Flip and the end of the next Run.
            if (_rotationFilter != null) _rotationFilter.IsDirty = dirty;
            foreach (var filter in _filters)
            {
                filter.IsDirty = dirty;
            }
        }

        /// <summary>
        /// Run the visual image filter pipeline
        /// </summary>
        /// <param name="frame">The ThermalImage input frame</param>
        /// <param name="pixels">The input pixels</param>
        /// <returns>Returns final pixels in the visual image filter pipeline</returns>
        public IPixels Run(ref IFrame frame, IPixels pixels)
        {
            // The metadata pan lookup below happens only when a rotation filter is set up for this
            // run.
            if (_rotationFilter != null)
            {
                pixels = _rotationFilter.Update(ref frame, pixels); // update to find out configuration from meta data

                var meta = frame.MetaData();
                if (meta != null)
                {
                    // Parse errors are swallowed. A bad ZoomActive leaves both pans unchanged,
                    // while a bad PanY that follows a good PanX keeps the new PanX.
                    try
                    {
                        // Only the first SourceInfo element found anywhere in the metadata is
                        // used.
                        var sourceInfo = meta.Descendants(XNames.SourceInfoXName)
                            .FirstOrDefault(); // should be exactly 1

                        if (sourceInfo != null)
                        {
                            // if thermal image is zoomed
                            var xElementZoomActive = sourceInfo.Attribute(XNames.ZoomActiveAttributeXName);
                            // Example: ZoomActive="true", PanX="12", PanY="-4" sets PanX to 12 and
                            // PanY to -4 on the zoom filter, replacing any values set earlier
                            // through the properties.
                            if (xElementZoomActive != null && bool.Parse(xElementZoomActive.Value))
                            {
                                // update pan position
                                var xElementPanX = sourceInfo.Attribute(XNames.PanXAttributeXName);
                                if (xElementPanX != null)
                                {
                                    PanX = int.Parse(xElementPanX.Value);
                                }

                                var xElementPanY = sourceInfo.Attribute(XNames.PanYAttributeXName);
                                if (xElementPanY != null)
                                {
                                    PanY = int.Parse(xElementPanY.Value);
                                }
                            }
                        } 
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            }

            // Each filter's output becomes the next filter's input. The frame is passed by
            // reference, so a filter may replace it for the filters after it.
            foreach (var filter in _filters)
            {
                pixels = filter.Update(ref frame, pixels);
            }

            if (_rotationFilter != null)
            {
                // Dropping the filter here makes RotateFlip and Flip apply to one Run only.
                // Afterwards RotateFlip reads null until one of the two is set again.
                _rotationFilter.Dispose();
                _rotationFilter = null;
            }

            return pixels;
        }

        public void ResetZoom()
        {
            if (_zoomFilter != null) _zoomFilter.Reset();
        }

        private void AllocateRotationFilter()
        {
            if (_rotationFilter == null)
                _rotationFilter = new RotationARGBFilter(false);
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag is set in finally, so a second call, or one after a failed dispose, does
            // nothing.
            if (!_isDisposed)
            {
                try
                {
                    // Only an explicit Dispose releases the filters; the finalizer path skips
                    // them.
                    if (disposing)
                    {
                        if (_rotationFilter != null)
                        {
                            _rotationFilter.Dispose();
                            _rotationFilter = null;
                        }
                        foreach (var filter in _filters)
                        {
                            ((IDisposable)filter).Dispose();
                        }
                        _filters.Clear();
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
                finally
                {
                    _isDisposed = true;
                }
            }
        }

        #endregion

        /// <summary>
        /// Copies 32-bit ARGB rows from the source to the destination; each side has its own stride.
        /// </summary>
        internal unsafe void ConvertBitmapToPixels(IntPtr src, int srcStride, IntPtr dst, int dstStride, int width, int height)
        {
            for (int y = 0; y < height; y++)
            {
                // Copies width*4 bytes per row; for example, a width of 640 gives 2560 bytes, and
                // row 3 starts at 3*srcStride in the source and 3*dstStride in the destination.
                // The offsets are computed as long, so y*stride does not overflow int.
                // Buffer.MemoryCopy throws when width*4 exceeds dstStride.
                Buffer.MemoryCopy((byte*)src + (long)y * srcStride, (byte*)dst + (long)y * dstStride, dstStride, width * 4);
            }
        }
    }
}
