/*
 * Gives subclasses a dispose pattern with two hooks. An explicit Dispose runs both managed and
 * unmanaged cleanup and cancels finalization, while the finalizer runs only the unmanaged hook.
 * The Disposed flag makes any later call do nothing.
 */
using System;

namespace Valvobex.Atlas.Live.Decoders
{
    public abstract class DisposableObject : IDisposable
    {
        #region Fields

        /// <summary>
        /// Set only after both hooks have run, so a hook that throws leaves it false and a later
        /// Dispose runs the cleanup again.
        /// </summary>
        public bool Disposed { get; private set; }

        #endregion

        #region Members

        public void Dispose()
        {
            Dispose(true);
            // The unmanaged cleanup has already run, so the finalizer would have nothing left to
            // do.
            GC.SuppressFinalize(this); // Cancel gc if Dispose is explicitly called.
        }

        ~DisposableObject()
        {
            // Passes false because, during finalization, other managed objects may already have
            // been collected and must not be touched.
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            if (!Disposed)
            {
                if (disposing)
                {
                    // Managed code.
                    DisposeManagedResources();
                }

                // Release unmanaged resources (e.g. fonts, file streams).
                DisposeUnmanagedResources();

                Disposed = true;
            }
        }

        protected virtual void DisposeManagedResources() { }

        protected virtual void DisposeUnmanagedResources() { }

        #endregion
    }
}
