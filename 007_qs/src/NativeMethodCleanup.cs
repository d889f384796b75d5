/*
 * Small owners of native or unmanaged memory that release it on Dispose. UnmanagedBuffer frees a
 * character buffer through NativeMethods.FreeArray. UnicodeStringPointer copies a string to the
 * HGlobal heap as UTF-16 and writes its address into a caller's char* slot. DisposableCollection
 * disposes each IDisposable it holds. Each Release nulls its pointer after freeing, so a second
 * Dispose frees nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal class NativeBase
{
    public NativeBase()
    {
    }

    public static bool IsEnabled = true;
}

/// <summary>
/// Disposes every disposable item it holds
/// </summary>
internal class DisposableCollection : IDisposable
{
    /// <summary>
    /// Items of any type may be added, and those that are not IDisposable are skipped. The list is
    /// not cleared after disposal, so a second Dispose disposes the same items again.
    /// </summary>
    internal readonly LinkedList<object> items = new LinkedList<object>();

    public DisposableCollection()
    {
    }

    private void DisposeItems()
    {
        foreach (object item in items)
        {
            IDisposable disposable = item as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            DisposeItems();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}

/// <summary>
/// Owns a native character buffer
/// </summary>
internal class UnmanagedBuffer : NativeBase, IDisposable
{
    private unsafe sbyte* buffer;

    private unsafe void Release()
    {
        // Resetting to null makes repeat disposal do nothing.
        if (buffer != null)
        {
            NativeMethods.FreeArray((void*)buffer);
            buffer = null;
        }
    }

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose(bool disposing)
    {
        Release();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}

/// <summary>
/// Copies a string to unmanaged memory and hands out its pointer
/// </summary>
internal class UnicodeStringPointer : NativeBase, IDisposable
{
    private IntPtr pointer;

    /// <summary>
    /// The caller's *target points into memory this object owns, so it must not be used after
    /// Dispose. A null value yields IntPtr.Zero, which leaves *target null and makes Release do
    /// nothing.
    /// </summary>
    public unsafe UnicodeStringPointer(char** target, string value)
    {
        pointer = Marshal.StringToHGlobalUni(value);
        *target = (char*)pointer.ToPointer();
    }

    private void Release()
    {
        if (pointer != IntPtr.Zero)
        {
            Marshal.FreeHGlobal(pointer);
            pointer = IntPtr.Zero;
        }
    }

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose(bool disposing)
    {
        Release();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
