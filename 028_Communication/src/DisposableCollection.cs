/*
 * Holds arbitrary objects in a linked list and, when disposed, calls Dispose on each entry that
 * implements IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal class DisposableCollection : IDisposable
{
    internal readonly LinkedList<object> Items = new LinkedList<object>();

    private void DisposeItems()
    {
        // Walks entries front to back; the as-cast yields null for entries that are not
        // IDisposable, including null entries, so they are skipped.
        foreach (object item in Items)
        {
            IDisposable disposable = item as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.DisposeItems();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
};
