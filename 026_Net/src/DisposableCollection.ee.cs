using System;
using System.Collections.Generic;

internal class DisposableCollection : IDisposable
{
    public DisposableCollection()
    {
    }

    internal readonly LinkedList<object> Disposables = new LinkedList<object>();

    /// <summary>
    /// Items that are not IDisposable are skipped silently; the list itself is never cleared, so
    /// calling Dispose twice disposes each item twice.
    /// </summary>
    private void DisposeAll()
    {
        IDisposable disposable;
        object obj2 = null;
        LinkedList<object>.Enumerator enumerator = this.Disposables.GetEnumerator();
        while (enumerator.MoveNext())
        {
            obj2 = enumerator.Current;
            disposable = obj2 as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
                continue;
            }
        }
    }

    /// <summary>
    /// Only the explicit Dispose path releases items; with false nothing happens.
    /// </summary>
    protected virtual void Dispose2(bool disposing)
    {
        if (disposing)
        {
            this.DisposeAll();
        }
    }

    public void Dispose()
    {
        this.Dispose2(true);
        GC.SuppressFinalize(this);
    }
}
