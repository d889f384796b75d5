/*
 * Owns drawing objects and native state pointers, and releases them through one dispose path.
 * Dispose passes true, which calls Release(true) and suppresses finalization. The finalizer passes
 * false, so Release(false) runs only when Dispose was never called.
 */
using System;
using System.Drawing;

public partial class ImageRenderer : IDisposable
{
    private Graphics _graphics;
    private Bitmap _bitmap;
    private Size _size;
    private unsafe RenderState* _renderState;
    private unsafe DrawState* _drawState;
    private unsafe SurfaceState* _surfaceState;
    private unsafe NativeCanvas* _canvas;
    protected bool isDisposed;

    ~ImageRenderer()
    {
        Dispose3(false);
    }

    private void DisposeManaged()
    {
        Release(true);
        GC.SuppressFinalize(this);
    }

    private void DisposeUnmanaged()
    {
        Release(false);
    }

    protected virtual void Dispose3(bool disposing)
    {
        if (disposing)
        {
            DisposeManaged();
        }
        else
        {
            DisposeUnmanaged();
        }
    }

    public void Dispose()
    {
        Dispose3(true);
        GC.SuppressFinalize(this);
    }
}
