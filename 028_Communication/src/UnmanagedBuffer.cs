using System;
using System.Runtime.InteropServices;

internal class UnmanagedBuffer : RuntimeDefaults, IDisposable
{
    unsafe sbyte* m_nativefname;

    private void ReleaseManaged()
    {
        this.ReleaseBuffer();
    }

    /// <summary>
    /// Runs only when the pointer is non-null; the pointer is reset afterwards, so a second call
    /// does nothing.
    /// </summary>
    unsafe private void ReleaseBuffer()
    {
        if (m_nativefname != null)
        {
            NativeMethods.Delete((void*)m_nativefname);
            m_nativefname = null;
        }
    }

    /// <summary>
    /// Both branches end in ReleaseBuffer, so the buffer is released whether or not disposing is
    /// true.
    /// </summary>
    protected virtual void Dispose2([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.ReleaseManaged();
        }
        else
        {
            this.ReleaseBuffer();
        }
    }

    public void Dispose()
    {
        Dispose2(true);
        GC.SuppressFinalize(this);
    }
};
