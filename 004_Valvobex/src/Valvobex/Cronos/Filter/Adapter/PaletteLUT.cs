/*
 * Holds three tables indexed by a signal's offset from a shared minimum. Alloc sizes the managed
 * PalIdx table, AllocPalSelTab sizes the PalSel table, and AllocColor sizes a native colour table
 * from Module1. Alloc and AllocColor both set the inclusive signal limits, and CvtSigToIndex and
 * CvtIndexToSig convert by subtracting or adding the minimum. The native table is reused when its
 * size is unchanged; otherwise it is freed and reallocated, with matching GC memory pressure.
 * Dispose frees the native table in both paths and drops the managed arrays only when disposing is
 * true.
 */
namespace Valvobex.Cronos.Filter.Adapter
{
    using System;
    using Valvobex.Cronos.IR.Formats;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;


    public partial class PaletteLUT : IDisposable
    {
        private ushort[] m_PalIdxTab = null;
        private byte[] m_PalSelTab = null;
        /// <summary>
        /// Item count from the last Alloc, zeroed by DeAlloc; Exists, AllocPalSelTab and the index
        /// helpers read this count, not the array lengths.
        /// </summary>
        private ulong m_lAllocItems;
        /// <summary>
        /// Inclusive signal limits shared by all tables; both Alloc and AllocColor overwrite them.
        /// </summary>
        private uint m_uLUTlimMin;
        private uint m_uLUTlimMax;
        private uint m_nPalIdxCUFl;
        private uint m_nPalIdxCOFl;
        /// <summary>
        /// Native colour table of m_nAllocatedColors ints from Module1.alloc_color_table; null when
        /// none is held.
        /// </summary>
        private unsafe int* m_pRBFColor = null;
        private int m_nAllocatedColors = 0;

        public unsafe PaletteLUT()
        {
            m_PalIdxTab = null;
            m_PalSelTab = null;
            m_pRBFColor = null;
            m_nAllocatedColors = 0;
        }

        private void ReleaseAll()
        {
            this.DeallocPalIdxTab();
            this.DeallocPalSelTab();
            this.DeallocPalRBFColor();
        }

        private void ReleaseNative()
        {
            this.DeallocPalRBFColor();
        }

        public unsafe void ClearColorRBFTab()
        {
            // Clearing needs both a table and a nonzero count.
            int* rbfPtr = m_pRBFColor;
            if (rbfPtr != null)
            {
                int allocated = m_nAllocatedColors;
                if (allocated != 0)
                {
                    Module1.clear_color_table(rbfPtr, allocated);
                }
            }
        }

        public void DeallocPalSelTab()
        {
            if (m_PalSelTab != null)
            {
                m_PalSelTab = null;
            }
        }

        public void DeallocPalIdxTab()
        {
            if (m_PalIdxTab != null)
            {
                m_PalIdxTab = null;
            }
        }

        public unsafe void DeallocPalRBFColor()
        {
            if (m_pRBFColor != null)
            {
                Module1.free_color_table(m_pRBFColor);
                m_pRBFColor = null;
                // The pressure removed uses the count before it is zeroed below, matching the 4
                // bytes per entry that AllocColor added.
                GC.RemoveMemoryPressure((long)m_nAllocatedColors * 4);
            }
            // Set to zero
            m_nAllocatedColors = 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool PalIdxExistsAt(int i)
        {
            // Alloc must have run first, since the array length is read directly; an index past
            // the end, or an entry holding 0, counts as absent.
            return i < m_PalIdxTab.Length && m_PalIdxTab[i] != 0;
        }

        /// <summary>
        /// Indexes past the end read as 0, the same value PalIdxExistsAt treats as absent.
        /// </summary>
        public ushort GetPalIdxAt(int i)
        {
            if (i < m_PalIdxTab.Length)
                return m_PalIdxTab[i];
            return 0;
        }

        /// <summary>
        /// Writes past the end are dropped without notice.
        /// </summary>
        public void SetPalIdxAt(int i, ushort wPalIdx)
        {
            if (i < m_PalIdxTab.Length)
                m_PalIdxTab[i] = wPalIdx;
        }

        public byte GetPalSelAt(int i)
        {
            if (i < m_PalSelTab.Length)
                return m_PalSelTab[i];
            return 0;
        }

        /// <summary>
        /// Indexes outside 0..length-1 are ignored.
        /// </summary>
        public void SetPalSelAt(int i, byte byPalSel)
        {
            if (i >= 0 && i < m_PalSelTab.Length)
                m_PalSelTab[i] = byPalSel;
        }

        public void DeAlloc()
        {
            // Only the count is cleared and the arrays stay allocated; Exists, IsIndexInLUT and
            // AllocPalSelTab then see an empty table.
            m_lAllocItems = 0;
        }

        public void ClearLimits()
        {
            // With both limits at 0, AllocPalSelTab fails until Alloc or AllocColor sets them
            // again.
            m_uLUTlimMax = 0;
            m_uLUTlimMin = 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool AllocPalSelTab()
        {
            // The PalSel table takes its size from the last Alloc, so Alloc must run first; an
            // array of the right length is reused, and either way it is then passed to
            // ClearPalSelTab.
            if ((m_uLUTlimMax > m_uLUTlimMin) && (m_lAllocItems != 0))
            {
                var size = (int)m_lAllocItems;
                if (m_PalSelTab == null)
                {
                    m_PalSelTab = new byte[size];
                }
                else if (m_PalSelTab.Length != size)
                {
                    Array.Resize(ref m_PalSelTab, size);
                }
                ClearPalSelTab();
                return true;
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Alloc(uint uMin, uint uMax)
        {
            // Equal limits are rejected too, so an allocated table always has at least two
            // entries.
            if (uMax <= uMin)
                return false;

            m_uLUTlimMin = uMin;
            m_uLUTlimMax = uMax;

            // Both limits are inclusive: uMin 100 and uMax 355 give 256 items.
            var size = uMax - uMin + 1;
            m_lAllocItems = size;

            if (m_PalIdxTab == null)
            {
                m_PalIdxTab = new ushort[size];
            }
            else if (m_PalIdxTab.Length != (int)size)
            {
                Array.Resize(ref m_PalIdxTab, (int)size);
            }

            ClearPalIdxTab();
            return true;
        }

        public unsafe int AllocColor(uint uMin, uint uMax)
        {
            // An empty or inverted range returns 0 and leaves the limits as they were.
            if (uMax <= uMin)
                return 0;

            // These overwrite the limits Alloc set, so all tables share one signal range.
            m_uLUTlimMin = uMin;
            m_uLUTlimMax = uMax;

            // The native block is replaced only when absent or of another size; otherwise the same
            // block is kept and cleared.
            if (m_pRBFColor == null || m_nAllocatedColors != (int)(uMax - uMin + 1))
            {
                DeallocPalRBFColor();
                // 1 - min + max is the inclusive count: min 0 and max 255 give 256 entries.
                int newAllocated = (int)(1 - m_uLUTlimMin + m_uLUTlimMax);
                m_nAllocatedColors = newAllocated;
                m_pRBFColor = Module1.alloc_color_table(newAllocated);
                // 4 bytes of pressure per entry tell the GC about the native block;
                // DeallocPalRBFColor removes the same amount.
                GC.AddMemoryPressure((long)m_nAllocatedColors * 4);
            }

            ClearColorRBFTab();
            return m_nAllocatedColors;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Exists()
        {
            return m_lAllocItems != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool PalSelExists()
        {
            return (m_PalSelTab != null) && (m_PalSelTab.Length > 0);
        }

        public uint GetFirstSig()
        {
            return m_uLUTlimMin;
        }

        public uint GetLastSig()
        {
            return m_uLUTlimMax;
        }

        /// <summary>
        /// Signal 120 with a minimum of 100 maps to index 20; signals below the minimum give
        /// negative indexes, which ClipIndexToLUT raises to 0.
        /// </summary>
        public int CvtSigToIndex(int signal)
        {
            return signal - (int)m_uLUTlimMin;
        }

        /// <summary>
        /// Inverse of CvtSigToIndex, read through the pointer: index 20 with minimum 100 gives 120.
        /// </summary>
        public unsafe uint CvtIndexToSig(int* nIndex)
        {
            return m_uLUTlimMin + (uint)(*nIndex);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsSigInLUT(int nSig)
        {
            // Both bounds are inclusive: signals equal to min or max are inside the table.
            return nSig >= (int)m_uLUTlimMin && nSig <= (int)m_uLUTlimMax;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsSigAboveLUT(int nSig)
        {
            return nSig > (int)m_uLUTlimMax;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsSigBelowLUT(int nSig)
        {
            return nSig < (int)m_uLUTlimMin;
        }

        public static uint GetFirstIndex()
        {
            return 0;
        }

        public uint GetLastIndex()
        {
            return (uint)m_lAllocItems - 1;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsIndexInLUT(ulong i)
        {
            return i < m_lAllocItems;
        }

        /// <summary>
        /// Clamps in place to 0..m_lAllocItems-1: with 256 items, -5 becomes 0 and 300 becomes 255.
        /// </summary>
        public unsafe void ClipIndexToLUT(int* i)
        {
            int value = *i;
            if (value < 0)
            {
                *i = 0;
            }
            else
            {
                int limit = (int)m_lAllocItems;
                if (value >= limit)
                {
                    *i = limit - 1;
                }
            }
        }

        /// <summary>
        /// The same clamp against the colour table's size, so it depends on AllocColor rather than
        /// Alloc.
        /// </summary>
        public unsafe void ClipIndexToColorLUT(int* i)
        {
            int value = *i;
            if (value < 0)
            {
                *i = 0;
            }
            else
            {
                int limit = m_nAllocatedColors;
                if (value >= limit)
                {
                    *i = limit - 1;
                }
            }
        }

        public void SetUnderflowIndex(uint value) { m_nPalIdxCUFl = value; }

        public uint GetUnderflowIndex() { return m_nPalIdxCUFl; }

        public void SetOverflowIndex(uint value) { m_nPalIdxCOFl = value; }

        public uint GetOverflowIndex() { return m_nPalIdxCOFl; }

        /// <summary>
        /// The raw pointer stays valid only until AllocColor reallocates the table or
        /// DeallocPalRBFColor frees it.
        /// </summary>
        public unsafe int* GetRBFColorLut() { return m_pRBFColor; }

        public int GetRBFSize(){ return m_nAllocatedColors;}

        public unsafe IntPtr GetColorLUT()
        {
            return new IntPtr(m_pRBFColor);
        }

        /// <summary>
        /// AllocColor(0, length) sizes the table for length + 1 entries and sets the limits to
        /// 0..length; then length ints are copied in from lut.
        /// </summary>
        public unsafe void ReplaceColorLUT(IntPtr lut, int length)
        {
            this.AllocColor(0, (uint)length);
            Module1.copy_color_table((int*)lut.ToPointer(), m_pRBFColor, length);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Managed arrays are dropped only when disposing; the native table is freed in both
            // paths.
            if (disposing)
            {
                this.ReleaseAll();
            }
            else
            {
                this.ReleaseNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
