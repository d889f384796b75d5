using System;
using System.Runtime.InteropServices;
using Valvobex.Cronos.ImageProcessing;

/// <summary>
/// Module-level functions of this assembly: the colour tables, the AGC object and its isotherm
/// pass, written in managed code. Blocks come from the process heap (Marshal.AllocHGlobal).
/// </summary>
internal static class Module1
{
    internal static unsafe void* @new(ulong size)
    {
        return Marshal.AllocHGlobal((IntPtr)(long)size).ToPointer();
    }

    internal static unsafe void delete(void* p, ulong size)
    {
        if (p != null)
            Marshal.FreeHGlobal(new IntPtr(p));
    }

    internal static unsafe int* alloc_color_table(int count)
    {
        return (int*)Marshal.AllocHGlobal(count * 4).ToPointer();
    }

    internal static unsafe void clear_color_table(int* table, int count)
    {
        for (int i = 0; i < count; i++)
            table[i] = 0;
    }

    internal static unsafe void copy_color_table(int* src, int* dst, int count)
    {
        for (int i = 0; i < count; i++)
            dst[i] = src[i];
    }

    internal static unsafe void free_color_table(int* table)
    {
        Marshal.FreeHGlobal(new IntPtr(table));
    }

    /// <summary>Constructs the AGC object in the block from @new.</summary>
    internal static unsafe Agc* create_color_agc(Agc* p)
    {
        p->State = GCHandle.ToIntPtr(GCHandle.Alloc(new ColorAgc()));
        p->Reserved = IntPtr.Zero;
        return p;
    }

    internal static unsafe void destroy_color_agc(Agc* p)
    {
        if (p->State != IntPtr.Zero)
        {
            GCHandle.FromIntPtr(p->State).Free();
            p->State = IntPtr.Zero;
        }
    }

    internal static unsafe ColorAgc agc_of(Agc* p)
    {
        return (ColorAgc)GCHandle.FromIntPtr(p->State).Target;
    }

    internal static unsafe void or_create_agc(Agc* agc, ushort* src, uint srcStride, byte* dst, uint dstStride, byte* scale, uint width, uint height)
    {
        agc_of(agc).Create(src, (int)srcStride, dst, (int)dstStride, scale, (int)width, (int)height);
    }

    internal static unsafe void or_agc_set_color_distribution(Agc* agc, int colorDistribution)
    {
        agc_of(agc).ColorDistribution = (Valvobex.Cronos.IR.ColorDistribution)colorDistribution;
    }

    /// <summary>
    /// Writes the LUT colour of each 16-bit source pixel over the BGRA destination; LUT entries of
    /// 0 (cleared) leave the pixel as it is.
    /// </summary>
    internal static unsafe void or_color_agc_apply_isotherm_lut(Agc* agc, byte* src, uint srcStride, byte* dst, uint dstStride, tagRGBQUAD* lut, uint width, uint height)
    {
        if (lut == null)
            return;
        for (uint y = 0; y < height; y++)
        {
            ushort* s = (ushort*)(src + y * srcStride);
            tagRGBQUAD* d = (tagRGBQUAD*)(dst + y * dstStride);
            for (uint x = 0; x < width; x++)
            {
                tagRGBQUAD c = lut[s[x]];
                if (*(int*)&c != 0)
                    d[x] = c;
            }
        }
    }
}

/// <summary>A BGRA colour as laid out in memory.</summary>
internal struct tagRGBQUAD
{
    public byte rgbBlue;
    public byte rgbGreen;
    public byte rgbRed;
    public byte rgbReserved;
}
