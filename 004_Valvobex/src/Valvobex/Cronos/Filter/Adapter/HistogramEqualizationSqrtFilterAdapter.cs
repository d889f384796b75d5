/*
 * FillPaletteLUT builds a palette lookup table by histogram equalization. It first allocates LUT
 * entries over the full unsigned 16-bit range. It then counts source pixel frequencies between the
 * radiometric underflow and overflow limits, and finally maps the counts onto the colour list. Any
 * failed step returns false, and later steps are skipped.
 */
using System;
using System.Collections.Generic;
using Valvobex.Cronos.ImageProcessing;
using Valvobex.Cronos.IR.Formats;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.Filter.Adapter
{
    public partial class HistogramEqualizationSqrt : IDisposable
    {
        private readonly FrequencyTable m_freqTable;

        private void Cleanup()
        {
          
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool FillPaletteLUT(IRadiometric radiometric, IntPtr src, int srcStride, Size srcSize,
            List<Color> colors, uint scaleMin, uint scaleMax, PaletteLUT lut)
        {
            // first allocate unsigned 16 bit int or less LUT
            if (lut.AllocColor(0, (uint)ushort.MaxValue) == 0)
            {
                return false;
            }
            // The frequency table is filled from the raw source buffer, using the underflow and
            // overflow signals as its limits.
            if (!m_freqTable.Calculate(src, srcStride, srcSize, (uint)radiometric.Underflow, (uint)radiometric.Overflow))
            {
                return false;
            }
            // This is the index of the last colour, so a list of 10 colours gives 9.
            var colorNum = colors.Count - 1;

            lut.SetOverflowIndex(2);
            lut.SetUnderflowIndex(1);
            // The scale limits and the same underflow and overflow limits are passed on, so
            // equalization covers the range that was just counted.
            return ColorHistogramEqualization(8, colorNum, scaleMin, scaleMax, (uint)radiometric.Underflow,(uint)radiometric.Overflow,
                lut, colors);
            
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // The finally block disposes the frequency table even if Cleanup throws.
                try
                {
                    Cleanup();
                }
                finally
                {
                    m_freqTable.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
