/*
 * Walks a histogram array one bin at a time and reports each bin as a percentage of the total
 * sample count. Callers must use the usual order of MoveNext before Current, because the position
 * starts before the first bin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Valvobex.Cronos.IR.Formats
{
    public class HistogramEnumerator : IEnumerator, IDisposable
    {
        private int _index;
        private int[] _histogram;
        private int _sampleCount;

        public HistogramEnumerator(int[] histogram, int sampleCount)
        {
            _histogram = histogram;
            _sampleCount = sampleCount;
            Reset();
        }

        public virtual object Current
        {
            get
            {
                // Returns a boxed double: 25 counts in a bin out of 200 samples gives 12.5.
                // Because 100.0 makes the division floating point, a sample count of zero gives
                // infinity or NaN instead of an exception. Reading before MoveNext or past the end
                // throws IndexOutOfRangeException.
                return _histogram[_index] * 100.0 / _sampleCount;
            }
        }

        public virtual void Reset()
        {
            _index = -1;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool MoveNext()
        {
            // Increments first and compares afterwards, so the first call moves from -1 to bin 0.
            // Once past the end, every further call returns false.
            return (_index = _index + 1) < _histogram.Length;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        // Summary:
        //     Releases open handles
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
