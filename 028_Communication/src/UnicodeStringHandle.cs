/*
 * Copies a managed string into unmanaged UTF-16 memory, hands the caller a char pointer to it, and
 * frees that memory on Dispose.
 */
using System;
using System.Runtime.InteropServices;

internal class UnicodeStringHandle : RuntimeDefaults, IDisposable
{
    private IntPtr m_handle;

    unsafe public UnicodeStringHandle(char** target, string value)
    {
        // The copy is null-terminated, and the caller's pointer stays valid only until this object
        // is disposed.
        IntPtr handle = Marshal.StringToHGlobalUni(value);
        m_handle = handle;
        *target = (char*)m_handle.ToPointer();
    }

    private void ReleaseManaged()
    {
        this.ReleaseString();
    }

    /// <summary>
    /// Frees only a non-zero handle, and resets the handle to zero after
    /// freeing.
    /// </summary>
    private void ReleaseString()
    {
        if (m_handle != IntPtr.Zero)
        {
            Marshal.FreeHGlobal(m_handle);
            m_handle = IntPtr.Zero;
        }
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        // Both branches end in ReleaseString, so the handle is freed and zeroed either way.
        if (disposing)
        {
            this.ReleaseManaged();
        }
        else
        {
            this.ReleaseString();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
};
