using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Palette_Generator;
using ValvobexLeptonInterface;
using Xunit;

// Settings is static and shared by GeneratePalette, the CSV import and the settings file.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Palette_Generator.Tests
{
    public class PaletteTests : IDisposable
    {
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "pg_tests_" + Guid.NewGuid().ToString("N"));

        public PaletteTests()
        {
            Directory.CreateDirectory(m_strDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_strDir, true);
        }

        private static ColorLinearization BlackRedWhite()
        {
            ColorLinearization palette = new ColorLinearization(new List<ColorLinearizationParameter>
            {
                new ColorLinearizationParameter(100, new RGBColor(255, 255, 255)),
                new ColorLinearizationParameter(0, new RGBColor(0, 0, 0)),
                new ColorLinearizationParameter(50, new RGBColor(255, 0, 0)),
            });
            palette.ShaderIsoterm1 = new RGBColor(0, 200, 0);
            palette.ShaderIsoterm2 = new RGBColor(255, 255, 0);
            palette.ShaderOverflow = new RGBColor(1, 2, 3);
            palette.ShaderUnderflow = new RGBColor(4, 5, 6);
            palette.ShaderMarker = new RGBColor(255, 64, 255);
            return palette;
        }

        [Theory]
        [InlineData(-10f, 0, 0, 0)]      // clamped to the first stop
        [InlineData(25f, 127, 0, 0)]     // halfway black → red, truncated
        [InlineData(75f, 255, 127, 127)] // halfway red → white
        [InlineData(150f, 255, 255, 255)] // clamped to the last stop
        public void LinearizedColor_InterpolatesBetweenSortedStops(float input, byte r, byte g, byte b)
        {
            RGBColor color = BlackRedWhite().LinearizedColor(input);
            Assert.Equal(new[] { r, g, b }, new[] { color.R, color.G, color.B });
        }

        [Fact]
        public void Ppg_SaveAndLoad_RoundTrip()
        {
            string path = Path.Combine(m_strDir, "iron.ppg");
            BlackRedWhite().SaveToFile(path, "Iron  test");

            ColorLinearization loaded = new ColorLinearization();
            StringBuilder errors = new StringBuilder();
            loaded.LoadFromFile(path, ref errors);

            Assert.Equal("", errors.ToString());
            Assert.Equal("Iron  test", loaded.Name);
            Assert.Equal(new float[] { 0, 50, 100 }, loaded.ParameterList.Select(p => p.Input));
            Assert.Equal(new RGBColor(255, 0, 0), loaded.ParameterList[1].OutputColor);
            Assert.Equal(new RGBColor(1, 2, 3), loaded.ShaderOverflow);
            Assert.Equal(new RGBColor(4, 5, 6), loaded.ShaderUnderflow);
            Assert.Equal(new RGBColor(255, 64, 255), loaded.ShaderMarker);
        }

        [Fact]
        public void Ppg_Load_ReportsBadLinesAndMissingFile()
        {
            string path = Path.Combine(m_strDir, "bad.ppg");
            File.WriteAllLines(path, new[] { "# c", " Title: x", "Colour: 1;2;3;", "ColorPara: 10;1;2;3;" });
            ColorLinearization loaded = new ColorLinearization();
            StringBuilder errors = new StringBuilder();
            loaded.LoadFromFile(path, ref errors);
            Assert.Contains("Error on line 2: Line can not start with white space", errors.ToString());
            Assert.Contains("Error on line 3: Unknown parameter.", errors.ToString());
            Assert.Single(loaded.ParameterList);

            errors.Clear();
            loaded.LoadFromFile(Path.Combine(m_strDir, "none.ppg"), ref errors);
            Assert.Contains("Error on line 0: File not found.", errors.ToString());
        }

        [Fact]
        public void Ppg_SaveFailure_ReachesCaller()
        {
            // Braces in the path once broke the message (it was used as a format string).
            string path = Path.Combine(m_strDir, "missing{0}", "x.ppg");
            IOException ex = Assert.Throws<IOException>(() => BlackRedWhite().SaveToFile(path, "x"));
            Assert.Contains("Error saving .ppg file.", ex.Message);
            Assert.Contains("missing{0}", ex.Message);
        }

        [Fact]
        public void GeneratePalette_WritesPalFileIntoExportFolder()
        {
            Settings.PaletteResolution = 5;
            int result = new PaletteGenerator(BlackRedWhite()).GeneratePalette("hot", m_strDir);

            Assert.Equal(0, result);
            string[] lines = File.ReadAllLines(Path.Combine(m_strDir, "hot.pal"));
            Assert.Equal("#hot", lines[0]);
            Assert.Equal("7, 5", lines[3]);
            Assert.StartsWith("1,2,3", lines.Single(l => l.Contains("#OVERFLOW")));
            Assert.StartsWith("4,5,6", lines.Single(l => l.Contains("#UNDERFLOW")));
            string[] rows = lines.Skip(lines.Length - 5).Select(l => string.Join(",", l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))).ToArray();
            Assert.Equal(new[] { "0,0,0", "127,0,0", "255,0,0", "255,127,127", "255,255,255" }, rows);
        }

        [Fact]
        public void GeneratePalette_MissingFolder_Returns1()
        {
            Assert.Equal(1, new PaletteGenerator(BlackRedWhite()).GeneratePalette("hot", Path.Combine(m_strDir, "nope")));
            Assert.Empty(Directory.GetFiles(m_strDir));
        }

        [Fact]
        public void ImportPalette_ReducesPalFileToBreakpoints()
        {
            // One row per input step, so the stops land on exact rows.
            Settings.PaletteResolution = 101;
            new PaletteGenerator(BlackRedWhite()).GeneratePalette("brw", m_strDir);

            List<ColorLinearizationParameter> stops;
            int result = new PaletteGenerator().ImportPalette(Path.Combine(m_strDir, "brw.pal"), out stops);

            Assert.Equal(0, result);
            Assert.Equal(new float[] { 0, 50, 100 }, stops.Select(p => p.Input));
            Assert.Equal(new[] { new RGBColor(0, 0, 0), new RGBColor(255, 0, 0), new RGBColor(255, 255, 255) }, stops.Select(p => p.OutputColor));

            Assert.Equal(1, new PaletteGenerator().ImportPalette(Path.Combine(m_strDir, "none.pal"), out stops));
            Assert.Null(stops);
        }

        private string WriteCsv(params string[] dataRows)
        {
            string path = Path.Combine(m_strDir, "image.csv");
            File.WriteAllLines(path, new[] { "Time;12:00", "Sweep;0" }.Concat(dataRows).Concat(new[] { "end" }));
            return path;
        }

        [Fact]
        public void ImportFromCSV_ColoursTemperatureMatrix()
        {
            RadiometricImage image = new RadiometricImage(BlackRedWhite());
            image.ImportFromCSV(WriteCsv("r0,20,30,40", "r1,25,35,30"));

            Bitmap bmp = (Bitmap)image.Image;
            Assert.Equal(new Size(3, 2), bmp.Size);
            Assert.Equal(Color.FromArgb(0, 0, 0), bmp.GetPixel(0, 0));       // lowest, top left
            Assert.Equal(Color.FromArgb(255, 0, 0), bmp.GetPixel(1, 0));     // midway
            Assert.Equal(Color.FromArgb(255, 255, 255), bmp.GetPixel(2, 0)); // highest
            Assert.Equal(Color.FromArgb(255, 127, 127), bmp.GetPixel(1, 1));
        }

        [Fact]
        public void ImportFromCSV_UnreadableValue_Throws()
        {
            RadiometricImage image = new RadiometricImage(BlackRedWhite());
            Exception ex = Assert.Throws<Exception>(() => image.ImportFromCSV(WriteCsv("r0;20;abc", "r1;25;30")));
            Assert.Contains("Can not convert abc", ex.Message);
        }

        [Fact]
        public void ImportFromVisualImage_ImageWithAlpha_ColoursEachPixel()
        {
            string path = Path.Combine(m_strDir, "visual.png");
            Color[,] pixels = { { Color.Black, Color.White, Color.Black }, { Color.White, Color.White, Color.Black } };
            using (Bitmap source = new Bitmap(3, 2)) // 32bpp ARGB
            {
                for (int y = 0; y < 2; y++)
                    for (int x = 0; x < 3; x++)
                        source.SetPixel(x, y, pixels[y, x]);
                source.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            RadiometricImage image = new RadiometricImage(BlackRedWhite());
            image.ImportFromVisualImage(path);

            Bitmap bmp = (Bitmap)image.Image;
            for (int y = 0; y < 2; y++)
                for (int x = 0; x < 3; x++)
                    Assert.Equal(pixels[y, x].ToArgb(), bmp.GetPixel(x, y).ToArgb());
        }

        [Fact]
        public void Settings_SaveAndLoad_KeepPathsWithSpaces()
        {
            string cwd = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(m_strDir);
            try
            {
                Settings.PaletteExportPath = "/tmp/my palettes";
                Settings.PaletteResolution = 128;
                Settings.CsvFolder = "/tmp/csv";
                Settings.SaveSettings();
                Settings.PaletteExportPath = null;
                Settings.PaletteResolution = 0;
                Settings.CsvFolder = null;

                Settings.LoadSettings();

                Assert.Equal("/tmp/my palettes", Settings.PaletteExportPath);
                Assert.Equal(128, Settings.PaletteResolution);
                Assert.Equal("/tmp/csv", Settings.CsvFolder);
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }
    }
}
