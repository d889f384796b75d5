/*
 * Builds small image files in memory and checks that IRSDKFactory picks the matching format by
 * content and that each format opens with the expected size and pixels. The files are a plain
 * JPEG, a PPM, a 16-bit grey PNG wrapped in an FFF container, and that FFF embedded in a JPEG; the
 * helpers nest, with Png feeding Fff and Fff feeding JpegFff. Further cases check YUY2Frame
 * copying into a destination with a different stride, saving to a read-only stream and loading
 * from an offset.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using ImgProc.Helpers;
using ImgProc.ValvobexFileFormat;
using Valvobex.Cronos.IR.Formats;
using Xunit;

public class FormatTests
{
    static byte[] Jpeg()
    {
        using (var bmp = new Bitmap(16, 8))
        using (var g = Graphics.FromImage(bmp))
        using (var ms = new MemoryStream())
        {
            // One flat colour, so after lossy JPEG coding a pixel stays near (200, 30, 40), which
            // the range checks below allow for.
            g.Clear(Color.FromArgb(200, 30, 40));
            bmp.Save(ms, ImageFormat.Jpeg);
            return ms.ToArray();
        }
    }

    static byte[] Ppm()
    {
        // A P6 header with a comment line, 3x2 pixels and maximum 255, followed by six raw RGB
        // triples.
        var head = Encoding.ASCII.GetBytes("P6\n# test\n3 2\n255\n");
        // Pixel i is (i x 40, 7, 200), so pixel 4, at row 1 column 1, is (160, 7, 200).
        var rgb = Enumerable.Range(0, 6).SelectMany(i => new byte[] { (byte)(i * 40), 7, 200 }).ToArray();
        return head.Concat(rgb).ToArray();
    }

    /// <summary>
    /// Writes the int most significant byte first, as the PNG length and size fields are laid out.
    /// </summary>
    static byte[] Be(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

    static byte[] Chunk(string type, byte[] data)
    {
        // The chunk is laid out as length, type and data, then four zero bytes in the CRC field.
        return Be(data.Length).Concat(Encoding.ASCII.GetBytes(type)).Concat(data).Concat(new byte[4]).ToArray();
    }

    /// <summary>A 16-bit grey PNG of the given samples, rows filtered with "Up".</summary>
    static byte[] Png(int w, int h, ushort[] samples)
    {
        var rows = new byte[h * (w * 2 + 1)];
        for (int y = 0; y < h; y++)
        {
            // Each row starts with its filter byte, here 2, followed by two bytes per sample with
            // the high byte first.
            rows[y * (w * 2 + 1)] = 2;
            for (int x = 0; x < w; x++)
                for (int b = 0; b < 2; b++)
                {
                    byte cur = (byte)(b == 0 ? samples[y * w + x] >> 8 : samples[y * w + x]);
                    byte up = y == 0 ? (byte)0 : (byte)(b == 0 ? samples[(y - 1) * w + x] >> 8 : samples[(y - 1) * w + x]);
                    // The byte cast wraps the difference. For 4000 below 1000, the high bytes give
                    // 15 - 3 = 12, and the low bytes give 160 - 232 = -72, stored as 184.
                    rows[y * (w * 2 + 1) + 1 + x * 2 + b] = (byte)(cur - up);
                }
        }
        var z = new MemoryStream();
        // The deflate data is framed as a zlib stream, with two header bytes before it and a
        // four-byte zero trailer after it.
        z.WriteByte(0x78); z.WriteByte(0x01);
        // leaveOpen keeps z usable after the DeflateStream is disposed, and that disposal flushes
        // the compressed data into it.
        using (var d = new DeflateStream(z, CompressionMode.Compress, true)) d.Write(rows, 0, rows.Length);
        z.Write(new byte[4], 0, 4);
        // Width and height come first, then bit depth 16 and zeros for colour type and the
        // compression, filter and interlace methods.
        var ihdr = Be(w).Concat(Be(h)).Concat(new byte[] { 16, 0, 0, 0, 0 }).ToArray();
        return new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }.Concat(Chunk("IHDR", ihdr)).Concat(Chunk("IDAT", z.ToArray())).Concat(Chunk("IEND", new byte[0])).ToArray();
    }

    static readonly ushort[] Signal = { 1000, 1200, 900, 4000, 1500, 2000 };

    /// <summary>
    /// An FFF file made with 009's header and index structs: a PNG pixel record and an empty
    /// basic-data record (JpgUtility takes pixels and basic data together as a radiometric JPEG).
    /// </summary>
    static byte[] Fff()
    {
        byte[] png = Png(3, 2, Signal);
        int headerSize = StructSize<ValvobexFileHeader>.Size, indexSize = StructSize<ValvobexFileIndex>.Size;
        // The index table starts right after the header and holds two entries.
        var header = new ValvobexFileHeader { identifier = Encoding.ASCII.GetBytes("FFF\0"), ByteOrder = ValvobexFileHeader.LittleEndianMark, Version = 100, IndexOffset = (uint)headerSize, NumUsedIndex = 2 };
        var index = new ValvobexFileIndex { Tag = 1, SubTag = (ushort)PIXELS_SUBTAG_T.FFF_Pixels_PNG, Version = 100, DataOffset = (uint)(headerSize + 2 * indexSize), DataSize = (uint)png.Length, Reserved = new byte[16] };
        // The basic-data record has no size and points just past the PNG, at the end of the file.
        var basic = new ValvobexFileIndex { Tag = 32, Version = 100, DataOffset = index.DataOffset + index.DataSize, Reserved = new byte[16] };
        return StructWriter<ValvobexFileHeader>.ToByteArray(header).Concat(StructWriter<ValvobexFileIndex>.ToByteArray(index))
            .Concat(StructWriter<ValvobexFileIndex>.ToByteArray(basic)).Concat(png).ToArray();
    }

    /// <summary>A JPEG carrying the FFF in an APP1 segment headed "Valvobex".</summary>
    static byte[] JpegFff()
    {
        byte[] jpg = Jpeg(), fff = Fff();
        var seg = Encoding.ASCII.GetBytes("Valvobex").Concat(new byte[] { 1, 0, 0, 0 }).Concat(fff).ToArray();
        // The segment length counts its own two length bytes as well as the payload.
        int len = seg.Length + 2;
        var app = new byte[] { 0xFF, 0xE1, (byte)(len >> 8), (byte)len }.Concat(seg);
        // The APP1 segment is placed right after the JPEG's first two bytes, ahead of its other
        // segments.
        return jpg.Take(2).Concat(app).Concat(jpg.Skip(2)).ToArray();
    }

    [Theory]
    [InlineData("fff", "IR;FFF", typeof(IRSDK_Format))]
    [InlineData("jpgfff", "IR;JPEGFFF", typeof(JPEGFFF_Format))]
    [InlineData("jpg", "Visual;JPEG_PLAIN", typeof(JPEG_Format))]
    [InlineData("ppm", "Visual;PPM_ARGB32", typeof(PPM_Format))]
    [InlineData("none", null, null)]
    public void FactoryPicksFormatByContent(string kind, string idEnd, Type type)
    {
        // none is three bytes that no format recognises, so Create returns null.
        byte[] data = kind == "fff" ? Fff() : kind == "jpgfff" ? JpegFff() : kind == "jpg" ? Jpeg() : kind == "ppm" ? Ppm() : new byte[] { 1, 2, 3 };
        var factory = new IRSDKFactory();
        IFormat format = factory.Create(new MemoryStream(data));
        if (type == null) { Assert.Null(format); return; }
        Assert.IsType(type, format);
        Assert.EndsWith(idEnd, format.Identity);
    }

    [Fact]
    public void PluginListsExtensionsFromItsResource()
    {
        var plugin = new FormatPlugin();
        Assert.Contains(".ppm", plugin.SingleFrameExtensions);
        Assert.Contains(".jpg", plugin.SingleFrameExtensions);
        Assert.Contains(".seq", plugin.MultiFrameExtensions);
        Assert.Equal(16, plugin.Identifiers.Length);
    }

    [Fact]
    public void VisualJpegOpensWithSizeAndPixels()
    {
        IFormat format = new IRSDKFactory().Create(new MemoryStream(Jpeg()));
        // Open is given a fresh stream rather than the one Create read from.
        format.Open(new MemoryStream(Jpeg()));
        IPixels pixels = format.Frame;
        Assert.Equal(16, pixels.Width);
        Assert.Equal(8, pixels.Height);
        // Reads row 4, column 5 as one 32-bit pixel, which Color.FromArgb(int) takes as ARGB.
        int bgra = Marshal.ReadInt32(pixels.PixelData, pixels.Stride * 4 + 5 * 4);
        Color c = Color.FromArgb(bgra);
        Assert.InRange(c.R, 190, 210); Assert.InRange(c.G, 20, 40); Assert.InRange(c.B, 30, 50);
    }

    [Fact]
    public void PpmFrameOpensWithSizeAndPixels()
    {
        var format = new PPM_Format("C82BADA1-ADDC-45bf-951E-EA5FE64FB294;Visual;PPM_ARGB32");
        format.Open(new MemoryStream(Ppm()));
        IPixels pixels = format.Frame;
        Assert.Equal(3, pixels.Width);
        Assert.Equal(2, pixels.Height);
        Color c = Color.FromArgb(Marshal.ReadInt32(pixels.PixelData, pixels.Stride + 4 * 1)); // pixel 4
        Assert.Equal(Color.FromArgb(255, 160, 7, 200), c);
    }

    [Fact]
    public void PpmFormatRefusesOtherContent()
    {
        var format = new PPM_Format("id");
        Assert.Throws<NotSupportedException>(() => format.Open(new MemoryStream(Jpeg())));
    }

    [Fact]
    public void FffOpensWithGeometryAndRawSignalButNoTemperatures()
    {
        IFormat format = new IRSDKFactory(true).Create(IrImageType.Fff);
        format.Open(new MemoryStream(Fff()));
        IFrame frame = format.Frame;
        Assert.Equal(3, frame.Width);
        Assert.Equal(2, frame.Height);
        var samples = new short[6];
        Marshal.Copy(frame.PixelData, samples, 0, 6);
        // PixelData holds the raw 16-bit signal in PNG sample order, read here as shorts and cast
        // back for comparison.
        Assert.Equal(Signal, samples.Select(s => (ushort)s).ToArray());
        var rad = (IRadiometric)frame;
        Assert.Equal(900, rad.Min);
        Assert.Equal(4000, rad.Max);
        // Min and Max come from the signal (900 and 4000), but with an empty basic-data record a
        // temperature at a point throws NotSupportedException.
        Assert.Throws<NotSupportedException>(() => rad.GetValue(new Point(1, 1)));
    }

    [Fact]
    public void JpegFffOpensTheEmbeddedFff()
    {
        IFormat format = new IRSDKFactory(true).Create(IrImageType.JpgFff);
        format.Open(new MemoryStream(JpegFff()));
        Assert.Equal(3, format.Frame.Width);
        Assert.Equal(2, format.Frame.Height);
    }

    /// <summary>A 32-bit destination whose rows are padded by 4 bytes.</summary>
    sealed class PaddedPixels : IPixels
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        /// <summary>
        /// Each row has four bytes of padding, so row n starts 4n bytes later than in a packed
        /// 32-bit image.
        /// </summary>
        public int Stride { get { return Width * 4 + 4; } }
        public IntPtr PixelData { get; private set; }
        public Valvobex.Cronos.IR.Formats.PixelFormat PixelFormat { get { return Valvobex.Cronos.IR.Formats.PixelFormat.Format32bppArgb; } }
        public uint PixelMask { get { return uint.MaxValue; } }
        /// <summary>
        /// Memory exists only after SetSize, so CopyTo has to size this destination before writing
        /// into it.
        /// </summary>
        public void SetSize(int width, int height) { Width = width; Height = height; PixelData = Marshal.AllocHGlobal(Stride * height); }
        public void LockPixelData() { }
        public void UnlockPixelData() { }
        public void Attach(IPixels pix) { }
        public void Detach() { }
    }

    [Fact]
    public void Yuy2FrameCopiesRowsAtTheDestinationStride()
    {
        var frame = new YUY2Frame(new ImageSync());
        frame.SetSize(2, 2);
        // Writes 1 to 4 as packed rows of two 4-byte pixels, so source row 1 starts with 3 at byte
        // 8.
        for (int i = 0; i < 4; i++) Marshal.WriteInt32(frame.PixelData, i * 4, i + 1);
        var dst = new PaddedPixels();
        frame.CopyTo(dst);
        Assert.Equal(3, Marshal.ReadInt32(dst.PixelData, dst.Stride)); // first pixel of row 1
    }

    [Fact]
    public void Yuy2FrameCopiesThePixelsAttachedToIt()
    {
        var frame = new YUY2Frame(new ImageSync());
        frame.SetSize(1, 1);
        var attached = new PaddedPixels();
        attached.SetSize(2, 2);
        Marshal.WriteInt32(attached.PixelData, attached.Stride, 7);
        // The frame itself is 1x1. After Attach, CopyTo is expected to take both size and pixels
        // from the attached 2x2 source.
        frame.Attach(attached);
        var dst = new PaddedPixels();
        frame.CopyTo(dst);
        Assert.Equal(2, dst.Height);
        Assert.Equal(7, Marshal.ReadInt32(dst.PixelData, dst.Stride));
    }

    [Fact]
    public void FffSavedToAReadOnlyStreamReportsTheFailure()
    {
        IFormat format = new IRSDKFactory(true).Create(IrImageType.Fff);
        format.Open(new MemoryStream(Fff()));
        Assert.NotNull(format.Frame);
        // The stream is created with writable false, so Save reports NotSupportedException even
        // with a null bitmap.
        Assert.Throws<NotSupportedException>(() => format.Save(new MemoryStream(new byte[0], false), (Bitmap)null));
    }

    [Fact]
    public void JpegFffLoadsFromAnOffsetInTheBuffer()
    {
        byte[] data = new byte[100].Concat(JpegFff()).ToArray();
        IFormat format = new IRSDKFactory(true).Create(IrImageType.JpgFff);
        // Load gets the whole buffer, an offset of 100 and the length of the JPEG that follows it.
        format.Load(data, 100, data.Length - 100);
        Assert.Equal(3, format.Frame.Width);
    }
}
