/*
 * Tests the magic-wand selection on a 6 × 4 field faked through Fake. All values come from one
 * array, and GetStatistics is answered by reading back the mask the tool passes in. Each test sets
 * a tolerance as a fraction of the field's 10 to 50 span, floods from a seed point and checks the
 * mask's pixel count or statistics. Later tests reshape the mask by removal, dilation, erosion and
 * inversion.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.IR.Formats.Tests;
using Xunit;
using Tools = Valvobex.Cronos.SegmentationTools.SegmentationTools;

namespace Valvobex.Cronos.IR.SegmentationTool.Tests
{
    public class MagicWandTests
    {
        const int W = 6, H = 4;

        // Columns 0-2 hold 10..11 (a gentle slope), columns 3-5 hold 50.
        static double[] Field()
        {
            var values = new double[W * H];
            for (int y = 0; y < H; y++)
                for (int x = 0; x < W; x++)
                    values[y * W + x] = x < 3 ? 10 + 0.5 * x : 50;
            return values;
        }

        static IFrame MakeFrame(double[] values)
        {
            // Every GetValues overload returns the whole field, whatever region is asked for, and
            // members without a handler return defaults.
            var fake = new Fake(typeof(IFrame), typeof(IPixels), typeof(IRadiometric));
            fake.Handlers["get_Width"] = a => W;
            fake.Handlers["get_Height"] = a => H;
            fake.Handlers["GetValues"] = a => values;
            // Reads roi.Width × roi.Height mask bytes from the pointer and takes the field values
            // at the nonzero positions. Indexing the field by mask position lines up only when the
            // region is the whole frame from the origin, and an all-zero mask makes Min throw.
            fake.Handlers["GetStatistics"] = a =>
            {
                var roi = (Rectangle)a[0];
                var mask = new byte[roi.Width * roi.Height];
                Marshal.Copy((IntPtr)a[1], mask, 0, mask.Length);
                var picked = Enumerable.Range(0, mask.Length).Where(i => mask[i] != 0).Select(i => values[i]).ToArray();
                return new StatisticsValues { Min = new IRValue(picked.Min()), Max = new IRValue(picked.Max()), Avg = new IRValue(picked.Average()) };
            };
            return fake.As<IFrame>();
        }

        static int Count(byte[] mask) => mask.Count(b => b != 0);

        [Fact]
        public void AddRegionSelectsTheConnectedAreaWithinToleranceAndReportsItsStatistics()
        {
            var tools = new Tools(MakeFrame(Field()));
            var wand = tools.AddMagicWand("w");
            wand.ToleranceLevel = 0.05f; // 5 % of the 10..50 span = 2

            wand.AddRegion(new Point(1, 2));

            // Seed value 10.5 with tolerance 2 takes in all three columns of 10, 10.5 and 11,
            // which is 12 pixels, and stops at the 50s.
            Assert.Equal(3 * H, Count(wand.Mask));
            Assert.All(Enumerable.Range(0, H), y => Assert.Equal(0, wand.Mask[y * W + 3]));
            Assert.Equal(10, wand.Min.Value);
            Assert.Equal(11, wand.Max.Value);
            // The average is (10 + 10.5 + 11) / 3 = 10.5, since each column has the same number of
            // rows.
            Assert.Equal(10.5, wand.Average.Value, 6);
        }

        [Fact]
        public void ToleranceTooSmallForTheSlopeKeepsOnlyTheSeedColumn()
        {
            var wand = new Tools(MakeFrame(Field())).AddMagicWand();
            wand.ToleranceLevel = 0.01f; // 0.4 < the 0.5 step between columns

            wand.AddRegion(new Point(0, 0));

            // Only column 0 is kept, one pixel per row.
            Assert.Equal(H, Count(wand.Mask));
        }

        [Fact]
        public void RemoveRegionCutsTheFilledAreaOutOfTheMask()
        {
            var wand = new Tools(MakeFrame(Field())).AddMagicWand();
            wand.ToleranceLevel = 0.05f;
            wand.AddRegion(new Point(0, 0));
            // The second seed floods columns 3 to 5, so the mask holds all 24 pixels before
            // removal.
            wand.AddRegion(new Point(5, 3));

            // Flooding from a 50 pixel removes columns 3 to 5 again, leaving columns 0 to 2. Index
            // 5 is pixel (5, 0).
            wand.RemoveRegion(new Point(4, 1));

            Assert.Equal(3 * H, Count(wand.Mask));
            Assert.Equal(0, wand.Mask[5]);
        }

        [Fact]
        public void DilateErodeAndInvertReshapeTheMask()
        {
            var wand = new Tools(MakeFrame(Field())).AddMagicWand();
            wand.ToleranceLevel = 0.05f;
            wand.AddRegion(new Point(0, 0));

            // Dilation adds column 3 to the three selected columns; on the left the frame ends.
            wand.Dilate();
            Assert.Equal(4 * H, Count(wand.Mask));
            wand.Erode();
            Assert.Equal(2 * 2, Count(wand.Mask)); // rows 1-2, columns 1-2: the frame border counts as empty padding
            wand.Invert();
            // Inversion selects the 24 - 4 = 20 pixels the eroded mask did not.
            Assert.Equal(W * H - 4, Count(wand.Mask));
        }
    }
}
