namespace Valvobex.Atlas.Image.Helpers
{
    using System;

    /// <summary>
    /// This is basic template for disposable objects in our code.
    /// </summary>
    public abstract class DisposableObject : IDisposable
    {
        /// <summary>
        /// Returns true when the object has been disposed.
        /// </summary>
        public bool Disposed { get; private set; }

        /// <summary>
        /// Dispose implementation.
        /// </summary>
        public void Dispose()
        {
            // Disposed is set after cleanup, so a second Dispose does nothing.
            Dispose(true);
            // Finalization is suppressed after cleanup, so the finalizer never runs for an object
            // that was disposed explicitly.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizer
        /// </summary>
        ~DisposableObject()
        {
            // Only DisposeUnmanagedResources runs from the finalizer, because other managed
            // objects may already have been finalized.
            Dispose(false);
        }

        // If disposing equals true, the method has been called directly or indirectly by a user's code. Managed and unmanaged resources are disposed.
        // If disposing equals false, the method has been called by the runtime from inside the finalizer and only unmanaged resources can be disposed.
        private void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!Disposed)
            {
                // If disposing equals true, dispose all managed and unmanaged resources.
                if (disposing)
                {
                    // Dispose managed resources.
                    DisposeManagedResources();
                }

                // Call the appropriate methods to clean up unmanaged resources here.
                // If disposing is false, only the following code is executed.
                DisposeUnmanagedResources();

                // Note disposing has been done.
                Disposed = true;
            }
        }

        /// <summary>
        /// Override if you have managed resources to dispose.
        /// </summary>
        protected virtual void DisposeManagedResources()
        {
        }

        /// <summary>
        /// Override if you have unmanaged resources to dispose.
        /// </summary>
        protected virtual void DisposeUnmanagedResources()
        {
        }
    }
}
