/*
 * Checks how thermal image files are recognised and taken apart, using byte streams built in
 * memory. Fff writes a minimal header and index in either byte order. Jpeg wraps such a block in
 * an APP1 segment between an APP0 segment and a table, so the cases differ only in the parts under
 * test. The theory data pairs each image with its expected type and radiometric flag. The tests
 * also check that identification restores the stream position, and that a stream that cannot seek
 * is first copied into one that can be rewound.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ImgProc;
using ImgProc.Helpers;
using ImgProc.ValvobexFileFormat;
using Xunit;

namespace Valvobex.Cronos.IR.Formats.Tests
{
    public class ImageIdentifierTests
    {
        private const ushort PixelsTag = 1;
        private const ushort BasicDataTag = 32;

        /// <summary>
        /// Appends the low 16 bits of v, high byte first when big is set: 0x0120 gives 01 20,
        /// otherwise 20 01.
        /// </summary>
        private static void Put16(List<byte> b, int v, bool big)
        {
            b.AddRange(big ? new[] { (byte)(v >> 8), (byte)v } : new[] { (byte)v, (byte)(v >> 8) });
        }

        private static void Put32(List<byte> b, int v, bool big)
        {
            // BitConverter gives the host's byte order, and the reversal when big is set puts the
            // high byte first on a little-endian host.
            var bytes = BitConverter.GetBytes(v);
            if (big) Array.Reverse(bytes);
            b.AddRange(bytes);
        }

        /// <summary>FFF header (20 bytes) followed by one 32-byte index entry per tag.</summary>
        private static byte[] Fff(bool big, params ushort[] tags)
        {
            // The header is a 4-byte signature, a 2-byte byte-order mark (II or MM), a 16-bit zero
            // and three 32-bit values, the last of them the entry count. That is 20 bytes in all.
            var b = new List<byte>(Encoding.ASCII.GetBytes("FFF\0"));
            b.AddRange(Encoding.ASCII.GetBytes(big ? "MM" : "II"));
            Put16(b, 0, big);
            Put32(b, 100, big);
            Put32(b, 20, big);
            Put32(b, tags.Length, big);
            foreach (var tag in tags)
            {
                // Each entry is the tag, a 16-bit zero, three 32-bit values and 16 zero bytes, 32
                // bytes in all. Only the tag differs between entries.
                Put16(b, tag, big);
                Put16(b, 0, big);
                Put32(b, 100, big);
                Put32(b, 0, big);
                Put32(b, 0, big);
                b.AddRange(new byte[16]);
            }
            return b.ToArray();
        }

        private static void Segment(List<byte> b, byte marker, byte[] payload)
        {
            b.Add(0xFF);
            b.Add(marker);
            // A JPEG segment length is big-endian and counts its own two bytes but not the marker,
            // so a 14-byte payload gives 00 10.
            b.Add((byte)((payload.Length + 2) >> 8));
            b.Add((byte)(payload.Length + 2));
            b.AddRange(payload);
        }

        /// <summary>A JPEG with an APP0 segment, optionally an APP1 FFF segment, and a table.</summary>
        private static byte[] Jpeg(byte[] fff)
        {
            // Start-of-image marker; the matching end-of-image marker closes the stream below.
            var b = new List<byte> { 0xFF, 0xD8 };
            Segment(b, 0xE0, Encoding.ASCII.GetBytes("JFIF\0\u0001\u0001\0\0\u0001\0\u0001\0\0"));
            if (fff != null)
            {
                // The APP1 payload is the FFF identifier, then the four bytes 1, 0, 0, 0, then the
                // FFF block itself.
                var payload = new List<byte>(Encoding.ASCII.GetBytes(JpgFffHeader.Identifier)) { 1, 0, 0, 0 };
                payload.AddRange(fff);
                Segment(b, 0xE1, payload.ToArray());
            }
            // A zero-filled 65-byte DQT segment, the size of one 8-bit quantisation table, follows
            // the APP segments.
            Segment(b, 0xDB, new byte[65]);
            b.AddRange(new byte[] { 0xFF, 0xD9 });
            return b.ToArray();
        }

        /// <summary>
        /// A JPEG counts as JpgFff only when its FFF block indexes both the pixel and basic-data
        /// tags, in either order and byte order. A bare FFF block is Fff and radiometric even with
        /// no entries, and a text image is Unknown.
        /// </summary>
        public static IEnumerable<object[]> Images()
        {
            yield return new object[] { Jpeg(null), ThermalImageType.Jpg, false };
            yield return new object[] { Jpeg(Fff(false, PixelsTag, BasicDataTag)), ThermalImageType.JpgFff, true };
            yield return new object[] { Jpeg(Fff(true, BasicDataTag, PixelsTag)), ThermalImageType.JpgFff, true };
            yield return new object[] { Jpeg(Fff(false, BasicDataTag)), ThermalImageType.Jpg, false };
            yield return new object[] { Fff(false, PixelsTag, BasicDataTag), ThermalImageType.Fff, true };
            yield return new object[] { Fff(true), ThermalImageType.Fff, true };
            yield return new object[] { Encoding.ASCII.GetBytes("P6\n2 2\n255\n0000"), ThermalImageType.Unknown, false };
        }

        [Theory]
        [MemberData(nameof(Images))]
        public void Image_type_is_read_from_the_start_and_the_position_kept(byte[] data, ThermalImageType expected, bool radiometric)
        {
            var stream = new MemoryStream(data);
            // Starting mid-stream shows that identification reads from the beginning and then
            // restores position 3.
            stream.Position = 3;

            Assert.Equal(expected, ImageIdentifier.GetImageType(stream));
            Assert.Equal(3, stream.Position);
            Assert.Equal(radiometric, ImageIdentifier.IsRadiometricImage(stream));
            Assert.Equal(3, stream.Position);
        }

        /// <summary>
        /// IsRadiometricJpg separates cases that GetImageType reports as plain Jpg. An FFF block
        /// with only the basic-data tag gives MultiPart, and one with neither tag gives
        /// JpgAppended.
        /// </summary>
        [Theory]
        [InlineData(new ushort[] { BasicDataTag }, ThermalImageType.MultiPart)]
        [InlineData(new ushort[] { 2, 3 }, ThermalImageType.JpgAppended)]
        public void Jpeg_with_incomplete_fff_payload_is_told_apart(ushort[] tags, ThermalImageType expected)
        {
            Assert.Equal(expected, JpgUtility.IsRadiometricJpg(new MemoryStream(Jpeg(Fff(false, tags)))));
        }

        [Fact]
        public void Fff_payload_is_extracted_from_the_jpeg()
        {
            byte[] fff = Fff(false, PixelsTag, BasicDataTag);

            // The result is the bare FFF block, without the identifier and the four bytes after
            // it, rewound to position 0.
            var payload = (MemoryStream)JpgUtility.ExtractFff(new MemoryStream(Jpeg(fff)));

            Assert.Equal(fff, payload.ToArray());
            Assert.Equal(0, payload.Position);
        }

        /// <summary>
        /// Position and Length throw, so any code that uses them instead of just reading forward
        /// fails the test.
        /// </summary>
        private sealed class ForwardOnlyStream : MemoryStream
        {
            public ForwardOnlyStream(byte[] data) : base(data) { }
            public override bool CanSeek => false;
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override long Length => throw new NotSupportedException();
        }

        [Fact]
        public void Stream_that_cannot_seek_is_copied_and_rewound_for_identification()
        {
            byte[] data = Jpeg(null);

            Stream copy = StreamUtility.CreateStreamWithMinimumCapacityIfNeeded(new ForwardOnlyStream(data));

            Assert.Equal(0, copy.Position);
            Assert.Equal(data, ((MemoryStream)copy).ToArray());
            Assert.Equal(ThermalImageType.Jpg, ImageIdentifier.GetImageType(copy));
        }
    }
}
