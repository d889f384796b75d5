using System;

internal class NativeBuffer : ManagedBase, IDisposable
{
	private unsafe sbyte* buffer;

	private void ReleaseBuffer()
	{
		this.FreeBuffer();
	}

	private unsafe void FreeBuffer()
	{
		// Guards against freeing a pointer never allocated; the pointer is reset afterwards.
		if (this.buffer != null)
		{
			Module1.g(this.buffer);
			this.buffer = null;
		}
	}

	/// <summary>
	/// Both branches end in FreeBuffer, so the flag does not change what is released.
	/// </summary>
	protected virtual void Dispose3(bool disposing)
	{
		if (disposing)
		{
			this.ReleaseBuffer();
		}
		else
		{
			this.FreeBuffer();
		}
	}

	public void Dispose()
	{
		this.Dispose3(true);
		GC.SuppressFinalize(this);
	}
}
