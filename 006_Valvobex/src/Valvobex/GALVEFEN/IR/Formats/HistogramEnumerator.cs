/*
 * Walks an Int32 histogram and yields each bin as a percentage of a total sample count. The
 * constructor calls Reset, which puts the cursor before the first bin, so MoveNext must succeed
 * before Current is read.
 */
namespace Valvobex.GALVEFEN.IR.Formats
{
    using Valvobex.Utilities;
    using System;
    using System.Collections;

    public class HistogramEnumerator : IEnumerator, IDisposable
    {
        int _index;
        Int32[] _histogram;
        Int32 _sampleCount;

        /// <summary> Constructor </summary>
        public HistogramEnumerator(Int32[] histogram, Int32 sampleCount)
        {
            _histogram = histogram;
            _sampleCount = sampleCount;
            Reset();
        }

        public virtual Object Current
        {
            // Computed in double, so 25 of 200 samples gives 12.5, boxed as Double. A zero
            // _sampleCount gives infinity or NaN rather than an exception. Reading before the
            // first MoveNext indexes -1 and throws.
            get { return _histogram[_index] * 100.0 / _sampleCount; }
        }

        public virtual void Reset()
        {
            _index = -1;
        }

        public virtual bool MoveNext()
        {
            // Pre-increments, so the first call moves from -1 to bin 0. Once past the end, every
            // further call returns false.
            return (++_index < _histogram.Length) ?
                    true : false;
        }

        // /== HistogramEnumerator::Dispose ==O///
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] System.Boolean disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
