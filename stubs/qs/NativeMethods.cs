// Stands in for the native C++ runtime's array delete (delete[]) that UnmanagedBuffer calls. In this
// build native buffers are process-heap blocks, so they are freed with Marshal.FreeHGlobal.
using System;
using System.Runtime.InteropServices;

internal static class NativeMethods
{
    internal static unsafe void FreeArray(void* block)
    {
        if (block != null)
        {
            Marshal.FreeHGlobal((IntPtr)block);
        }
    }
}
