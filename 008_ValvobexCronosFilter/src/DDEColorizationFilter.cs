using System;
using System.Collections.Generic;
using System.Drawing;
using Valvobex.Cronos.Filter.Adapter;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using PixelFormat = Valvobex.Cronos.IR.Formats.PixelFormat;

namespace Valvobex.Cronos.Filter
{
    /// <summary>
    /// Digital detail enhancement: the histogram-equalized palette, mixed with LinearPercentage
    /// percent of the signal-linear palette, applied to the signal with its local detail (signal
    /// minus the 3 x 3 mean) amplified by Level percent.
    /// </summary>
    public class DDEColorizationFilter : HistogramEqualizationColorizationFilter
    {
        private SignalLinear _signalLinear = new SignalLinear();
        private PaletteLUT _linearLUT = new PaletteLUT();

        public DDEColorizationFilter()
            : base("DDE", new Guid("{8F3B6D29-1C7E-4A54-9D2B-5E0F8A3C7D16}"))
        {
        }

        protected override ColorDistribution Distribution
        {
            get { return ColorDistribution.DDE; }
        }

        /// <summary>Detail gain in percent, -100 to 100.</summary>
        public int Level { get; set; }

        /// <summary>Share of the signal-linear palette in percent, 0 to 100.</summary>
        public float LinearPercentage { get; set; }

        /// <summary>
        /// When set, the local mean only takes neighbours close to the pixel (within 1/16 of the
        /// scale span), so edges are not taken as detail.
        /// </summary>
        public bool UseBilateralFiltering { get; set; }

        protected override unsafe void FillPaletteLUT(IRadiometric radiometric, IPixels inputImage, List<Color> colors, uint scaleMin, uint scaleMax, PaletteLUT lut)
        {
            base.FillPaletteLUT(radiometric, inputImage, colors, scaleMin, scaleMax, lut);
            // LinearPercentage is clamped to 0..100 and turned into a 0..1 share. At 0 or below,
            // the equalized palette from the base stays unchanged.
            float share = Math.Min(Math.Max(LinearPercentage, 0), 100) / 100f;
            if (share <= 0)
                return;

            var rgbPalette = ToSignal(colors);
            try
            {
                // rgbPalette is freed in the finally block even when the fill throws.
                _signalLinear.FillPaletteLUT(radiometric, rgbPalette.Data, rgbPalette.Length, scaleMin, scaleMax, _linearLUT);
            }
            finally
            {
                FreeSignal(rgbPalette);
            }
            // The two LUTs are mixed byte by byte over the shorter table, four bytes per entry.
            // For example a=100, b=200 and share 0.25 give 100 + 25 + 0.5, stored as 125.
            byte* a = (byte*)lut.GetColorLUT();
            byte* b = (byte*)_linearLUT.GetColorLUT();
            int bytes = Math.Min(lut.GetRBFSize(), _linearLUT.GetRBFSize()) * 4;
            for (int i = 0; i < bytes; i++)
                a[i] = (byte)(a[i] + (b[i] - a[i]) * share + 0.5f);
        }

        protected override unsafe void Colorize(IFrame frame, IPixels inputImage, IPixels outputImage, uint scaleMin, uint scaleMax)
        {
            using (var enhanced = new Image(new Size(inputImage.Width, inputImage.Height), PixelFormat.Format16u))
            {
                int w = inputImage.Width, h = inputImage.Height;
                // The bilateral threshold is 1/16 of the scale span and at least 1; a span of 4096
                // gives 256.
                int near = Math.Max(1, (int)(scaleMax - scaleMin) / 16);
                for (int y = 0; y < h; y++)
                {
                    ushort* dst = (ushort*)((byte*)enhanced.PixelData + y * enhanced.Stride);
                    for (int x = 0; x < w; x++)
                    {
                        int s = Read(inputImage, x, y);
                        // count never ends at zero, because the centre pixel is always in the
                        // window and differs from itself by 0. The division below therefore never
                        // divides by zero.
                        int sum = 0, count = 0;
                        for (int j = Math.Max(0, y - 1); j <= Math.Min(h - 1, y + 1); j++)
                            for (int i = Math.Max(0, x - 1); i <= Math.Min(w - 1, x + 1); i++)
                            {
                                int n = Read(inputImage, i, j);
                                if (UseBilateralFiltering && Math.Abs(n - s) > near)
                                    continue;
                                sum += n;
                                count++;
                            }
                        // Example: s=1000, a mean of 900 and Level 50 give 1000 + 100 * 50 / 100 =
                        // 1050. A negative Level pulls the pixel toward the mean, and integer
                        // division truncates toward zero.
                        int value = s + (s - sum / count) * Level / 100;
                        dst[x] = (ushort)Math.Min(Math.Max(value, 0), 65535);
                    }
                }
                // The palette is applied to the enhanced signal, not to the input.
                ApplyLUT(enhanced, outputImage, PaletteLUT);
            }
        }

        /// <summary>
        /// Reads the pixel as 16-bit, whatever the image's format.
        /// </summary>
        private static unsafe int Read(IPixels image, int x, int y)
        {
            return ((ushort*)((byte*)image.PixelData + y * image.Stride))[x];
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_signalLinear != null)
                {
                    _signalLinear.Dispose();
                    _signalLinear = null;
                }
                if (_linearLUT != null)
                {
                    _linearLUT.Dispose();
                    _linearLUT = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
