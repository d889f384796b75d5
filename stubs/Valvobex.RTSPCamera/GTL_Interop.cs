// Stand-in for the native stream layer 035's RTSPCamera calls (GTL_Interop and the `system`
// frame-rate list functions): a stream handle opened on the emulated camera of
// stubs/Valvobex.Cronos.Net.Communication, with its image formats, frame rates, lost-image count
// and new-image handler. Compiled into Valvobex.RTSPCamera.
using System;
using System.Runtime.InteropServices;
using Valvobex.Cronos.Net.Communication;
using Valvobex.Cronos.Net.Devices.Camera.IR;

internal static unsafe class GTL_Interop
{
    private static EmulatedCamera Camera(IntPtr gtl)
    {
        return (EmulatedCamera)GCHandle.FromIntPtr(gtl).Target;
    }

    /// <summary>A handle on the camera at the address; IntPtr.Zero when none answers there.</summary>
    public static IntPtr GTL_Open(string address)
    {
        EmulatedCamera camera = EmulatedCamera.Find(address);
        return camera == null ? IntPtr.Zero : GCHandle.ToIntPtr(GCHandle.Alloc(camera));
    }

    public static void GTL_Close(IntPtr gtl)
    {
        Camera(gtl).StopStream();
        GCHandle.FromIntPtr(gtl).Free();
    }

    /// <summary>Opens the camera's stream; negative when the camera streams already.</summary>
    public static int GTL_Connect(IntPtr gtl)
    {
        return Camera(gtl).IsStreaming ? -1 : 0;
    }

    /// <summary>Sizes the frame buffer to the selected format.</summary>
    public static void GTL_AllocateDefaultBuffers(IntPtr gtl)
    {
        EmulatedCamera camera = Camera(gtl);
        camera.Frame = new byte[camera.FrameSize];
    }

    public static int StartStream(IntPtr gtl)
    {
        return Camera(gtl).StartStream() ? 0 : -1;
    }

    public static void StopStream(IntPtr gtl)
    {
        Camera(gtl).StopStream();
    }

    public static int SetImageFormatIndex(IntPtr gtl, int index)
    {
        EmulatedCamera camera = Camera(gtl);
        if (index < 0 || index >= camera.Formats.GetLength(0)) return -1;
        camera.Format = index;
        return 0;
    }

    public static uint GetImageFormatIndex(IntPtr gtl)
    {
        return (uint)Camera(gtl).Format;
    }

    /// <summary>Width and height of a format; negative past the last one.</summary>
    public static int GetImageFormat(IntPtr gtl, int index, out int width, out int height)
    {
        int[,] formats = Camera(gtl).Formats;
        width = height = 0;
        if (index < 0 || index >= formats.GetLength(0)) return -1;
        width = formats[index, 0];
        height = formats[index, 1];
        return 0;
    }

    /// <summary>The emulated camera sends IR frames only: colour is refused.</summary>
    public static int EnableColor(IntPtr gtl, bool enable)
    {
        return enable ? -1 : 0;
    }

    public static uint GTL_GetLostImages(IntPtr gtl)
    {
        return Camera(gtl).LostFrames;
    }

    public static int GetImageSize(IntPtr gtl)
    {
        return Camera(gtl).FrameSize;
    }

    public static void SetFrameRate(IntPtr gtl, double rate)
    {
        Camera(gtl).FrameRate = rate;
    }

    public static double GetFrameRate(IntPtr gtl)
    {
        return Camera(gtl).FrameRate;
    }

    /// <summary>
    /// The handler (a NativeHandlerNewImage function pointer) gets each new frame; IntPtr.Zero
    /// removes it.
    /// </summary>
    public static void SetNewImageHandler(IntPtr gtl, IntPtr handler)
    {
        EmulatedCamera camera = Camera(gtl);
        if (handler == IntPtr.Zero)
        {
            camera.SetNewImageHandler(null);
            return;
        }
        NativeHandlerNewImage callback = Marshal.GetDelegateForFunctionPointer<NativeHandlerNewImage>(handler);
        camera.SetNewImageHandler(delegate
        {
            byte[] frame = camera.Frame;
            fixed (byte* data = frame)
            {
                callback(data, frame.Length);
            }
        });
    }
}

internal static class system
{
    public static uint get_format_rates_size(IntPtr gtl)
    {
        return (uint)((Valvobex.Cronos.Net.Communication.EmulatedCamera)GCHandle.FromIntPtr(gtl).Target).FrameRates.Length;
    }

    public static double get_format_rates_value(IntPtr gtl, uint index)
    {
        return ((Valvobex.Cronos.Net.Communication.EmulatedCamera)GCHandle.FromIntPtr(gtl).Target).FrameRates[index];
    }
}
