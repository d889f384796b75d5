/*
 * Wraps a native resource pointer and reports its state. The connection, activity and pending
 * checks return false when the pointer is null or not connected. GetResult maps the native status
 * integer onto ResultCode. Disconnect and disposal both destroy and free the native object and
 * null the pointer, so every later query treats it as absent.
 */
using System;

/// <summary>
/// Result of a native resource operation
/// </summary>
public enum ResultCode
{
    Success = 0,
    Cancelled = 1,
    Timeout = 2,
    Failed = 3,
    NotConnected = 4,
    Unknown = 5,
}

[Flags]
public enum FileAccess
{
    None = 0,
    Read = 1,
    Write = 2,
    Execute = 4,
    Append = 8,
    Delete = 16,
    Create = 32,
    /// <summary>
    /// int.MaxValue sets every bit but the sign bit, so All contains each defined flag; for
    /// example, All &amp; Delete equals Delete.
    /// </summary>
    All = int.MaxValue,
}

/// <summary>
/// Wraps a native resource
/// </summary>
public class NativeResource : IDisposable
{
    private bool isDisposed;
    private unsafe cResource* m_nativeResource;

    /// <summary>
    /// Until a pointer is set, IsConnected, IsActive and IsPending report false and GetResult
    /// reports NotConnected.
    /// </summary>
    public unsafe NativeResource()
    {
        m_nativeResource = null;
    }

    public unsafe bool IsConnected()
    {
        if (m_nativeResource == null)
        {
            return false;
        }
        return NativeMethods.cResource_IsConnected(m_nativeResource);
    }

    /// <summary>
    /// The resource is disconnected before being destroyed and freed. Nulling the pointer
    /// afterwards makes a second call do nothing.
    /// </summary>
    public unsafe void Disconnect()
    {
        if (m_nativeResource != null)
        {
            NativeMethods.cResource_Disconnect(m_nativeResource);
            cResource* resource = m_nativeResource;
            if (resource != null)
            {
                NativeMethods.cResource_Destroy(resource);
                NativeMethods.Free((void*)resource);
            }
            m_nativeResource = null;
        }
    }

    public unsafe ResultCode GetResult()
    {
        // NotConnected comes only from this guard; every other result is mapped from the native
        // status by ToResultCode.
        if (m_nativeResource == null || NativeMethods.cResource_IsConnected(m_nativeResource) == false)
        {
            return ResultCode.NotConnected;
        }
        return ToResultCode(NativeMethods.cResource_GetStatus(m_nativeResource));
    }

    public virtual unsafe bool IsActive
    {
        get
        {
            if (m_nativeResource == null || NativeMethods.cResource_IsConnected(m_nativeResource) == false)
            {
                return false;
            }
            return NativeMethods.cResource_IsActive(m_nativeResource);
        }
    }

    public virtual unsafe bool IsPending
    {
        get
        {
            if (m_nativeResource == null || NativeMethods.cResource_IsConnected(m_nativeResource) == false)
            {
                return false;
            }
            return NativeMethods.cResource_IsPending(m_nativeResource);
        }
    }

    /// <summary>
    /// Only 0, 6, 29 and 30 are mapped. For example, status 30 gives Timeout, while status 4 gives
    /// Unknown rather than NotConnected.
    /// </summary>
    private ResultCode ToResultCode(int status)
    {
        switch (status)
        {
            case 0:
                return ResultCode.Success;
            case 6:
                return ResultCode.Cancelled;
            case 29:
                return ResultCode.Failed;
            case 30:
                return ResultCode.Timeout;
        }
        return ResultCode.Unknown;
    }

    private unsafe void Cleanup(bool disposing)
    {
        // Only the disposing path releases anything, so Cleanup(false) does nothing. Unlike
        // Disconnect, this path destroys the resource without calling cResource_Disconnect first.
        if (!isDisposed && disposing)
        {
            cResource* resource = m_nativeResource;
            if (resource != null)
            {
                NativeMethods.cResource_Destroy(resource);
                NativeMethods.Free((void*)resource);
            }
            m_nativeResource = null;
            isDisposed = true;
        }
    }

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose6(bool disposing)
    {
        if (disposing)
        {
            Cleanup(true);
            GC.SuppressFinalize(this);
        }
        else
        {
            Cleanup(false);
        }
    }

    public void Dispose()
    {
        Dispose6(true);
        GC.SuppressFinalize(this);
    }
}
