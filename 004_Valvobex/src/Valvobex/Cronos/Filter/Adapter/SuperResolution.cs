/*
 * Presents a registration and super-resolution interface over raw image pointers, but as shown no
 * method reads its inputs or keeps data. Setup and registration report success, result generation
 * reports failure, and the collection size is always zero.
 */
using System;
using System.Drawing;
using Valvobex.Cronos.IR.Formats;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.Filter.Adapter
{
    public class SuperResolution : IDisposable
    {
        bool _disposed;

        public SuperResolution()
        {
            _disposed = false;
        }

        void _clear()
        {
            Clear(true);
            GC.SuppressFinalize(this);
        }

        void _deallocate() { Clear(false); }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Init(IntPtr src, int srcStride, Rectangle roi, float rMin, float rMax, float precision)
        {
            return true;
        }

        /// <summary>
        /// Returns true without touching dx, dy or dr, so callers see the values they passed in.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Registration(IntPtr src1, int src1Stride, IntPtr src2, int src2Stride, Rectangle roi, ref float dx, ref float dy, ref float dr)
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Registration(IntPtr src, int srcStride, Rectangle roi, ref float dx, ref float dy, ref float dr)
        {
            return true;
        }

        /// <summary>
        /// The collection calls accept their arguments and store nothing.
        /// </summary>
        public void ClearDataCollection() { }

        public void SetDataCollectionSize(ulong size) { }

        public int GetDataCollectionSize() { return 0; }

        public void AddToDataCollection(ulong index, IntPtr src, int srcStride, Rectangle roi, float dx, float dy, float dr) { }

        /// <summary>
        /// Returns false and writes nothing to dst.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool PerformSuperResolution(IntPtr dst, int dstStride, Size imageSize, float cropX, float cropY)
        {
            return false;
        }

        protected void Clear([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (_disposed)
            {
                _disposed = true;
            }
        }

        /// <summary>
        /// With disposing true, Clear(true) runs and finalization is suppressed, which Dispose()
        /// then does again; otherwise only Clear(false) runs.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Clear(true);
                GC.SuppressFinalize(this);
            }
            else
            {
                Clear(false);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
