/*
 * Keeps a table of integer counts for a range of signal values, where each index is the signal's
 * offset from the range's lower limit. Allocate sets the range, sizes the array to one slot per
 * signal from uMin to uMax inclusive, and then calls ClearLUT. CvtSigToIndex and CvtIndexToSig
 * convert between signals and indices. CountAt and GetCountAt index the array directly, so their
 * index must lie inside the table; IsIndexInLUT tests exactly that.
 */
using System;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.Filter.Adapter
{
    public partial class FrequencyTable : IDisposable
    {
        private int[] m_frequencyTable;
        private ulong m_lAllocItems;
        private uint m_uLUTlimMin;
        private uint m_uLUTlimMax;

        public FrequencyTable()
        {
            m_frequencyTable = null;
        }

        private void ReleaseTable()
        {
            if (m_frequencyTable != null)
            {
                m_frequencyTable = null;
            }
        }

        public int CvtSigToIndex(int signal)
        {
            // Subtracts the lower limit, so with a minimum of 100 the signal 130 maps to index 30,
            // and any signal below the minimum gives a negative index.
            return signal - (int)m_uLUTlimMin;
        }

        public unsafe uint CvtIndexToSig([In] int* nIndex)
        {
            return m_uLUTlimMin + (uint)(*nIndex);
        }

        public unsafe void CountAt([In] int* i)
        {
            m_frequencyTable[*i]++;
        }

        public unsafe int GetCountAt([In] int* i)
        {
            return m_frequencyTable[*i];
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsIndexInLUT([In] int* i)
        {
            // Checks against the item count recorded by Allocate rather than the array's own
            // length.
            return *i >= 0 && *i < (int)m_lAllocItems;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool Allocate(uint uMin, uint uMax)
        {
            // Equal or reversed limits are rejected, so an allocated table always has at least two
            // entries.
            if (uMax <= uMin)
            {
                return false;
            }

            m_uLUTlimMin = uMin;
            m_uLUTlimMax = uMax;
            // The count is inclusive of both limits, so the range 0..65535 gives 65536 entries.
            ulong lAllocItems = (ulong)(uMax - uMin + 1);
            m_lAllocItems = lAllocItems;
            // An existing array is reused when its length already matches and resized only when it
            // differs.
            if (m_frequencyTable == null)
            {
                m_frequencyTable = new int[(int)lAllocItems];
            }
            else if (m_frequencyTable.Length != (long)lAllocItems)
            {
                Array.Resize(ref m_frequencyTable, (int)lAllocItems);
            }
            ClearLUT();
            return true;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                ReleaseTable();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
