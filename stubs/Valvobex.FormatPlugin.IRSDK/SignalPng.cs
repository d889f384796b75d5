// Part of the stand-ins that write FFF pixel records: the imaging engine's FFF writer
// (FffImageWriter.cs, compiled into 046) and the emulated camera of stubs/VALVOBEXCameraAdapter,
// whose project compiles this file too. A raw 16-bit signal as a PNG: 16-bit grey, rows
// unfiltered, one IDAT chunk.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

internal static class SignalPng
{
    /// <summary>The PNG of width x height samples, sample(x, y) each.</summary>
    public static byte[] Encode(int width, int height, Func<int, int, ushort> sample)
    {
        int stride = width * 2;
        byte[] rows = new byte[(stride + 1) * height];
        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++)
            {
                ushort value = sample(x, y);
                rows[y * (stride + 1) + 1 + x * 2] = (byte)(value >> 8);
                rows[y * (stride + 1) + 2 + x * 2] = (byte)value;
            }
        MemoryStream zlib = new MemoryStream();
        zlib.Write(new byte[] { 0x78, 0x01 }, 0, 2);
        using (DeflateStream deflater = new DeflateStream(zlib, CompressionMode.Compress, true))
            deflater.Write(rows, 0, rows.Length);
        uint a = 1, b = 0;
        foreach (byte r in rows)
        {
            a = (a + r) % 65521;
            b = (b + a) % 65521;
        }
        zlib.Write(BigEndian((b << 16) | a), 0, 4);
        MemoryStream png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
        byte[] ihdr = new byte[13];
        BigEndian((uint)width).CopyTo(ihdr, 0);
        BigEndian((uint)height).CopyTo(ihdr, 4);
        ihdr[8] = 16;
        Chunk(png, "IHDR", ihdr);
        Chunk(png, "IDAT", zlib.ToArray());
        Chunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }

    /// <summary>Length, type, data and the CRC-32 of type and data.</summary>
    private static void Chunk(Stream png, string type, byte[] data)
    {
        byte[] body = new byte[4 + data.Length];
        Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
        data.CopyTo(body, 4);
        uint crc = 0xFFFFFFFF;
        foreach (byte d in body)
            for (int k = 0, c = d; k < 8; k++, c >>= 1)
                crc = (crc >> 1) ^ (((crc ^ (uint)c) & 1) != 0 ? 0xEDB88320u : 0u);
        png.Write(BigEndian((uint)data.Length), 0, 4);
        png.Write(body, 0, body.Length);
        png.Write(BigEndian(~crc), 0, 4);
    }

    private static byte[] BigEndian(uint value)
    {
        return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
    }
}
