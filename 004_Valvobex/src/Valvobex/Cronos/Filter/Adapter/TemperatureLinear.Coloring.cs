/*
 * Fills the palette LUT so that palette indices rise in proportion to each signal's radiometric
 * output value rather than to the raw signal. Output values for the whole scale are computed once
 * into _irValues, and the index lambda reads them.
 */
using System;
using System.Runtime.InteropServices;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.Filter.Adapter
{
    public partial class TemperatureLinear
    {
        /// <summary>
        /// Spreads the palette entries firstIdx..lastIdx evenly over the output values (e.g.
        /// temperatures) of the signals scaleMin..scaleMax.
        /// </summary>
        private bool ColorOutputLinear(IRadiometric radiometric, int firstIdx, int lastIdx, uint scaleMin, uint scaleMax,
            PaletteLUT lut, IntPtr palette, int paletteLength)
        {
            if (scaleMax <= scaleMin || lastIdx < firstIdx)
                return false;
            AllocateIRValues((int)scaleMin, (int)scaleMax);
            // This fills _irValues with one value per signal: index 0 is scaleMin and index
            // scaleMax-scaleMin is scaleMax.
            radiometric.SignalsToOutput((int)scaleMin, (int)scaleMax, _irValues);
            double low = _irValues[0].Value;
            double high = _irValues[scaleMax - scaleMin].Value;
            // A flat output range would make step divide by zero.
            if (high == low)
                return false;
            int[] colors = new int[paletteLength];
            Marshal.Copy(palette, colors, 0, paletteLength);
            // With outputs 20.0 to 40.0 and indices 0 to 200, step is 10. A signal whose output is
            // 25.0 gets index (int)(5*10+0.5) = 50.
            double step = (lastIdx - firstIdx) / (high - low);
            // FillColors calls the lambda only for signals within scaleMin..scaleMax, so s -
            // scaleMin stays inside _irValues.
            return lut.FillColors(colors, scaleMin, scaleMax, (uint)radiometric.Underflow, (uint)radiometric.Overflow,
                s => firstIdx + (int)((_irValues[s - scaleMin].Value - low) * step + 0.5));
        }
    }
}
