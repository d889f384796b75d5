/*
 * Resource tree that holds a capture context pointer. Dispose(true) runs UnmanagedDispose, then
 * runs the base Dispose in a finally block even if that throws.
 */
using System.Runtime.InteropServices;

public partial class RTreeCaptureDevice : IResourceTree
{
	private unsafe CaptureContext* m_pCaptureContext;

	protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing)
	{
		if (fDisposing)
		{
			try
			{
				UnmanagedDispose();
			}
			finally
			{
				base.Dispose(true);
			}
		}
		else
		{
			base.Dispose(false);
		}
	}
}
