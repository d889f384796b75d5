using System;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.ImageProcessing
{
    /// <summary>
    /// The colour AGC behind Agc: maps the 16-bit signals between the AGC limits onto the palette
    /// by the colour distribution's transfer curve and writes BGRA pixels and a 224-row scale bar.
    /// Limits: the scale's when fixed, else the frame's lowest and highest signal after dropping
    /// OutlierPercent of the pixels at each end. Curves: Gamma (Ade) raises the linear ramp to
    /// Settings.Gamma; PiecewiseLinear (Entropy) equalizes the histogram; Speed
    /// (PlateauHistogramEq) equalizes a histogram whose bins are clipped at PercentPerBin of the
    /// pixels; Aurora (GuidedFilterDDE) does that on the 3x3 local mean and adds the local detail
    /// times DetailToBackground. The equalized curves are mixed with the linear ramp by
    /// LinearPercent. Settings left at 0 mean: gamma 1, no outliers, no plateau, detail gain 1.
    /// </summary>
    internal class ColorAgc
    {
        internal const int ScaleHeight = 224;

        public ColorDistribution ColorDistribution = ColorDistribution.Gamma;
        public ColorDistributionSettings Settings;
        public int[] Palette = new int[0];
        public bool FixedLimits;
        public int LimitMin;
        public int LimitMax;

        public unsafe void Create(ushort* src, int srcStride, byte* dst, int dstStride, byte* scale, int width, int height)
        {
            int count = width * height;
            int[] pal = Palette;
            if (count <= 0 || pal.Length == 0)
                return;

            int[] hist = new int[65536];
            for (int y = 0; y < height; y++)
            {
                ushort* s = (ushort*)((byte*)src + y * srcStride);
                for (int x = 0; x < width; x++)
                    hist[s[x]]++;
            }

            int low, high;
            if (FixedLimits)
            {
                low = LimitMin;
                high = LimitMax;
            }
            else
            {
                double outliers = Settings.OutlierPercent / 100.0 * count;
                low = 0;
                for (double c = hist[0]; c <= outliers && low < 65535; c += hist[++low]) { }
                high = 65535;
                for (double c = hist[65535]; c <= outliers && high > 0; c += hist[--high]) { }
            }
            if (high <= low)
                high = low + 1;

            double[] curve = Curve(hist, low, high, count);
            double range = high - low;
            double detailGain = Settings.DetailToBackground > 0 ? Settings.DetailToBackground : 1.0;
            bool aurora = ColorDistribution == ColorDistribution.Aurora;
            int last = pal.Length - 1;

            for (int y = 0; y < height; y++)
            {
                ushort* s = (ushort*)((byte*)src + y * srcStride);
                int* d = (int*)(dst + y * dstStride);
                for (int x = 0; x < width; x++)
                {
                    int sig = s[x];
                    double t;
                    if (aurora)
                    {
                        double mean = LocalMean(src, srcStride, width, height, x, y);
                        t = curve[Clip((int)(mean + 0.5), low, high) - low] + detailGain * (sig - mean) / range;
                    }
                    else
                    {
                        t = curve[Clip(sig, low, high) - low];
                    }
                    d[x] = pal[Clip((int)(t * last + 0.5), 0, last)];
                }
            }

            // Row 0 is the top of the bar and shows the last palette colour.
            if (scale != null)
            {
                int* bar = (int*)scale;
                for (int r = 0; r < ScaleHeight; r++)
                    bar[r] = pal[(int)((ScaleHeight - 1 - r) * (double)last / (ScaleHeight - 1) + 0.5)];
            }
        }

        private double[] Curve(int[] hist, int low, int high, int count)
        {
            int n = high - low + 1;
            double[] curve = new double[n];
            if (ColorDistribution == ColorDistribution.PiecewiseLinear ||
                ColorDistribution == ColorDistribution.Speed ||
                ColorDistribution == ColorDistribution.Aurora)
            {
                double plateau = (ColorDistribution != ColorDistribution.PiecewiseLinear && Settings.PercentPerBin > 0)
                    ? Settings.PercentPerBin / 100.0 * count : double.MaxValue;
                double mix = Settings.LinearPercent / 100.0;
                double sum = 0;
                for (int i = 0; i < n; i++)
                {
                    sum += Math.Min(hist[low + i], plateau);
                    curve[i] = sum;
                }
                double first = curve[0];
                double total = curve[n - 1] - first;
                for (int i = 0; i < n; i++)
                {
                    double linear = i / (double)(n - 1);
                    double equalized = total > 0 ? (curve[i] - first) / total : linear;
                    curve[i] = mix * linear + (1 - mix) * equalized;
                }
            }
            else
            {
                double gamma = Settings.Gamma > 0 ? Settings.Gamma : 1.0;
                for (int i = 0; i < n; i++)
                    curve[i] = Math.Pow(i / (double)(n - 1), gamma);
            }
            return curve;
        }

        private static unsafe double LocalMean(ushort* src, int srcStride, int width, int height, int x, int y)
        {
            double sum = 0;
            int num = 0;
            for (int yy = Math.Max(0, y - 1); yy <= Math.Min(height - 1, y + 1); yy++)
            {
                ushort* s = (ushort*)((byte*)src + yy * srcStride);
                for (int xx = Math.Max(0, x - 1); xx <= Math.Min(width - 1, x + 1); xx++)
                {
                    sum += s[xx];
                    num++;
                }
            }
            return sum / num;
        }

        private static int Clip(int v, int min, int max)
        {
            return v < min ? min : (v > max ? max : v);
        }
    }
}
