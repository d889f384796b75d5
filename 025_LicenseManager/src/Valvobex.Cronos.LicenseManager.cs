/// <summary>
/// Copies a string into unmanaged global memory and stores the buffer's address through the
/// caller's char** pointer. Every dispose path frees the buffer through ReleaseNative, which clears
/// the handle so that later calls free nothing.
/// </summary>
internal class NativeStringPointer : FeatureSwitches, System.IDisposable
{
	private System.IntPtr buffer;

	public unsafe NativeStringPointer(char** target, string value)
	{
		// The copy is null-terminated UTF-16, so native code can read it without a separate
		// length.
		System.IntPtr allocated = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(value);
		buffer = allocated;
		*target = (char*)buffer.ToPointer();
	}

	private void ReleaseManaged()
	{
		ReleaseNative();
	}

	private void ReleaseNative()
	{
		if (buffer != System.IntPtr.Zero)
		{
			System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
			buffer = System.IntPtr.Zero;
		}
	}

	protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			ReleaseManaged();
			return;
		}
		ReleaseNative();
	}

	public void Dispose()
	{
		Dispose(true);
		System.GC.SuppressFinalize(this);
	}
}
