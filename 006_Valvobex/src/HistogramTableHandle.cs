/*
 * Wraps an unmanaged HistogramTable pointer so it can be released through IDisposable and still be
 * passed where a raw pointer is expected. The constructor takes over the pointer,
 * op_MemberSelection and the implicit conversion return it unchanged, and disposal releases it
 * with Marshal.FreeHGlobal and sets it to null.
 */
using Valvobex.Utilities;
using System;

public class HistogramTableHandle : IDisposable
{
    /// <summary>
    /// Owned pointer, and null means already released. Both release paths free it with FreeHGlobal,
    /// so it must come from the global heap.
    /// </summary>
    private unsafe Valvobex.Utilities.HistogramTable* _ptr;

    private unsafe void FreeTable()
    {
        var ptr = _ptr;
        if (ptr != null)
        {
            System.Runtime.InteropServices.Marshal.FreeHGlobal((IntPtr)ptr);
            _ptr = null;
        }
    }

    private unsafe void DestroyTable()
    {
        var ptr = _ptr;
        if (ptr != null)
        {
            System.Runtime.InteropServices.Marshal.FreeHGlobal((IntPtr)ptr);
            _ptr = null;
        }
        // Since _ptr was set to null just above, this call finds null and frees nothing, so the
        // block is released only once.
        FreeTable();
    }

    public static unsafe Valvobex.Utilities.HistogramTable* op_MemberSelection(HistogramTableHandle an) => an._ptr;

    /// <summary>
    /// This reads a field of an, so converting a null handle throws NullReferenceException. After
    /// disposal it yields null.
    /// </summary>
    public static unsafe implicit operator Valvobex.Utilities.HistogramTable* (HistogramTableHandle an) => an._ptr;

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] System.Boolean disposing)
    {
        if (disposing)
        {
            DestroyTable();
        }
        else
        {
            FreeTable();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }

    public unsafe HistogramTableHandle(Valvobex.Utilities.HistogramTable* t)
    {
        _ptr = t;
    }
}
