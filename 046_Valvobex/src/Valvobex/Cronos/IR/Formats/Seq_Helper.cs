/*
 * Holds a native sequence object pointer, an IFormat reference and a stream wrapper. Disposal and
 * finalization both go to Clear, with true or false respectively. The constructor starts with a
 * null native pointer, and SetIFormat stores the reference without checking it.
 */
namespace Valvobex.Cronos.IR.Formats
{
    using Valvobex.Cronos;
    using Valvobex.IRSdk;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public partial class Seq_Helper : IDisposable
    {
        private bool _disposed;
        private IFormat format_;
        private unsafe SeqBase* seq_;
        private StreamWrapper streamWrapper_;

        public unsafe Seq_Helper()
        {            
            this.seq_ = null;
        }

        /// <summary>
        /// Same effect as Dispose(true); FinalizeHelper below matches the finalize branch.
        /// </summary>
        private void DestroyHelper()
        {
            this.Clear(true);
            GC.SuppressFinalize(this);
        }

        private void FinalizeHelper()
        {
            this.Clear(false);
        }

        public void SetIFormat(IFormat format)
        {
            this.format_ = format;
        }

        /// <summary>
        /// The attribute affects only exception handlers inside this method itself.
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
            // GC.SuppressFinalize also runs inside Dispose(true), so it is called twice here; the
            // repeat has no further effect.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
