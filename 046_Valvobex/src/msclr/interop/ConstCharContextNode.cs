/*
 * Owns a native char buffer at _ptr and releases it with NativeMemory.Delete on both disposal
 * paths.
 */
using Valvobex.Cronos.IR;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;


namespace msclr.interop
{
	internal class ConstCharContextNode : context_node_base, System.IDisposable
	{
		[HandleProcessCorruptedStateExceptions]
		protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing == false)
			{
				this.FreeBuffer();
			}
			else
			{
				NativeMemory.Delete((void*)_ptr);
				// KeepAlive keeps this object reachable until the buffer has been freed.
				System.GC.KeepAlive(this);
			}
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		private unsafe void FreeBuffer()
		{
			NativeMemory.Delete((void*)_ptr);
			System.GC.KeepAlive(this);
		}
		private unsafe sbyte* _ptr;
	}
}
