/*
 * Defines the base for resource trees driven through CommandBlock pointers. Connecting,
 * authenticating and getting or setting values are abstract. Subscription, timeout,
 * command-counter and image-grab members are virtual with inert defaults, so a subclass overrides
 * only what it supports. Dispose() runs Dispose(true) and then suppresses finalization;
 * RTreeCaptureDevice and ResourceMgr override Dispose(bool) and finish by calling this base
 * version.
 */
using System;
using System.Runtime.InteropServices;
using Valvobex.Cronos.Net.Communication;

public abstract class IResourceTree : IGrab, IDisposable
{
	[return: MarshalAs(UnmanagedType.U1)]
	public abstract unsafe bool Connect(CommandBlock* commands);

	public abstract void Disconnect();

	[return: MarshalAs(UnmanagedType.U1)]
	public abstract bool IsConnected();

	public abstract unsafe void Authenticate(CommandBlock* user, CommandBlock* password);

	public abstract unsafe ResourceValue* GetValue(CommandBlock* cmd);

	public abstract unsafe void SetValue(CommandBlock* key, ResourceValue* resValue);

	private void UnmanagedDispose()
	{
	}

	/// <summary>
	/// None of the subscription defaults does any work: AddSubscriber returns -1, FindSubscriber
	/// and ReadSubscriptions return null, and RemoveSubscriber and InitializeSubscriptionHandling
	/// report true.
	/// </summary>
	public virtual unsafe int AddSubscriber(sbyte* path)
	{
		int num = -1;
		return num;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual unsafe bool RemoveSubscriber(int* cookie)
	{
		bool flag = true;
		return flag;
	}

	public virtual void RemoveAllSubscribers()
	{
	}

	public virtual void RefreshSubscribers()
	{
	}

	public virtual unsafe SubscriberEntry* FindSubscriber(int* cookie)
	{
		SubscriberEntry* result = null;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool InitializeSubscriptionHandling()
	{
		bool flag = true;
		return flag;
	}

	public virtual ResourceEventArgs ReadSubscriptions()
	{
		ResourceEventArgs result = null;
		return result;
	}

	public virtual void CloseSubscriptionHandling()
	{
	}

	/// <summary>
	/// The timeout and counter defaults all read 0, and the timeout setters discard whatever is
	/// assigned.
	/// </summary>
	public virtual int TimeOutGetValue
	{
		get
		{
			int result = 0;
			return result;
		}
		set
		{
		}
	}

	public virtual int TimeOutSetValue
	{
		get
		{
			int result = 0;
			return result;
		}
		set
		{
		}
	}

	public virtual void ResetCommandCounter()
	{
	}

	public virtual int CommandSentCount
	{
		get
		{
			int result = 0;
			return result;
		}
	}

	public virtual int CommandErrorCount
	{
		get
		{
			int result = 0;
			return result;
		}
	}

	public virtual int CommandRetryCount
	{
		get
		{
			int result = 0;
			return result;
		}
	}

	/// <summary>
	/// The grab defaults report false without touching the buffers or qwImageCount.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool SetGrabbSize(uint dwPoint, uint dwLine, uint bitDepth, uint lineInfoSize, uint dwModulo)
	{
		bool result = false;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool GetImage(IntPtr imageBuff, IntPtr infoBuff, uint timeout, IntPtr pqwimageTime, ref ulong qwImageCount, uint dwNbrImageToGet)
	{
		bool result = false;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool ResetGrabber()
	{
		bool result = false;
		return result;
	}

	public IResourceTree()
	{
	}

	/// <summary>
	/// UnmanagedDispose runs only when fDisposing is true; a false argument does nothing here.
	/// </summary>
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool fDisposing)
	{
		if (fDisposing)
		{
			UnmanagedDispose();
		}
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}
