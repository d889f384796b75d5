/*
 * Dispose plumbing for a helper that holds pointers to a native FFF format object and an image I/O
 * factory. All release work goes to Clear, which receives true on the dispose path and false on
 * the finalize path.
 */
namespace Valvobex.Cronos.IR.Formats
{
    using Valvobex.Cronos;
    using Valvobex.Cronos.Helpers;
    using Valvobex.IRSdk;
    using Valvobex.IRSdk.IO;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public partial class JPEGFFF_Helper : IDisposable
    {
        private bool _disposed;
        private unsafe FormatFff* fff_;
        private unsafe IRImageIOFactoryPtr* iOfactory_;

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
            // On this path GC.SuppressFinalize runs twice, once inside Dispose(true) and once
            // here; the second call has no further effect.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
