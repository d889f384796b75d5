/*
 * Owns a native perspective correction pointer and frees it through ReleaseNative on both Cleanup
 * and Dispose.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Valvobex.IRSdk.IRImageProcessing;

namespace Valvobex.Cronos.Filter.Adapter
{
	public partial class PerspectiveCorrection : IDisposable
	{
		private unsafe PerspectivePtr* _perspective;

		private void Cleanup()
		{
			ReleaseNative();
		}

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            ReleaseNative();
        }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
