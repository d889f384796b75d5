/*
 * Holds a native tracker pointer together with a region of interest, minimum and maximum size and
 * a spot-area half size, exposed through getters. Clearing and disposal both go through
 * _deallocate.
 */
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Valvobex.IRSdk.IRImageProcessing;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.Filter.Adapter
{
    public partial class Tracker : IDisposable
    {
        #region members
        unsafe TrackerPtr* _tracker;
        Rectangle _roi;
        int _minSize;
        int _maxSize;
        int _spotAreaHalfSize;

        #endregion
        void _clear()
        {
            _deallocate();
        }

        public Rectangle GetRoi() { return _roi; }

        public int GetMaxSize() { return _maxSize; }

        public int GetMinSize() { return _minSize; }

        public int GetSpotAreaHalfSize() { return _spotAreaHalfSize; }
        
        #region Dispose
        /// <summary>
        /// Calls _deallocate whatever the value of disposing.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            _deallocate();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
