/*
 * Groups overlapping images and composes each group into one panorama frame. RegisterImages checks
 * image sizes and then builds the groups. EstimateTransformation refines a coarse shift at full
 * resolution and writes the resulting offset into a Transformation. CalculatePanoramaSize turns
 * the transformations into Roi rectangles with positive coordinates. ComposeImages, ComposeFusion
 * and ComposeSketch then blend one layer kind through ComposeLayer, which reads Roi by image
 * index, so CalculatePanoramaSize must run first on the same list. Crop is a separate helper that
 * trims a frame in place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.ImageProcessing
{
    /// <summary>
    /// Blending of overlapping images; its value is handed to the engine's blend.
    /// </summary>
    public enum Blending
    {
    }

    /// <summary>
    /// CameraTag makes EstimateTransformation use the FineTuneCamTagged parameters; any other value
    /// uses FineTune.
    /// </summary>
    public enum RegistrationMethod
    {
        Normal,
        CameraTag
    }

    public partial class Panorama
    {
        /// <summary>
        /// A new panorama has no groups and an empty Roi; ReleaseResources disposes the
        /// MultiResolution helper created here.
        /// </summary>
        public Panorama()
        {
            this.groups = new Dictionary<int, Group>();
            this.roi = new List<Rectangle>();
            this.multiResolution = new MultiResolution(this);
        }

        /// <summary>
        /// FitSpotSize sets this value, and EstimateTransformation uses it as the least overlap a
        /// match must have.
        /// </summary>
        internal Size SpotSize
        {
            get { return this.spotSize; }
        }

        /// <summary>
        /// Registers the images pairwise and groups the ones that overlap; each group is one panorama.
        /// </summary>
        /// <param name="imageDatas"> Source images. </param>
        public void RegisterImages(List<ImageData> imageDatas)
        {
            // Image sizes are checked only when there are images, but grouping runs even for an
            // empty list.
            if (imageDatas.Count > 0)
            {
                CheckImageSizes(imageDatas);
            }
            CalculateGroups(imageDatas);
        }

        /// <summary>
        /// Crops the current frame of the format to the rectangle.
        /// </summary>
        public static void Crop(IFormat format, Rectangle rectangle)
        {
            IFrame frame = format.Frame;
            // Bytes per pixel: 1 for 8u, 2 for 16u, 3 for 24bpp RGB, 12 for three floats, and 4
            // for any other format.
            int pixelSize = frame.PixelFormat == PixelFormat.Format8u ? 1 : frame.PixelFormat == PixelFormat.Format16u ? 2 : frame.PixelFormat == PixelFormat.Format24bppRgb ? 3 : frame.PixelFormat == PixelFormat.Format32f_C3 ? 12 : 4;
            // One packed row without stride padding; for example, 100 pixels of 16u take 200
            // bytes.
            int length = rectangle.Width * pixelSize;
            byte[] pixels = new byte[length * rectangle.Height];
            frame.LockPixelData();
            try
            {
                for (int y = 0; y < rectangle.Height; y++)
                {
                    // Reads row y from (Y + y) * Stride + X * pixelSize; the rectangle must lie
                    // inside the frame, because nothing checks its bounds.
                    Marshal.Copy(frame.PixelData + (rectangle.Y + y) * frame.Stride + rectangle.X * pixelSize, pixels, y * length, length);
                }
            }
            finally
            {
                frame.UnlockPixelData();
            }
            // The pixels are copied out first because after SetSize the frame has the new size and
            // stride.
            frame.SetSize(rectangle.Width, rectangle.Height);
            frame.LockPixelData();
            try
            {
                for (int y = 0; y < rectangle.Height; y++)
                {
                    // Rows are written back with the new stride, starting at the frame's origin.
                    Marshal.Copy(pixels, y * length, frame.PixelData + y * frame.Stride, length);
                }
            }
            finally
            {
                frame.UnlockPixelData();
            }
        }

        private void ReleaseResources()
        {
            // The null check and reset let ReleaseResources run more than once.
            if (this.multiResolution != null)
            {
                this.multiResolution.Dispose();
                this.multiResolution = null;
            }
        }

        /// <summary>
        /// Group keys become 0..Count-1 again, in the order of the old keys.
        /// </summary>
        private static void RenumberGroups(Dictionary<int, Group> groups)
        {
            // Sorting keeps the old order; for example, keys 2, 5 and 9 become 0, 1 and 2.
            List<int> keys = new List<int>(groups.Keys);
            keys.Sort();
            List<Group> ordered = keys.ConvertAll(key => groups[key]);
            // The dictionary is cleared first because the new keys can collide with old ones that
            // are still present.
            groups.Clear();
            for (int i = 0; i < ordered.Count; i++)
            {
                groups.Add(i, ordered[i]);
            }
        }

        /// <summary>
        /// The spot (least overlap of neighbours) falls back to a third of the height and is kept within the image.
        /// </summary>
        private void FitSpotSize(Point shift, Size spot, int width, int height)
        {
            // With an empty spot, a 320x240 image gives 80x80; a 50x30 spot gives side 30, which
            // is then clamped to the width and height.
            int side = spot.IsEmpty ? height / 3 : Math.Min(spot.Width, spot.Height);
            this.spotSize = new Size(Math.Min(side, width), Math.Min(side, height));
        }

        /// <summary>
        /// Refines the shift at full resolution within ScaleDownFactor pixels and accepts it by the fine-tune
        /// parameters. The transformation gets the second image's offset in the first and its size.
        /// </summary>
        private unsafe bool EstimateTransformation(ImageData imageData1, ImageData imageData2, Point shift, Transformation transformation)
        {
            Parameters parameters = this.registration == RegistrationMethod.CameraTag ? DefaultParameters.FineTuneCamTagged : DefaultParameters.FineTune;
            IPixels pixels = imageData1.Pixels;
            IPixels pixels2 = imageData2.Pixels;
            int range = parameters.ScaleDownFactor;
            // The search window is centred on the coarse shift; for example, range 4 and shift
            // (10, -3) cover x 6..14 and y -7..1, which is 81 candidates.
            Rectangle shifts = new Rectangle(shift.X - range, shift.Y - range, 2 * range + 1, 2 * range + 1);
            // Each side is at least 1, so a zero SpotSize still asks for some overlap.
            Size minimum = new Size(Math.Max(1, this.spotSize.Width), Math.Max(1, this.spotSize.Height));
            Point found;
            // Both images stay locked while raw pointers are used, and the finally block unlocks
            // them even when the match fails.
            pixels.LockPixelData();
            pixels2.LockPixelData();
            try
            {
                // Pixels are read as 16-bit values; on failure the transformation is left
                // unchanged.
                if (!MultiResolution.Match((ushort*)pixels.PixelData, pixels.Width, pixels.Height, pixels.Stride, (ushort*)pixels2.PixelData, pixels2.Width, pixels2.Height, pixels2.Stride, shifts, minimum, parameters, out found))
                {
                    return false;
                }
            }
            finally
            {
                pixels2.UnlockPixelData();
                pixels.UnlockPixelData();
            }
            transformation.Dx = found.X;
            transformation.Dy = found.Y;
            // Only a translation is found here, so the rotation is reset to zero.
            transformation.Rotation = 0f;
            transformation.ImageSize = new Size(pixels2.Width, pixels2.Height);
            return true;
        }

        /// <summary>
        /// Places each image by its transformation; Roi holds the places moved to positive coordinates.
        /// </summary>
        private Size CalculatePanoramaSize(List<ImageData> imageDatas)
        {
            // Roi[i] belongs to imageDatas[i], and ComposeLayer depends on that order.
            this.roi = imageDatas.ConvertAll(data => new Rectangle(data.Transformation.Dx, data.Transformation.Dy, data.Pixels.Width, data.Pixels.Height));
            ShiftToPositive(this.roi);
            // At least one image is needed, because an empty list fails on Roi[0].
            Rectangle bounds = this.roi[0];
            foreach (Rectangle rectangle in this.roi)
            {
                bounds = Rectangle.Union(bounds, rectangle);
            }
            // Right and Bottom give the size; for example, 320x240 images at (0,0) and (200,50)
            // give 520x290.
            return new Size(bounds.Right, bounds.Bottom);
        }

        private void ComposeImages(List<ImageData> imageDatas, IFormat format, Size size)
        {
            ComposeLayer(imageDatas, imageDatas.ConvertAll(data => data.Pixels), format.Frame, size);
        }

        private void ComposeFusion(List<ImageData> imageDatas, IFormat format, Size size)
        {
            // Frames must implement IFusion here, just as ComposeSketch needs ISketch; otherwise
            // the cast throws.
            ComposeLayer(imageDatas, imageDatas.ConvertAll(data => ((IFusion)data.Frame).VisualImage), ((IFusion)format.Frame).VisualImage, size);
        }

        private void ComposeSketch(List<ImageData> imageDatas, IFormat format, Size size)
        {
            ComposeLayer(imageDatas, imageDatas.ConvertAll(data => ((ISketch)data.Frame).Sketch), ((ISketch)format.Frame).Sketch, size);
        }

        private void CompleteFormat(IFormat format)
        {
            // Metadata is loaded from the composed frame once its layers are written.
            format.LoadMetaData(format.Frame);
        }

        /// <summary>
        /// Rotates and blends each source layer into the target at its Roi place.
        /// </summary>
        private unsafe void ComposeLayer(List<ImageData> imageDatas, List<IPixels> layers, IPixels target, Size size)
        {
            // The target is sized before it is locked, and it stays locked while every layer is
            // blended in.
            target.SetSize(size.Width, size.Height);
            target.LockPixelData();
            try
            {
                for (int i = 0; i < layers.Count; i++)
                {
                    IPixels source = layers[i];
                    // Each layer gets a scratch buffer of its own size for the rotation, disposed
                    // before the next layer.
                    using (ImageDummy buffer = new ImageDummy(source.Width, source.Height))
                    {
                        source.LockPixelData();
                        try
                        {
                            // Roi[i] gives the target offset; the layer index and the blending
                            // value are passed on to the native blend.
                            RotateAndBlend((byte*)source.PixelData, source.Stride, source.Width, source.Height, (byte*)target.PixelData, target.Stride, this.roi[i].X, this.roi[i].Y, (byte*)buffer.PixelData, buffer.Stride, imageDatas[i].Transformation.Rotation, (int)this.blending, i, 1f);
                        }
                        finally
                        {
                            source.UnlockPixelData();
                        }
                    }
                }
            }
            finally
            {
                target.UnlockPixelData();
            }
        }
    }
}
