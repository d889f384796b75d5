/*
 * Checks that DcAlignment recovers zoom, rotation and pan from three matched point pairs between a
 * 20x20 DC image and a 100x100 IR image.
 */
using System.Collections.Generic;
using System.Drawing;
using Xunit;

namespace Valvobex.Cronos.Filter.Adapter.Tests
{
    public class DcAlignmentTests
    {
        [Fact]
        public void CreateAlignment_FindsZoomRotationAndPan()
        {
            // DC image 20x20, IR image 100x100: IR = (50 + 3, 50 + 4) + 2 * rotate90(dc - (10, 10)).
            var dc = new List<Point> { new Point(0, 0), new Point(10, 0), new Point(0, 10) };
            // Tracing (10, 0): subtracting the centre gives (0, -10), rotating gives (10, 0),
            // doubling gives (20, 0), and adding (53, 54) gives (73, 54).
            var ir = new List<Point> { new Point(73, 34), new Point(73, 54), new Point(53, 34) };
            var p = new DcAlignment().CreateAlignment(ir, dc, 100, 100, 20, 20);
            Assert.Equal(2f, p.zoom, 3);
            Assert.Equal(90f, p.rotation, 3);
            Assert.Equal(new[] { 3, 4 }, new[] { p.panX, p.panY });
        }
    }
}
