/*
 * Copies a managed string into unmanaged memory as UTF-16 with Marshal.StringToHGlobalUni, writes
 * that pointer into the caller's char* slot, and keeps the handle so Dispose can release it with
 * Marshal.FreeHGlobal.
 */
using System;
using System.Runtime.InteropServices;

internal class UnmanagedString : ManagedBase, IDisposable
{
	private IntPtr handle;

	/// <summary>
	/// The pointer written through target stays valid only until this object is disposed.
	/// </summary>
	public unsafe UnmanagedString(char** target, string text)
	{
		IntPtr intPtr = Marshal.StringToHGlobalUni(text);
		this.handle = intPtr;
		*target = (char*)this.handle.ToPointer();
	}

	private void ReleaseHandle()
	{
		this.FreeHandle();
	}

	private void FreeHandle()
	{
		// The zero check and reset let Dispose run more than once without freeing the same block
		// twice.
		if (this.handle != IntPtr.Zero)
		{
			Marshal.FreeHGlobal(this.handle);
			this.handle = IntPtr.Zero;
		}
	}

	protected virtual void Dispose(bool disposing)
	{
		if (disposing)
		{
			this.ReleaseHandle();
		}
		else
		{
			this.FreeHandle();
		}
	}

	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}
}
