// Stand-in for the native image-buffer library the mock-up camera was linked with (Module1 and its
// ImageBuffer, CameraHandle, ImageHeader and DeviceContext structs): 32-bit pixel buffers held in
// unmanaged memory, copied and drawn with System.Drawing. Compiled into Valvobex.MockupCamera.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

public struct ImageHeader
{
    /// <summary>Frames delivered so far.</summary>
    public uint Count;
}

public struct ImageBuffer
{
    public int Width;
    public int Height;
    public int BitsPerPixel;
    public IntPtr Bits;
}

public struct CameraHandle
{
    public ImageHeader Header;
    /// <summary>The current frame as 32-bit pixels.</summary>
    public ImageBuffer Frame;
}

public struct DeviceContext
{
}

internal static unsafe class Module1
{
    public static void Sleep(int milliseconds)
    {
        System.Threading.Thread.Sleep(milliseconds);
    }

    public static uint GetTickCount()
    {
        return (uint)Environment.TickCount;
    }

    public static int GetWidth(CameraHandle* camera) { return camera->Frame.Width; }
    public static int GetHeight(CameraHandle* camera) { return camera->Frame.Height; }
    public static int GetWidth(ImageBuffer* buffer) { return buffer == null ? 0 : buffer->Width; }
    public static int GetHeight(ImageBuffer* buffer) { return buffer == null ? 0 : buffer->Height; }

    public static ImageHeader* GetFrameData(CameraHandle* camera)
    {
        return &camera->Header;
    }

    public static bool IsReady(ImageBuffer* buffer)
    {
        return buffer != null && buffer->Bits != IntPtr.Zero;
    }

    public static void Destroy(ImageBuffer* buffer)
    {
        if (buffer != null && buffer->Bits != IntPtr.Zero)
        {
            Marshal.FreeHGlobal(buffer->Bits);
            buffer->Bits = IntPtr.Zero;
        }
    }

    public static void Create(ImageBuffer* buffer, int width, int height, int bitsPerPixel, int flags)
    {
        buffer->Width = width;
        buffer->Height = height;
        buffer->BitsPerPixel = bitsPerPixel;
        buffer->Bits = Marshal.AllocHGlobal(width * height * bitsPerPixel / 8);
    }

    public static void* GetBits(ImageBuffer* buffer)
    {
        return buffer->Bits.ToPointer();
    }

    /// <summary>
    /// Copies the camera's current frame into the destination pixels.
    /// </summary>
    public static void Grab(CameraHandle* camera, int* destination)
    {
        // The destination is the back buffer the caller just sized; its size is not passed, so
        // the camera frame size is used.
        Buffer.MemoryCopy(camera->Frame.Bits.ToPointer(), destination, (long)camera->Frame.Width * camera->Frame.Height * 4, (long)camera->Frame.Width * camera->Frame.Height * 4);
    }

    public static void DrawToHdc(ImageBuffer* buffer, DeviceContext* hdc, int x, int y, int width, int height, int sourceX, int sourceY, int rop)
    {
        using (Graphics graphics = Graphics.FromHdc(new IntPtr(hdc)))
        using (Bitmap bitmap = new Bitmap(buffer->Width, buffer->Height, buffer->Width * 4, PixelFormat.Format32bppRgb, buffer->Bits))
        {
            graphics.DrawImage(bitmap, new Rectangle(x, y, width, height), sourceX, sourceY, width, height, GraphicsUnit.Pixel);
        }
    }
}
