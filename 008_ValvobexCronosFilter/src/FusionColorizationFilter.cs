using System;
using System.Collections.Generic;
using System.Drawing;
using Valvobex.Cronos.Filter.Adapter;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.Filter
{
    /// <summary>
    /// Colours the frame with the colour distribution its scale names (through ColorizationHelper)
    /// and fuses the frame's visual image in: pixels whose signal lies between the fusion
    /// thresholds show the thermal colour (mixed with the visual one by Blending when UseBlending
    /// is set), the others show the visual image. Equal thresholds select every pixel.
    /// </summary>
    public class FusionColorizationFilter : ColorizationFilter
    {
        private ColorizationHelper _helper = new ColorizationHelper();

        public FusionColorizationFilter()
            : this("Fusion", new Guid("{3C7A1E58-6F2D-4B91-A4E3-8D5B0F7C2A69}"))
        {
        }

        protected FusionColorizationFilter(string friendlyName, Guid identifier)
            : base(friendlyName, identifier)
        {
        }

        protected override ColorDistribution Distribution
        {
            get { return ColorDistribution.TemperatureLinear; }
        }

        /// <summary>
        /// Left empty on purpose: CreateLUT fills PaletteLUT through the helper instead.
        /// </summary>
        protected override void FillPaletteLUT(IRadiometric radiometric, IPixels inputImage, List<Color> colors, uint scaleMin, uint scaleMax, PaletteLUT lut)
        {
        }

        protected override void CreateLUT(IFrame frame, IRadiometric radiometric, IPixels inputImage, uint scaleMin, uint scaleMax)
        {
            // rgbPalette is freed in the finally block even if the helper throws.
            var rgbPalette = ToSignal(PaletteHandler.GetPaletteColors(CurrentPalette, UseUnderflowAndOverflowColors, UseBelowAndAboveSpanColors));
            try
            {
                var scaleBitmap = ScaleBitmap;
                _helper.Update(frame, CurrentPalette, frame as IIsotherms, rgbPalette, PaletteLUT, scaleMin, scaleMax,
                    UseUnderflowAndOverflowColors, UseBelowAndAboveSpanColors, ref scaleBitmap);
                // The helper may replace the bitmap passed by ref, so the result is written back.
                ScaleBitmap = scaleBitmap;
            }
            finally
            {
                FreeSignal(rgbPalette);
            }
        }

        protected override void Colorize(IFrame frame, IPixels inputImage, IPixels outputImage, uint scaleMin, uint scaleMax)
        {
            var fusion = frame as IFusion;
            // visual is null when the frame is not an IFusion or the fusion is not valid. In that
            // case only the palette is applied.
            var visual = fusion != null && fusion.IsValid ? fusion.VisualImage : null;
            if (_helper.UseAgcFilter)
            {
                // The AGC filter fuses by itself and draws a 224-row scale.
                var scaleBitmap = ScaleBitmap.Height == 224 ? ScaleBitmap : new Bitmap(1, 224, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                // A new 1 x 224 bitmap replaces the scale when it has another height.
                var output = outputImage;
                _helper.Update(frame, inputImage, visual, CurrentPalette, frame as IIsotherms, fusion, scaleMin, scaleMax, ref output, ref scaleBitmap);
                ScaleBitmap = scaleBitmap;
                return;
            }

            // The palette is applied first, and Fuse then mixes the visual image into the already
            // coloured output.
            ApplyLUT(inputImage, outputImage, PaletteLUT);
            if (visual == null)
                return;

            visual.LockPixelData();
            try
            {
                Fuse(fusion, (IRadiometric)frame, inputImage, visual, outputImage);
            }
            finally
            {
                visual.UnlockPixelData();
            }
        }

        /// <summary>
        /// The visual pixel under an IR pixel: the fusion's region of interest (or the whole
        /// visual image) stretched over the IR image.
        /// </summary>
        protected static unsafe byte* VisualPixel(IFusion fusion, IPixels visual, IPixels ir, int x, int y)
        {
            var roi = fusion.RegionOfInterest;
            // An empty region of interest falls back to the whole visual image.
            if (roi.Width <= 0 || roi.Height <= 0)
                roi = new Rectangle(0, 0, visual.Width, visual.Height);
            // Example: roi.X=10 and roi.Width=320 over an IR width of 160 map x=80 to 10 + 160 =
            // 170. Results are clamped into the visual image.
            int vx = Math.Min(Math.Max(roi.X + x * roi.Width / ir.Width, 0), visual.Width - 1);
            int vy = Math.Min(Math.Max(roi.Y + y * roi.Height / ir.Height, 0), visual.Height - 1);
            return (byte*)visual.PixelData + vy * visual.Stride + vx * Filter.Image.BytesPerPixel(visual.PixelFormat);
        }

        protected virtual unsafe void Fuse(IFusion fusion, IRadiometric radiometric, IPixels inputImage, IPixels visual, IPixels outputImage)
        {
            int low = ToSignal(radiometric, fusion.ThresholdMin);
            int high = ToSignal(radiometric, fusion.ThresholdMax);
            // Equal or crossed thresholds select every pixel.
            bool all = low >= high;
            // Blending is the weight of the IR colour, as in 004's AgcFilter.Create.
            double visualShare = fusion.UseBlending ? 1 - Math.Min(Math.Max(fusion.Blending, 0), 1) : 0;
            int outBpp = Filter.Image.BytesPerPixel(outputImage.PixelFormat);
            for (int y = 0; y < inputImage.Height; y++)
            {
                ushort* src = (ushort*)((byte*)inputImage.PixelData + y * inputImage.Stride);
                byte* dst = (byte*)outputImage.PixelData + y * outputImage.Stride;
                for (int x = 0; x < inputImage.Width; x++, dst += outBpp)
                {
                    byte* v = VisualPixel(fusion, visual, inputImage, x, y);
                    // Pixels outside the thresholds get share 1, so the visual pixel replaces the
                    // colour.
                    double share = all || (src[x] >= low && src[x] <= high) ? visualShare : 1;
                    for (int c = 0; c < 3; c++)
                        dst[c] = (byte)(dst[c] + (v[c] - dst[c]) * share + 0.5);
                }
            }
        }

        private static int ToSignal(IRadiometric radiometric, double value)
        {
            // Values already in signal units are only truncated; other units are converted by the
            // radiometric.
            return radiometric.OutputUnit == OutputUnit.Signal ? (int)value : radiometric.ExtrapSignalFromOutput(value);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _helper != null)
            {
                _helper.Dispose();
                _helper = null;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// High-contrast fusion: the thermal colours with the visual image's edges (its luminance
    /// minus the 3 x 3 mean) added, scaled by Blending when UseBlending is set.
    /// </summary>
    public class HighContrastFusionColorizationFilter : FusionColorizationFilter
    {
        public HighContrastFusionColorizationFilter()
            : base("HighContrastFusion", new Guid("{6A9E2C14-3B8D-4F07-B5A1-0C7E9D4F3B82}"))
        {
        }

        protected override unsafe void Fuse(IFusion fusion, IRadiometric radiometric, IPixels inputImage, IPixels visual, IPixels outputImage)
        {
            // Blending is not clamped here. Without UseBlending the full edge is added.
            double gain = fusion.UseBlending ? fusion.Blending : 1;
            int w = inputImage.Width, h = inputImage.Height;
            // Luminance is computed for the whole image first, because the 3 x 3 mean needs
            // neighbouring values.
            var luminance = new int[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    byte* v = VisualPixel(fusion, visual, inputImage, x, y);
                    // The weights sum to 1000, so the result stays within 0..255; byte 0 gets 114
                    // and byte 2 gets 299. A grey of (100,100,100) gives 100.
                    luminance[y * w + x] = (v[0] * 114 + v[1] * 587 + v[2] * 299) / 1000;
                }
            int outBpp = Filter.Image.BytesPerPixel(outputImage.PixelFormat);
            for (int y = 0; y < h; y++)
            {
                byte* dst = (byte*)outputImage.PixelData + y * outputImage.Stride;
                for (int x = 0; x < w; x++, dst += outBpp)
                {
                    int sum = 0, count = 0;
                    for (int j = Math.Max(0, y - 1); j <= Math.Min(h - 1, y + 1); j++)
                        for (int i = Math.Max(0, x - 1); i <= Math.Min(w - 1, x + 1); i++, count++)
                            sum += luminance[j * w + i];
                    // The edge is truncated toward zero after scaling, then added equally to the
                    // three colour bytes.
                    int edge = (int)((luminance[y * w + x] - sum / count) * gain);
                    for (int c = 0; c < 3; c++)
                        dst[c] = (byte)Math.Min(Math.Max(dst[c] + edge, 0), 255);
                }
            }
        }
    }
}
