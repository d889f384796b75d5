/*
 * Owns a native engine handle and destroys it when it is disposed or finalized.
 */
using System;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.Net.CameraUpdate
{
    /// <summary>
    /// Engine handle; released through <see cref="NativeMethods.Destroy"/>.
    /// </summary>
    public partial class SafeFIFHandle : SafeHandle
    {
        /// <summary>
        /// ownsHandle is true, so ReleaseHandle runs for any valid handle.
        /// </summary>
        public SafeFIFHandle() : base(IntPtr.Zero, true)
        {
        }

        /// <summary>
        /// A zero handle counts as invalid, and ReleaseHandle is not called for it.
        /// </summary>
        public override bool IsInvalid
        {
            get { return handle == IntPtr.Zero; }
        }

        protected override bool ReleaseHandle()
        {
            NativeMethods.Destroy(handle);
            return true;
        }
    }
}
