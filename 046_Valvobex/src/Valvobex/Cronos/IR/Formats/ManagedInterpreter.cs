/*
 * Declares a disposable wrapper around native JPG FFF list content, plus two plain result records.
 * MeasureResult holds one measurement's maximum, minimum, average, identifier and time, as filled
 * by ManagedSeq.GetStats(ValueType). ImageResults holds whole-frame statistics and time, as filled
 * by ManagedSeq.GetStats().
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using Valvobex.IRSdk;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class ManagedListJpgFff : IDisposable
    {
        private bool _disposed = false;

        /// <summary>
        /// Native content pointer; the constructor starts it as null.
        /// </summary>
        private unsafe ListJpgFffContent* jpgFff_;

        public unsafe ManagedListJpgFff()
        {
            this._disposed = false;
            this.jpgFff_ = null;
        }

        /// <summary>
        /// Both paths call Clear; true means explicit disposal, which also suppresses finalization.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.Clear(true);
                GC.SuppressFinalize(this);
            }
            else
            {
                this.Clear(false);
            }
        }


        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }


    /// <summary>
    /// For spot measurements only Max is set, and for delta matches only Max and Id, so the other
    /// fields keep their default values.
    /// </summary>
    public class MeasureResult
    {
        public Valvobex.Cronos.IR.IRValue Max;
        public Valvobex.Cronos.IR.IRValue Min;
        public Valvobex.Cronos.IR.IRValue Avg;
        public Guid Id;
        public DateTime DateTime;
    }
    public class ImageResults
    {
        public DateTime DateTime;
        public Valvobex.Cronos.IR.IRValue ImageMax;
        public Valvobex.Cronos.IR.IRValue ImageMin;
        public Valvobex.Cronos.IR.IRValue ImageAvg;
        public Valvobex.Cronos.IR.IRValue ImageStdev;
        public Valvobex.Cronos.IR.IRValue ImageSum;
    }
}
