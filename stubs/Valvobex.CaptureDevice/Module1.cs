// Stand-in for the native capture library 033's CaptureDevice was linked with (Module1 and its
// NativeCameraHandle / NativeStreamHandle structs): a camera handle opened on the emulated camera of
// stubs/Valvobex.Cronos.Net.Communication, and its image stream with the frame-rate list of the
// stream mode. Compiled into Valvobex.CaptureDevice.
using System;
using System.Runtime.InteropServices;
using Valvobex.Cronos.Net.Communication;
using Valvobex.Cronos.Net.Devices.Camera.IR;

public struct NativeCameraHandle
{
    public GCHandle Camera;
}

/// <summary>The stream mode: the frame rates the stream offers, in native order.</summary>
public struct NativeStreamMode
{
    public GCHandle Camera;
    /// <summary>The camera's rate list, pinned while the stream is open.</summary>
    public GCHandle Rates;
}

public struct NativeStreamHandle
{
    public NativeStreamMode mode;
}

internal static unsafe class Module1
{
    private static EmulatedCamera Camera(GCHandle handle)
    {
        return (EmulatedCamera)handle.Target;
    }

    /// <summary>Opens the capture device at the address; null when none answers there.</summary>
    public static NativeCameraHandle* OpenCamera(string address)
    {
        EmulatedCamera camera = EmulatedCamera.Find(address);
        if (camera == null) return null;
        NativeCameraHandle* handle = (NativeCameraHandle*)Marshal.AllocHGlobal(sizeof(NativeCameraHandle));
        handle->Camera = GCHandle.Alloc(camera);
        return handle;
    }

    public static void CloseCamera(NativeCameraHandle* camera)
    {
        camera->Camera.Free();
        Marshal.FreeHGlobal((IntPtr)camera);
    }

    public static NativeStreamHandle* OpenStream(NativeCameraHandle* camera)
    {
        NativeStreamHandle* stream = (NativeStreamHandle*)Marshal.AllocHGlobal(sizeof(NativeStreamHandle));
        stream->mode.Camera = GCHandle.Alloc(Camera(camera->Camera));
        stream->mode.Rates = GCHandle.Alloc(Camera(camera->Camera).FrameRates, GCHandleType.Pinned);
        return stream;
    }

    public static void CloseStream(NativeStreamHandle* stream)
    {
        Camera(stream->mode.Camera).StopStream();
        stream->mode.Camera.Free();
        stream->mode.Rates.Free();
        Marshal.FreeHGlobal((IntPtr)stream);
    }

    /// <summary>0 when started; -2147023446 when the camera already streams.</summary>
    public static int StartStream(NativeStreamHandle* stream)
    {
        return Camera(stream->mode.Camera).StartStream() ? 0 : -2147023446;
    }

    public static void StopStream(NativeStreamHandle* stream)
    {
        Camera(stream->mode.Camera).StopStream();
    }

    public static uint GetFrameRateCount(NativeStreamMode* mode)
    {
        return (uint)Camera(mode->Camera).FrameRates.Length;
    }

    public static double* GetFrameRateAt(NativeStreamMode* mode, uint index)
    {
        return (double*)mode->Rates.AddrOfPinnedObject() + index;
    }

    public static double GetFrameRate(NativeStreamHandle* stream)
    {
        return Camera(stream->mode.Camera).FrameRate;
    }

    public static void SetFrameRate(NativeStreamHandle* stream, double rate)
    {
        Camera(stream->mode.Camera).FrameRate = rate;
    }

    public static int GetWidth(NativeStreamHandle* stream) { return Camera(stream->mode.Camera).Width; }
    public static int GetHeight(NativeStreamHandle* stream) { return Camera(stream->mode.Camera).Height; }
    public static int GetFrameSize(NativeStreamHandle* stream) { return Camera(stream->mode.Camera).FrameSize; }

    /// <summary>Copies the last frame into the buffer; returns its number.</summary>
    public static uint GetFrame(NativeStreamHandle* stream, byte[] buffer)
    {
        EmulatedCamera camera = Camera(stream->mode.Camera);
        byte[] frame = camera.Frame;
        Buffer.BlockCopy(frame, 0, buffer, 0, Math.Min(frame.Length, buffer.Length));
        return camera.FrameNumber;
    }

    /// <summary>The handler is called after each new frame; null removes it.</summary>
    public static void SetNewImageCallback(NativeCameraHandle* camera, NativeHandlerNewImage handler)
    {
        Camera(camera->Camera).SetNewImageHandler(handler == null ? null : new Action(handler));
    }

    public static void Assign(NativeBufferPairOps* destination, NativeBufferPairOps* source) { *destination = *source; }
    public static void Assign(NativeVectorPairOps* destination, NativeVectorPairOps* source) { *destination = *source; }
    public static void Assign(NativeCellPairOps* destination, NativeCellPairOps* source) { *destination = *source; }
    public static void Assign(NativeSlotPairOps* destination, NativeSlotPairOps* source) { *destination = *source; }
}
