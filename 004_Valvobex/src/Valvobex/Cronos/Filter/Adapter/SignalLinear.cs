/*
 * Fills a palette lookup table over the full 16-bit signal range by passing the scale limits and
 * the radiometric underflow and overflow signals to ColorSignalLinear.
 */
using System;
using System.Runtime.InteropServices;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.Filter.Adapter
{
    public partial class SignalLinear : IDisposable
    {
        public SignalLinear() { }

        void _clear() { }

        /// <summary>
        /// Returns false if AllocColor over 0..65535 returns 0. Otherwise it sets index 2 for
        /// overflow and 1 for underflow, and returns ColorSignalLinear's result with the source's
        /// Underflow and Overflow cast to uint.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool FillPaletteLUT(IRadiometric radiometric, IntPtr palette, int paletteLength, uint scaleMin, uint scaleMax, PaletteLUT lut)
        {
            if (lut.AllocColor(0u, 65535u) == 0)
            {
                return false;
            }
            lut.SetOverflowIndex(2u);
            lut.SetUnderflowIndex(1u);
            return ColorSignalLinear(8, paletteLength - 1, scaleMin, scaleMax, lut, palette, paletteLength, (uint)radiometric.Underflow, (uint)radiometric.Overflow);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
