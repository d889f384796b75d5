/*
 * Fills the palette LUT so that palette indices rise in proportion to the signal across the scale,
 * using the shared range rules in FillColors.
 */
using System;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.Filter.Adapter
{
    public partial class SignalLinear
    {
        /// <summary>
        /// Spreads the palette entries firstIdx..lastIdx evenly over the signals scaleMin..scaleMax.
        /// </summary>
        private bool ColorSignalLinear(int firstIdx, int lastIdx, uint scaleMin, uint scaleMax, PaletteLUT lut,
            IntPtr palette, int paletteLength, uint underflow, uint overflow)
        {
            // This rejects an empty or reversed scale, which would otherwise divide by zero.
            if (scaleMax <= scaleMin || lastIdx < firstIdx)
                return false;
            int[] colors = new int[paletteLength];
            Marshal.Copy(palette, colors, 0, paletteLength);
            // With firstIdx 0, lastIdx 255, scaleMin 1000 and scaleMax 2020, step is 0.25. Signal
            // 1002 then maps to (int)(2*0.25+0.5) = 1.
            double step = (double)(lastIdx - firstIdx) / (scaleMax - scaleMin);
            return lut.FillColors(colors, scaleMin, scaleMax, underflow, overflow,
                s => firstIdx + (int)((s - scaleMin) * step + 0.5));
        }
    }
}
