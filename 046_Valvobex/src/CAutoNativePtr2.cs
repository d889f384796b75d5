/*
 * Wraps a native IRImageIOFactoryPtr2 pointer so that one wrapper refers to it at a time. The copy
 * constructor and op_Assign move the pointer out of the source wrapper and clear the source, and
 * Detach hands it to the caller and empties this wrapper. Constructors that do not copy take an id
 * from a static counter that all instances share. Dispose(true) runs aok.
 */
using Valvobex.IRSdk.IO;
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

public unsafe partial class CAutoNativePtr2 : IDisposable
{
    /// <summary>
    /// Shared by all instances and post-incremented, so the first numbered instance gets 1 and the
    /// next gets 2.
    /// </summary>
    static int nr = 1;
    IRImageIOFactoryPtr2* _ptr;
    private int id;
    private int count;
    public CAutoNativePtr2(CAutoNativePtr2 an)
    {
        IRImageIOFactoryPtr2* ptr = an._ptr;
        // Clearing the source leaves only this wrapper holding the pointer. This constructor takes
        // no counter id, so id stays 0.
        an._ptr = null;
        this._ptr = ptr;
        id = 0;
        count = 0;
    }

    public CAutoNativePtr2(IRImageIOFactoryPtr2 * t)
    {
        _ptr = t;
        id = 0;
        count = 0;

        int nr_ = nr++;
        id = nr_;
        count++;
    }

    public CAutoNativePtr2()
    {
        _ptr = null;
        id = 0;
        count = 0;
        int nr_ = nr++;
        id = nr_;
    }

    public CAutoNativePtr2 op_Assign(CAutoNativePtr2 an)
    {
        count++;
        // Skips the transfer when an is this same object, which would otherwise null its own _ptr
        // before Attach runs.
        if (this != an)
        {
            IRImageIOFactoryPtr2* ptr = an._ptr;
            an._ptr = null;
            this.Attach(ptr);
        }
        return this;
    }

    public CAutoNativePtr2 op_Assign(IRImageIOFactoryPtr2 * t)
    {
        count++;
        // id is replaced by the remainder of Module1.rand() divided by 100, not by a counter
        // value.
        id = Module1.rand() %100;
        this.Attach(t);
        GC.KeepAlive(this);
        return this;
    }

    public IRImageIOFactoryPtr2 *op_MemberSelection()
    {
        return _ptr;
    }

    public static implicit operator IRImageIOFactoryPtr2*(CAutoNativePtr2 an)
    {
        // A null wrapper throws NullReferenceException here, and an empty one yields a null
        // pointer.
        return an._ptr;
    }

    public IRImageIOFactoryPtr2 * Detach()
    {
        IRImageIOFactoryPtr2* ptr = _ptr;
        _ptr = null;
        return ptr;
    }

    // Summary:
    //     Resource cleanup during finalization.
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
    {
        if (A_0)
        {
            aok();
            return;
        }
    }

    // Summary:
    //     Release open handles
    public void Dispose()
    {
        Dispose(true);

        GC.SuppressFinalize(this);
    }
}
