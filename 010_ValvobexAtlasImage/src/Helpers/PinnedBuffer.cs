namespace Valvobex.Atlas.Image.Helpers
{
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Keep track of a byte array and simplify pinning, unpinning 
    /// the byte array.
    /// </summary>
    internal class PinnedBuffer : IDisposable
    {
        /// <summary>
        /// Gets the handle.
        /// </summary>
        public GCHandle Handle { get; }

        /// <summary>
        /// Gets the data.
        /// </summary>
        public byte[] Data { get; private set; }

        private bool disposed;

        /// <summary>
        /// Gets the pointer.
        /// </summary>
        public IntPtr Ptr
        {
            get
            {
                // The address stays fixed while the buffer is pinned, so it can be handed to
                // native code until Dispose.
                Debug.Assert(
                    Handle.IsAllocated,
                    "Unexpeced error, no pinned buffer");
                return Handle.AddrOfPinnedObject();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PinnedBuffer"/> class.
        /// Pins the provided buffer.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        public PinnedBuffer(byte[] bytes)
        {
            Data = bytes;
            // Pinning keeps the GC from moving the array. It stays pinned until Dispose.
            Handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
        }

        // Dispose() calls Dispose(true)
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// True to release both managed and unmanaged resources; false to 
        /// release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose frees the handle. With no finalizer, a buffer that is never
            // disposed stays pinned.
            if (disposing && !disposed)
            {
                disposed = true;
                Handle.Free();
                Data = null;
            }
        }
    }
}
