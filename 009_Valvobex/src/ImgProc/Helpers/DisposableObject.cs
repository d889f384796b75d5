/*
 * Implements the dispose pattern. Dispose releases both managed and unmanaged resources and
 * suppresses the finalizer, while the finalizer releases only unmanaged ones. The Disposed flag
 * makes any repeated call do nothing.
 */
namespace ImgProc.Helpers
{
    using System;

    public abstract class DisposableObject : IDisposable
    {
        public bool Disposed { get; private set; }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~DisposableObject()
        {
            this.Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            if (!this.Disposed)
            {
                if (disposing)
                {
                    this.DisposeManagedResources();
                }

                this.DisposeUnmanagedResources();
                this.Disposed = true;
            }
        }

        protected virtual void DisposeManagedResources()
        {
        }

        protected virtual void DisposeUnmanagedResources()
        {
        }
    }
}
