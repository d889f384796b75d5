// Stands in for the native imaging engine's memory and pixel-row helpers (MemUtils, FbmUtils) that
// PPMFrame and YUY2Frame call: their buffers come from Marshal.AllocHGlobal, rows are copied as given.
using System.Runtime.InteropServices;

internal static unsafe class MemUtils
{
    public static void mem_free(void* p)
    {
        Marshal.FreeHGlobal((System.IntPtr)p);
    }
}

internal static unsafe class FbmUtils
{
    public static void Resample32to32(byte* src, int srcStride, byte* dst, int dstStride, int width, int height)
    {
        for (int y = 0; y < height; y++)
            System.Buffer.MemoryCopy(src + y * srcStride, dst + y * dstStride, dstStride, width * 4);
    }

    /// <summary>Expands packed 24-bit rows (B, G, R) to 32-bit rows with an opaque alpha.</summary>
    public static void Resample24to32(byte* src, int srcStride, byte* dst, int dstStride, int width, int height)
    {
        for (int y = 0; y < height; y++)
        {
            byte* s = src + y * srcStride;
            byte* d = dst + y * dstStride;
            for (int x = 0; x < width; x++, s += 3, d += 4)
            {
                d[0] = s[0];
                d[1] = s[1];
                d[2] = s[2];
                d[3] = 255;
            }
        }
    }
}

/// <summary>Stands in for the native LocalFree that YUY2_Format calls on its pixel buffers
/// (allocated here with Marshal.AllocHGlobal).</summary>
internal static unsafe class NativeFunctions
{
    public static void LocalFree(void* p)
    {
        Marshal.FreeHGlobal((System.IntPtr)p);
    }
}
