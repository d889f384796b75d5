/*
 * Tests palette lookup and the two palette file readers. PaletteFromId is checked for
 * case-insensitive names and for a fallback to one shared Gray instance. The FFF loader is checked
 * by writing a palette and reading it back, and the ptf loader by parsing short texts. The failing
 * reads must return false and leave the output palette null; two of them also check that the
 * stream is back at 0.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using Xunit;

namespace Valvobex.Cronos.IR.Formats.Tests
{
    public class PaletteTests
    {
        /// <summary>
        /// Names match regardless of case ("gray" gives "Gray"), and an unknown name falls back to
        /// Gray. The returned palette keeps the canonical identifier, spaces included.
        /// </summary>
        [Theory]
        [InlineData("Iron", "Iron")]
        [InlineData("Rainbow HC", "Rainbow HC")]
        [InlineData("Gray", "Gray")]
        [InlineData("gray", "Gray")]
        [InlineData("NoSuchPalette", "Gray")]
        public void PaletteFromId_returns_named_palette_or_gray(string id, string expected)
        {
            Palette palette = Palettes.PaletteFromId(id);

            Assert.Equal(expected, palette.PaletteIdentifier);
            Assert.NotEmpty(palette.PaletteColors);
        }

        [Fact]
        public void Unknown_id_gives_the_shared_gray_instance()
        {
            Assert.Same(Palettes.PaletteFromId("Gray"), Palettes.PaletteFromId("unknown"));
        }

        /// <summary>
        /// Channels may differ by up to 2 after a write and read; alpha is not compared.
        /// </summary>
        private static void AssertClose(Color expected, Color actual)
        {
            Assert.True(System.Math.Abs(expected.R - actual.R) <= 2 && System.Math.Abs(expected.G - actual.G) <= 2 && System.Math.Abs(expected.B - actual.B) <= 2,
                string.Format("expected {0}, got {1}", expected, actual));
        }

        [Fact]
        public void Palette_file_written_reads_back_with_the_same_colours()
        {
            // Colours and three settings are set by hand. The special colours left unassigned keep
            // their defaults and are still compared after the round trip.
            var palette = new Palette(Palettes.Iron);
            palette.PaletteColors.AddRange(new[] { Color.Red, Color.Lime, Color.Blue, Color.White, Color.FromArgb(200, 100, 50) });
            palette.SpecialColorOverflow = Color.FromArgb(250, 20, 20);
            palette.SpecialColorBelowSpan = Color.FromArgb(10, 10, 200);
            palette.Stretch = 3;
            palette.Method = 2;
            var stream = new MemoryStream();

            PaletteLoaderFFF.WritePaletteDefinition(stream, palette);
            stream.Position = 0;
            Palette read = null;
            // The reader creates the palette and hands it back through the ref argument.
            Assert.True(PaletteLoaderFFF.ReadPaletteDefinition(stream, ref read));

            Assert.Equal("Iron", read.PaletteIdentifier);
            Assert.Equal(palette.PaletteVersion, read.PaletteVersion);
            Assert.Equal(3, read.Stretch);
            Assert.Equal(2, read.Method);
            Assert.Equal(palette.PaletteColors.Count, read.PaletteColors.Count);
            for (int i = 0; i < palette.PaletteColors.Count; i++)
            {
                AssertClose(palette.PaletteColors[i], read.PaletteColors[i]);
            }
            AssertClose(palette.SpecialColorOverflow, read.SpecialColorOverflow);
            AssertClose(palette.SpecialColorUnderflow, read.SpecialColorUnderflow);
            AssertClose(palette.SpecialColorAboveSpan, read.SpecialColorAboveSpan);
            AssertClose(palette.SpecialColorBelowSpan, read.SpecialColorBelowSpan);
            AssertClose(palette.SpecialColorIsotherm1, read.SpecialColorIsotherm1);
            AssertClose(palette.SpecialColorIsotherm2, read.SpecialColorIsotherm2);
        }

        [Fact]
        public void Text_without_version_tag_is_not_a_palette_file()
        {
            // Text shaped like a palette file but lacking the version tag must be refused without
            // consuming the stream.
            var stream = new MemoryStream(Encoding.ASCII.GetBytes("[palette]\n1, 2, 3\n"));
            Palette read = null;

            Assert.False(PaletteLoaderFFF.ReadPaletteDefinition(stream, ref read));
            Assert.Null(read);
            Assert.Equal(0, stream.Position);
        }

        [Fact]
        public void Ptf_file_is_read_with_special_colours_first()
        {
            // After the comment line, the header 7,2 is followed by seven special colours and then
            // the two palette colours. The last two lines show that commas with spaces and tabs
            // both separate channels.
            string text = "# test palette\n7,2\n"
                + "1,1,1\n2,2,2\n3,3,3\n4,4,4\n5,5,5\n6,6,6\n7,7,7\n"
                + "10, 20, 30\n40\t50\t60\n";
            var stream = new MemoryStream(Encoding.ASCII.GetBytes(text));
            Palette read = null;

            Assert.True(PaletteLoaderIrja.ReadPaletteDefinition(stream, ref read));

            // Special colours are read in this order: isotherm 1, isotherm 2, default measurement,
            // below span, above span, underflow, overflow.
            Assert.Equal(Color.FromArgb(1, 1, 1), read.SpecialColorIsotherm1);
            Assert.Equal(Color.FromArgb(2, 2, 2), read.SpecialColorIsotherm2);
            Assert.Equal(Color.FromArgb(3, 3, 3), read.SpecialColorDefaultMeasurement);
            Assert.Equal(Color.FromArgb(4, 4, 4), read.SpecialColorBelowSpan);
            Assert.Equal(Color.FromArgb(5, 5, 5), read.SpecialColorAboveSpan);
            Assert.Equal(Color.FromArgb(6, 6, 6), read.SpecialColorUnderflow);
            Assert.Equal(Color.FromArgb(7, 7, 7), read.SpecialColorOverflow);
            Assert.Equal(new[] { Color.FromArgb(10, 20, 30), Color.FromArgb(40, 50, 60) }, read.PaletteColors);
        }

        [Fact]
        public void Ptf_header_needs_format_and_count()
        {
            Palette read = null;

            // A header with three fields instead of two is rejected.
            Assert.False(PaletteLoaderIrja.ReadPaletteDefinition(new MemoryStream(Encoding.ASCII.GetBytes("7,2,1\n")), ref read));
            Assert.Null(read);
        }

        [Fact]
        public void Ptf_with_too_few_colours_fails_and_rewinds()
        {
            // The header announces two colours, but only one colour line follows.
            var stream = new MemoryStream(Encoding.ASCII.GetBytes("0,2\n1,2,3\n"));
            Palette read = null;

            Assert.False(PaletteLoaderIrja.ReadPaletteDefinition(stream, ref read));
            Assert.Null(read);
            Assert.Equal(0, stream.Position);
        }
    }
}
