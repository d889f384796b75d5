/*
 * Offers face and body tracking over a pixel source within a region and a size range. As shown,
 * both tracking calls return null, and construction, loading, clearing and disposal do no work.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.IR;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.Filter.Adapter
{
    public class FaceTracker : IDisposable
    {
        #region construction/destruction
        public FaceTracker()
        {

        }

        void _load() { }

        void _clear() { }

        #endregion

        #region public methods

        /// <summary>
        /// Callers get null, not an empty list, so they must check before iterating.
        /// </summary>
        public List<Rectangle> Track(IPixels src, Rectangle roi, Size minSize, Size maxSize) { return null; }

        public List<Rectangle> TrackBodies(IPixels src, Rectangle roi, Size minSize, Size maxSize) { return null; }

        #endregion

        #region IDisposable Implement
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        /// <summary>
        /// Standard dispose pattern; Dispose(true) does nothing here, so suppressing finalization
        /// is the only effect.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
