/*
 * Owns a linked list of arbitrary objects and, on Dispose, walks it front to back calling Dispose
 * on each entry that implements IDisposable, skipping all others. The list is never cleared, so
 * entries stay in it after disposal.
 */
using System;
using System.Collections.Generic;

internal class DisposableCollection : IDisposable
{
    public DisposableCollection()
    {
    }

    internal readonly LinkedList<object> Disposables = new LinkedList<object>();

    private void DisposeAll()
    {
        IDisposable disposable;
        object item = null;
        LinkedList<object>.Enumerator enumerator = this.Disposables.GetEnumerator();
        while (enumerator.MoveNext())
        {
            item = enumerator.Current;
            disposable = item as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
                continue;
            }
        }
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            this.DisposeAll();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
