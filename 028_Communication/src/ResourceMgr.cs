/*
 * Resource tree that tracks a subscription handle. CloseSubscriptionHandling closes the handle
 * only when it is nonzero and always calls Module1.ReleaseSubscriptions. Dispose(true) runs
 * UnmanagedDispose before the base cleanup.
 */
using System.Runtime.InteropServices;

public partial class ResourceMgr : IResourceTree
{
	private unsafe SubscriptionContext* m_pSubscriptionContext;
	private uint m_uSubscriptionHandle;
	private uint m_uSubscriptionId;

	public override void CloseSubscriptionHandling()
	{
		if (this.m_uSubscriptionHandle != 0U)
		{
			Module1.CloseSubscriptionHandle(this.m_uSubscriptionHandle);
		}
		Module1.ReleaseSubscriptions();
	}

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
