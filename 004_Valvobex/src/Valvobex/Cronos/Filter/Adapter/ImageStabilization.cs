/*
 * Owns a pointer to a native image stabilization object. The pointer is null at construction and
 * is freed through ReleaseNative when the object is cleaned up or disposed.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.ImageProcessing;

namespace Valvobex.Cronos.Filter.Adapter
{
    public partial class ImageStabilization : IDisposable
	{
        private unsafe Valvobex.Cronos.ImageProcessing.ImageStabilization* _imageStabilization;

        public unsafe ImageStabilization()
        {
            _imageStabilization = null;
        }

        private void Cleanup()
        {
            ReleaseNative();
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // ReleaseNative runs whether or not disposing is true.
            ReleaseNative();
        }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
