/*
 * Runs the Cronos filters on tiny frames. It covers zoom, resize, rotation and mirroring, the
 * colorization filters over a three-colour palette, isotherms, fusion with a visual image, and a
 * Pipeline chaining them. Read copies any 16-bit or 32-bit IPixels row by row into ints, so every
 * result compares as an array.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.Isotherms;
using System.Linq;
using Xunit;
using PixelFormat = Valvobex.Cronos.IR.Formats.PixelFormat;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

namespace Valvobex.Cronos.Filter.Tests
{
    public class FilterTests
    {
        private static readonly Color Red = Color.FromArgb(255, 0, 0), Green = Color.FromArgb(0, 255, 0), Blue = Color.FromArgb(0, 0, 255);

        private static Palette ThreeColors()
        {
            var palette = new Palette();
            palette.PaletteColors = new System.Collections.Generic.List<Color> { Red, Green, Blue };
            // Distinctive special colours, so below-span and above-span results are easy to
            // recognise.
            palette.SpecialColorBelowSpan = Color.FromArgb(1, 2, 3);
            palette.SpecialColorAboveSpan = Color.FromArgb(4, 5, 6);
            return palette;
        }

        private static Image Argb(int width, int height, params ushort[] values)
        {
            // Frames of raw 32-bit values; the geometric tests expect the same numbers back in
            // moved positions.
            return TestFrame.Fill(new Image(new Size(width, height), PixelFormat.Format32bppArgb), values);
        }

        private static int[] Read(IPixels pixels)
        {
            var result = new int[pixels.Width * pixels.Height];
            int bpp = pixels.PixelFormat == PixelFormat.Format16u ? 2 : 4;
            pixels.LockPixelData();
            for (int i = 0; i < result.Length; i++)
            {
                // Steps rows by Stride and columns by bytes per pixel, so buffers with padded rows
                // also read correctly.
                var at = pixels.PixelData + (i / pixels.Width) * pixels.Stride + (i % pixels.Width) * bpp;
                // 16-bit values go through ushort, so signals above 32767 are not sign-extended.
                result[i] = bpp == 2 ? (ushort)Marshal.ReadInt16(at) : Marshal.ReadInt32(at);
            }
            pixels.UnlockPixelData();
            return result;
        }

        private static int Rgb(Color c)
        {
            // Expected colours as ARGB with alpha forced to 255.
            return c.ToArgb() | unchecked((int)0xFF000000);
        }

        [Fact]
        public void ZoomMagnifiesAboutTheCentreAndPans()
        {
            IFrame frame = null;
            var zoom = new ZoomColorizationFilter { ZoomFactor = 2 };
            var output = zoom.Update(ref frame, Argb(4, 4, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16));
            // Zoom 2 about the centre of a 4x4 shows the middle 2x2 (6, 7, 10, 11), each pixel
            // doubled in both directions.
            Assert.Equal(new[] { 6, 6, 7, 7, 6, 6, 7, 7, 10, 10, 11, 11, 10, 10, 11, 11 }, Read(output));

            zoom.PanX = 1;
            // PanX 1 moves the view one source pixel to the right, so the first output row shows 7
            // and 8.
            Assert.Equal(new[] { 7, 7, 8, 8 }, Read(zoom.Update(ref frame, Argb(4, 4, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16))).Take(4));
        }

        [Fact]
        public void ResizeScalesToTheSetSizeIntoAnAttachedBuffer()
        {
            IFrame frame = null;
            var resize = new ResizeFilter { Width = 4, Height = 2 };
            var attached = Argb(1, 1);
            resize.AttachOutputImage(attached);
            // The result goes into the attached 1x1 image, which ends up 4x2. Each of the two
            // source pixels is doubled across, and the row is repeated.
            var output = resize.Update(ref frame, Argb(2, 1, 1, 2));
            Assert.Same(attached, output);
            Assert.Equal(new[] { 1, 1, 2, 2, 1, 1, 2, 2 }, Read(output));
        }

        /// <summary>
        /// The source is 3x2, rows 1 2 3 and 4 5 6. For Rotate90, the first new row reads the left
        /// column from the bottom up: 4 then 1.
        /// </summary>
        [Theory]
        [InlineData(RotateFlipType.Rotate90, MirrorMode.None, 2, 3, new[] { 4, 1, 5, 2, 6, 3 })]
        [InlineData(RotateFlipType.Rotate180, MirrorMode.None, 3, 2, new[] { 6, 5, 4, 3, 2, 1 })]
        [InlineData(RotateFlipType.Rotate270, MirrorMode.None, 2, 3, new[] { 3, 6, 2, 5, 1, 4 })]
        [InlineData(null, MirrorMode.Horizontal, 3, 2, new[] { 3, 2, 1, 6, 5, 4 })]
        [InlineData(RotateFlipType.Rotate90, MirrorMode.Vertical, 2, 3, new[] { 6, 3, 5, 2, 4, 1 })]
        public void RotationBakesIntoTheFrame(RotateFlipType? rotate, MirrorMode flip, int width, int height, int[] expected)
        {
            IFrame frame = new TestFrame(3, 2, 1, 2, 3, 4, 5, 6);
            using (var rotation = new RotationFilter(false) { RotateFlip = rotate, Flip = flip })
            {
                // Rotation works in place: the frame keeps its identity and takes the new width
                // and height.
                var output = rotation.Update(ref frame, frame);
                Assert.Same(frame, output);
            }
            Assert.Equal(width, frame.Width);
            Assert.Equal(height, frame.Height);
            Assert.Equal(expected, Read(frame));
        }

        [Fact]
        public void RotationNotDirtyOnlyMirrors()
        {
            IFrame frame = null;
            var rotation = new RotationARGBFilter(true) { RotateFlip = RotateFlipType.Rotate90, Flip = MirrorMode.Horizontal };
            // With the rotation flag cleared, only the horizontal mirror applies, so 1 2 becomes 2
            // 1 and the frame stays 2x1.
            rotation._isDirtyRotation = false;
            Assert.Equal(new[] { 2, 1 }, Read(rotation.Update(ref frame, Argb(2, 1, 1, 2))));
        }

        /// <summary>
        /// Signal-linear picks the nearest of the three colours: 149 is just under 150, halfway
        /// between red at 100 and green at 200, so it stays red, and 151 turns green.
        /// </summary>
        public static TheoryData<ColorizationFilter, ushort, Color> Distributions = new TheoryData<ColorizationFilter, ushort, Color>
        {
            // Scale 1..3 degrees = signals 100..300 over red, green, blue.
            { new TemperatureLinearColorizationFilter(), 100, Red },
            { new TemperatureLinearColorizationFilter(), 200, Green },
            { new TemperatureLinearColorizationFilter(), 300, Blue },
            { new SignalLinearColorizationFilter(), 149, Red },
            { new SignalLinearColorizationFilter(), 151, Green },
            { new SignalLinearColorizationFilter(), 250, Blue },
            // Below and above the span: the palette's span colours.
            { new SignalLinearColorizationFilter { UseBelowAndAboveSpanColors = true }, 50, Color.FromArgb(1, 2, 3) },
            { new TemperatureLinearColorizationFilter { UseBelowAndAboveSpanColors = true }, 400, Color.FromArgb(4, 5, 6) },
        };

        [Theory]
        [MemberData(nameof(Distributions))]
        public void ColorizationMapsTheSignalThroughThePalette(ColorizationFilter filter, ushort signal, Color expected)
        {
            // A one-pixel frame; the output must be a 32-bit ARGB image.
            IFrame frame = new TestFrame(1, 1, signal);
            filter.Palette = ThreeColors();
            var output = filter.Update(ref frame, frame);
            Assert.Equal(PixelFormat.Format32bppArgb, output.PixelFormat);
            Assert.Equal(Rgb(expected), Read(output)[0]);
        }

        [Fact]
        public void HistogramEqualizationGivesEachPopulatedLevelItsShare()
        {
            // Three levels with one pixel each get three different colours, red for the lowest and
            // blue for the highest.
            IFrame frame = new TestFrame(3, 1, 100, 200, 300);
            var filter = new HistogramEqualizationColorizationFilter();
            filter.Palette = ThreeColors();
            var colors = Read(filter.Update(ref frame, frame));
            Assert.Equal(Rgb(Red), colors[0]);
            Assert.Equal(Rgb(Blue), colors[2]);
            Assert.Equal(3, new System.Collections.Generic.HashSet<int>(colors).Count);
        }

        [Fact]
        public void IsothermColoursTheImageButNotTheScale()
        {
            var frame = new TestFrame(2, 1, 100, 250);
            // 250 is expected to match Above 2.5 and be painted solid magenta; 100 keeps its scale
            // colour.
            frame.IsothermCollection.Add(new Isotherm { Type = IsothermType.Above, Min = 2.5, FillMode = IsothermFillMode.Solid, Color = Color.Magenta });
            IFrame f = frame;
            var filter = new TemperatureLinearColorizationFilter();
            filter.Palette = ThreeColors();
            var colors = Read(filter.Update(ref f, f));
            Assert.Equal(new[] { Rgb(Red), Rgb(Color.Magenta) }, colors);

            // The scale bar ignores the isotherm: top row blue at the maximum, bottom row red,
            // three rows for three colours.
            var scale = filter.ScaleRepresentation;
            Assert.Equal(3, scale.Height);
            Assert.Equal(Rgb(Blue), scale.GetPixel(0, 0).ToArgb());
            Assert.Equal(Rgb(Red), scale.GetPixel(0, 2).ToArgb());
        }

        [Fact]
        public void FusionBlendsTheVisualImageInsideTheThresholds()
        {
            // Thresholds 0 to 2 degrees put the 100 pixel inside and the 300 pixel outside.
            var frame = new TestFrame(2, 1, 100, 300)
            {
                ColorDistribution = ColorDistribution.SignalLinear,
                IsValid = true,
                UseBlending = true,
                Blending = 0.5,
                VisualImage = Argb(1, 1, 0xFF),  // one blue pixel stretched over the IR image
                ThresholdMin = 0,
                ThresholdMax = 2,
            };
            IFrame f = frame;
            var fusion = new FusionColorizationFilter();
            fusion.Palette = ThreeColors();
            var colors = Read(fusion.Update(ref f, f));
            // A blending of 0.5 mixes red 255 and blue 255 into 128 each.
            Assert.Equal(Rgb(Color.FromArgb(128, 0, 128)), colors[0]);  // inside: half red, half blue
            Assert.Equal(Rgb(Blue), colors[1]);                         // outside: the visual pixel
        }

        [Fact]
        public void HighContrastFusionAddsVisualEdges()
        {
            var visual = TestFrame.Fill(new Image(new Size(2, 1), PixelFormat.Format32bppArgb), new ushort[] { 0, 0 });
            // Makes the second visual pixel bright (RGB 0xFFFFFF, zero alpha) while the first
            // stays 0, which gives one edge.
            Marshal.WriteInt32(visual.PixelData + 4, 0xFFFFFF);
            var frame = new TestFrame(2, 1, 100, 100) { ColorDistribution = ColorDistribution.SignalLinear, IsValid = true, VisualImage = visual };
            IFrame f = frame;
            var fusion = new HighContrastFusionColorizationFilter();
            fusion.Palette = ThreeColors();
            var colors = Read(fusion.Update(ref f, f));
            // Red everywhere; the dark pixel loses, the bright pixel gains half the step.
            Assert.Equal(Rgb(Color.FromArgb(128, 0, 0)), colors[0]);
            Assert.Equal(Rgb(Color.FromArgb(255, 128, 128)), colors[1]);
        }

        [Fact]
        public void PipelineColorizesWithItsLimitsThenRotatesIntoTheAttachedImage()
        {
            IFrame frame = new TestFrame(2, 1, 100, 300);
            var filter = new SignalLinearColorizationFilter();
            filter.Palette = ThreeColors();
            var pipeline = new Pipeline();
            pipeline.Add(filter);
            // A null entry is accepted, and GetColorizationFilter still finds the colorization
            // filter.
            pipeline.Add(null);
            Assert.Same(filter, pipeline.GetColorizationFilter());

            // With fixed limits of 3 to 5, both pixels (100 and 300) sit at or below the lower
            // limit and take the first colour, red.
            pipeline.CalculateScaleLimits = false;
            pipeline.ScaleMin = 3;
            pipeline.ScaleMax = 5;
            pipeline.RotateFlip = RotateFlipType.Rotate90;
            var attached = Argb(1, 1);
            pipeline.AttachOutputImage(attached);
            // The 2x1 colorized frame, rotated 90 degrees, becomes 1x2 and is written into the
            // attached image.
            var output = pipeline.Run(ref frame);

            Assert.Same(attached, output);
            Assert.Equal(new Size(1, 2), new Size(output.Width, output.Height));
            Assert.Equal(new[] { Rgb(Red), Rgb(Red) }, Read(output));
            Assert.NotNull(pipeline.ScaleRepresentation);
        }

        [Fact]
        public void ColorizationRejectsFramesWithoutSignals()
        {
            IFrame frame = null;
            var filter = new TemperatureLinearColorizationFilter();
            // An ARGB frame carries no signals, so a colorization filter must reject it with
            // ArgumentException.
            Assert.Throws<System.ArgumentException>(() => filter.Update(ref frame, Argb(1, 1)));
        }
    }
}
