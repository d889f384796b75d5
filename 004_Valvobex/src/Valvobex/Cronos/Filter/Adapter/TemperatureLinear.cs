/*
 * Builds palette lookup tables from radiometric output values and keeps a reusable IRValue array
 * that grows to cover a signal span.
 */
using System;
using System.Runtime.InteropServices;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.Filter.Adapter
{
    public partial class TemperatureLinear : IDisposable
    {
        #region members

        IRValue[] _irValues;

        #endregion
        #region Construction/Destruction

        public TemperatureLinear()
        {
            _irValues = null;
        }

        /// <summary>
        /// Disposes each element that implements IDisposable, skipping nulls, then drops the array.
        /// </summary>
        void _clear()
        {
            if (_irValues != null)
            {
                int i;

                for (i = 0; i < _irValues.Length; ++i)
                {
                    IRValue value = _irValues[i];

                    if (value != null)
                    {
                        IDisposable disposable = value as IDisposable;

                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                }
                _irValues = null;
            }
        }
        #endregion
        #region methods

        /// <summary>
        /// Same setup as the signal-based FillPaletteLUT (colors for 0..65535, overflow index 2,
        /// underflow index 1) but delegates to ColorOutputLinear with the radiometric source. Fails
        /// when AllocColor returns 0.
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
            return ColorOutputLinear(radiometric, 8, paletteLength - 1, scaleMin, scaleMax, lut, palette, paletteLength);
        }

        /// <summary>
        /// Needs |max - min| + 1 slots, so argument order does not matter; e.g. 100 and 103 need 4.
        /// An array already long enough is left as is, while a new or grown array keeps existing
        /// entries and gets a fresh IRValue in every null slot.
        /// </summary>
        void AllocateIRValues(int min, int max)
        {
            int itemsCount = Math.Abs(max - min) + 1;
            if (_irValues == null)
            {
                _irValues = new IRValue[itemsCount];
            }
            else if (itemsCount > _irValues.Length)
            {
                Array.Resize(ref _irValues, itemsCount);
            }
            else
            {
                return;
            }
            for (int i = 0; i < _irValues.Length; i++)
            {
                if (_irValues[i] == null)
                    _irValues[i] = new IRValue();
            }
        }
        #endregion
        #region Dispose
        /// <summary>
        /// Only releases the values when disposing is true.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                _clear
                ();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
