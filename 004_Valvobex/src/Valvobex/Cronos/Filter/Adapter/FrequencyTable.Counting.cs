/*
 * Builds a frequency table by counting 16-bit pixels. ClearLUT zeroes existing counts, while
 * Calculate sizes the table for a signal range and then adds each pixel that maps into it.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.Filter.Adapter
{
    public partial class FrequencyTable
    {
        public void ClearLUT()
        {
            if (m_frequencyTable != null)
                Array.Clear(m_frequencyTable, 0, m_frequencyTable.Length);
        }

        /// <summary>
        /// Counts the 16-bit pixels of src whose signal lies in uMin..uMax (both included).
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Calculate(IntPtr src, int srcStride, Size srcSize, uint uMin, uint uMax)
        {
            // If Allocate fails, no pixel is read and Calculate returns false.
            if (!Allocate(uMin, uMax))
                return false;
            for (int y = 0; y < srcSize.Height; y++)
            {
                // The stride is in bytes, so padding at row ends is skipped. For example, with
                // srcStride 640 and width 320, row y starts 640*y bytes in.
                ushort* row = (ushort*)((byte*)src.ToPointer() + y * srcStride);
                for (int x = 0; x < srcSize.Width; x++)
                {
                    int i = CvtSigToIndex(row[x]);
                    if (IsIndexInLUT(&i))
                        CountAt(&i);
                }
            }
            return true;
        }
    }
}
