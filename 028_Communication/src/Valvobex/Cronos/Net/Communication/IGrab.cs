/*
 * Defines a grabber contract for setting the grab geometry, fetching images into caller-supplied
 * buffers and resetting, with each result marshalled as a one-byte bool.
 */
using System;
using System.Runtime.InteropServices;
namespace Valvobex.Cronos.Net.Communication {
    public interface IGrab {
        [return: MarshalAs(UnmanagedType.U1)]
        bool SetGrabbSize(uint dwPoint, uint dwLine, uint bitDepth, uint lineInfoSize, uint dwModulo);
        [return: MarshalAs(UnmanagedType.U1)]
        bool GetImage(IntPtr imageBuff, IntPtr infoBuff, uint timeout, IntPtr pqwimageTime, ref ulong qwImageCount, uint dwNbrImageToGet);
        [return: MarshalAs(UnmanagedType.U1)]
        bool ResetGrabber();
    }
}
