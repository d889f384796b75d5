/*
 * Builds a palette lookup table by histogram equalization on the square roots of the frequency
 * table's counts. The constructor creates that table, and ColorHistogramEqualization turns its
 * counts into running sums of roots. It then passes FillColors a function that maps each signal to
 * a palette index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Valvobex.Cronos.Filter.Adapter
{
    public partial class HistogramEqualizationSqrt
    {
        public HistogramEqualizationSqrt()
        {
            m_freqTable = new FrequencyTable();
        }

        /// <summary>
        /// Histogram equalization on the square roots of the frequencies: within scaleMin..scaleMax
        /// a signal's palette position (firstIdx..lastIdx) is the share of the summed roots from
        /// scaleMin up to it.
        /// </summary>
        private unsafe bool ColorHistogramEqualization(int firstIdx, int lastIdx, uint scaleMin, uint scaleMax,
            uint underflow, uint overflow, PaletteLUT lut, List<Color> colors)
        {
            // Returns false without touching the LUT when the scale is empty or inverted, or the
            // index range is reversed.
            if (scaleMax <= scaleMin || lastIdx < firstIdx)
                return false;
            double[] sum = new double[scaleMax - scaleMin + 1];
            double total = 0;
            for (int i = 0; i < sum.Length; i++)
            {
                int idx = m_freqTable.CvtSigToIndex((int)scaleMin + i);
                if (m_freqTable.IsIndexInLUT(&idx))
                    total += Math.Sqrt(m_freqTable.GetCountAt(&idx));
                sum[i] = total;
            }
            double first = sum[0];
            // The range leaves out scaleMin's own root, so scaleMin maps to firstIdx. If nothing
            // lies above scaleMin, every signal maps to firstIdx.
            double range = total - first;
            int[] palette = new int[colors.Count];
            for (int i = 0; i < palette.Length; i++)
                palette[i] = colors[i].ToArgb();
            // Example: with firstIdx 0 and lastIdx 10, a signal holding half of the range gives 0
            // + (int)(0.5*10 + 0.5) = 5.
            return lut.FillColors(palette, scaleMin, scaleMax, underflow, overflow,
                s => firstIdx + (int)((range > 0 ? (sum[s - scaleMin] - first) / range : 0) * (lastIdx - firstIdx) + 0.5));
        }
    }
}
