/*
 * Builds image bytes in memory for the image tests. These are a 16-bit greyscale PNG of the Signal
 * values, an FFF file that wraps that PNG, a JPEG carrying that FFF and a three-colour palette
 * file. Fff lays out a header, two index entries and the PNG in that order, with offsets computed
 * from the struct sizes. RadiometricJpeg embeds Fff's bytes, so both rest on Png and on Width,
 * Height and Signal.
 */
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using ImgProc.Helpers;
using ImgProc.ValvobexFileFormat;
using Valvobex.Cronos.IR;

namespace Valvobex.Atlas.Image.Tests
{
    /// <summary>An FFF made with 009's header and index structs: a PNG pixel record and an empty basic-data record.</summary>
    internal static class TestImages
    {
        /// <summary>
        /// Twelve samples, row-major for Width x Height = 4 x 3; sample (x, y) is Signal[y * 4 +
        /// x], so row 1 starts with 1500.
        /// </summary>
        public static readonly ushort[] Signal = { 1000, 1200, 900, 4000, 1500, 2000, 2500, 3000, 3500, 1100, 1300, 1700 };
        public const int Width = 4, Height = 3;

        /// <summary>Writes a palette file of three colours (black, red, white) into dir and gives its path.</summary>
        public static string ThreeColourPalette(string dir)
        {
            // Builds on the Iron palette but clears its colours, so the written definition has
            // exactly black, pure red and white.
            var source = new Valvobex.Cronos.Palette(Valvobex.Cronos.Palettes.Iron);
            source.PaletteColors.Clear();
            source.PaletteColors.AddRange(new[] { Color.Black, Color.FromArgb(255, 0, 0), Color.White });
            string path = Path.Combine(dir, "three.pal");
            using (var stream = File.Create(path))
            {
                PaletteLoaderFFF.WritePaletteDefinition(stream, source);
            }
            return path;
        }

        /// <summary>
        /// Big-endian: 0x01020304 gives bytes 1, 2, 3, 4.
        /// </summary>
        private static byte[] Be(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

        private static byte[] Chunk(string type, byte[] data)
        {
            // A PNG chunk: a four-byte length of the data only, the four-letter type, the data,
            // then a four-byte CRC field written as zeros.
            return Be(data.Length).Concat(Encoding.ASCII.GetBytes(type)).Concat(data).Concat(new byte[4]).ToArray();
        }

        /// <summary>A 16-bit grey PNG (rows unfiltered).</summary>
        private static byte[] Png(int w, int h, ushort[] samples)
        {
            // Each row is one filter byte (0, no filter) followed by two bytes per sample, so a
            // 4-wide row takes 9 bytes and the image 27.
            var rows = new byte[h * (w * 2 + 1)];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    // High byte first: 1200 is 0x04B0, stored as 4 then 176.
                    rows[y * (w * 2 + 1) + 1 + x * 2] = (byte)(samples[y * w + x] >> 8);
                    rows[y * (w * 2 + 1) + 2 + x * 2] = (byte)samples[y * w + x];
                }
            var z = new MemoryStream();
            // A two-byte zlib header precedes the raw deflate data, and four zero bytes fill the
            // Adler-32 slot after it.
            z.WriteByte(0x78); z.WriteByte(0x01);
            // leaveOpen keeps z usable after the deflater is disposed, and disposing it flushes
            // the compressed bytes into z.
            using (var d = new DeflateStream(z, CompressionMode.Compress, true)) d.Write(rows, 0, rows.Length);
            z.Write(new byte[4], 0, 4);
            // Width, height, bit depth 16, colour type 0 (greyscale), then default compression and
            // filter methods and no interlace.
            var ihdr = Be(w).Concat(Be(h)).Concat(new byte[] { 16, 0, 0, 0, 0 }).ToArray();
            // The standard eight-byte PNG signature, then IHDR, IDAT and an empty IEND.
            return new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }.Concat(Chunk("IHDR", ihdr)).Concat(Chunk("IDAT", z.ToArray())).Concat(Chunk("IEND", new byte[0])).ToArray();
        }

        /// <summary>A 4x3 JPEG (System.Drawing) with Fff() in one APP1 segment after its start marker.</summary>
        public static byte[] RadiometricJpeg()
        {
            var jpeg = new MemoryStream();
            using (var bitmap = new Bitmap(Width, Height)) bitmap.Save(jpeg, System.Drawing.Imaging.ImageFormat.Jpeg);
            // The APP1 payload is the identifier text, four bytes 1, 0, 0, 0, then the whole FFF.
            byte[] payload = Encoding.ASCII.GetBytes(JpgFffHeader.Identifier).Concat(new byte[] { 1, 0, 0, 0 }).Concat(Fff()).ToArray();
            // A JPEG segment length counts its own two bytes, so it is payload length plus 2,
            // big-endian; the payload must stay under 65534 bytes to fit.
            byte[] segment = { 0xFF, 0xE1, (byte)((payload.Length + 2) >> 8), (byte)(payload.Length + 2) };
            // Take(2) keeps the start-of-image marker first, so the APP1 segment becomes the first
            // segment.
            return jpeg.ToArray().Take(2).Concat(segment).Concat(payload).Concat(jpeg.ToArray().Skip(2)).ToArray();
        }

        public static byte[] Fff()
        {
            byte[] png = Png(Width, Height, Signal);
            // Offsets come from marshalled struct sizes: the index follows the header, and the PNG
            // follows both index entries.
            int headerSize = StructSize<ValvobexFileHeader>.Size, indexSize = StructSize<ValvobexFileIndex>.Size;
            var header = new ValvobexFileHeader { identifier = Encoding.ASCII.GetBytes("FFF\0"), ByteOrder = ValvobexFileHeader.LittleEndianMark, Version = 100, IndexOffset = (uint)headerSize, NumUsedIndex = 2 };
            var pixels = new ValvobexFileIndex { Tag = 1, SubTag = (ushort)PIXELS_SUBTAG_T.FFF_Pixels_PNG, Version = 100, DataOffset = (uint)(headerSize + 2 * indexSize), DataSize = (uint)png.Length, Reserved = new byte[16] };
            // No DataSize is set, so the basic-data record is empty and points just past the PNG
            // at the end of the file.
            var basic = new ValvobexFileIndex { Tag = 32, Version = 100, DataOffset = pixels.DataOffset + pixels.DataSize, Reserved = new byte[16] };
            return StructWriter<ValvobexFileHeader>.ToByteArray(header).Concat(StructWriter<ValvobexFileIndex>.ToByteArray(pixels))
                .Concat(StructWriter<ValvobexFileIndex>.ToByteArray(basic)).Concat(png).ToArray();
        }
    }
}
