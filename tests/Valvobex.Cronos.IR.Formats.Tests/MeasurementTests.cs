/*
 * Checks the Cronos measurement shapes against a 320x240 image rectangle: how the shape collection
 * names new spots, areas, lines, ellipses and polygons, how a spot's stored image-space point is
 * shown under rotation and mirroring and mapped back, and how areas, lines and polygons ask a
 * radiometric source for values. Radiometric sources are built with Fake, whose Handlers entries
 * are keyed by member name and receive the call's arguments, so each test captures what the shape
 * passed in. ScanLineResolver is tested directly for polygon and ellipse coverage.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using Valvobex.Cronos.Measurements;
using Xunit;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;

namespace Valvobex.Cronos.IR.Formats.Tests
{
    public class MeasurementTests
    {
        /// <summary>
        /// The last pixel is (319, 239), so the rotated and mirrored expectations below are 319 - x
        /// and 239 - y.
        /// </summary>
        private static readonly Rectangle Image = new Rectangle(0, 0, 320, 240);

        [Fact]
        public void Added_shapes_get_names_by_kind_and_reuse_freed_numbers()
        {
            var m = new Valvobex.Cronos.Measurements.Measurements();
            m.AddSpot();
            m.AddSpot();
            m.AddArea();
            m.AddLine();
            m.AddEllipse();
            m.AddPolygon();

            Assert.Equal(new[] { "Sp1", "Sp2" }, m.Spots.Select(s => s.Name));
            Assert.Equal("Bx1", m.Areas[0].Name);
            Assert.Equal("Li1", m.Lines[0].Name);
            Assert.Equal("El1", m.Ellipses[0].Name);
            Assert.Equal("Px1", m.Polygons[0].Name);

            // Removing Sp1 frees number 1, so the next spot takes it rather than Sp3. The new spot
            // is appended after Sp2, hence index 1.
            m.RemoveShape(m.Spots[0].UniqueIdentifier);
            m.AddSpot();
            Assert.Equal("Sp1", m.Spots[1].Name);
        }

        /// <summary>
        /// Traced for the spot at (10, 5): Rotate90 gives (239 - 5, 10) = (234, 10), Rotate180
        /// gives (319 - 10, 239 - 5) = (309, 234), and Rotate270 gives (5, 309). Horizontal
        /// mirroring changes y to 234, and Vertical changes x to 309.
        /// </summary>
        [Theory]
        [InlineData(RotateFlipType.Rotate90, MirrorMode.None, 234, 10)]
        [InlineData(RotateFlipType.Rotate180, MirrorMode.None, 309, 234)]
        [InlineData(RotateFlipType.Rotate270, MirrorMode.None, 5, 309)]
        [InlineData(null, MirrorMode.Horizontal, 10, 234)]
        [InlineData(null, MirrorMode.Vertical, 309, 5)]
        public void Spot_is_shown_rotated_and_mirrored_and_reset_to_the_image_position(RotateFlipType? rotate, MirrorMode flip, int x, int y)
        {
            var m = new Valvobex.Cronos.Measurements.Measurements();
            m.ImageRect = Image;
            m.AddSpot("s", new Point(10, 5), null);
            m.Rotate = rotate;
            m.Flip = flip;

            Assert.Equal(new Point(x, y), m.Spots[0].Point);

            // In the mirror cases Rotate is already null and Flip stays set, yet the point is
            // expected back at (10, 5), so ResetRotation must also undo the shown mirror.
            m.ResetRotation();
            Assert.Null(m.Rotate);
            Assert.Equal(new Point(10, 5), m.Spots[0].Point);
        }

        [Fact]
        public void Spot_placed_on_a_rotated_view_is_stored_in_image_space()
        {
            var m = new Valvobex.Cronos.Measurements.Measurements();
            m.ImageRect = Image;
            m.Rotate = RotateFlipType.Rotate90;
            // (234, 10) is where the Rotate90 case above shows (10, 5), so the spot is mapped back
            // through the inverse rotation before it is stored.
            m.AddSpot("s", new Point(234, 10), null);

            m.Rotate = null;
            Assert.Equal(new Point(10, 5), m.Spots[0].Point);
        }

        [Fact]
        public void Area_drawn_on_a_zoomed_frame_is_measured_in_frame_coordinates()
        {
            var fake = new Fake(typeof(IRadiometric), typeof(IFrame));
            fake.Handlers["get_Width"] = a => 100;
            fake.Handlers["get_Height"] = a => 80;
            fake.Handlers["MetaData"] = a => new XElement("Frame",
                new XAttribute(XNames.ZoomActiveAttributeXName, "true"),
                new XAttribute(XNames.ZoomFactorAttributeXName, "2"),
                new XAttribute(XNames.PanXAttributeXName, "3"),
                new XAttribute(XNames.PanYAttributeXName, "-4"));
            var measured = new List<Rectangle>();
            fake.Handlers["GetStatistics"] = a => { measured.Add((Rectangle)a[0]); return new StatisticsValues(); };

            var area = new Area("a", new Rectangle(1, 2, 10, 10), fake.As<IRadiometric>(), null, MirrorMode.None, new Rectangle(0, 0, 100, 80));
            area.Update();

            // Zoom window of factor 2 on 100x80 starts at (50 + 3, 40 - 4).
            Assert.Equal(new Rectangle(54, 38, 10, 10), Assert.Single(measured));
            // Only the statistics rectangle moves, by the window origin (53, 36) to (54, 38), and
            // it keeps its 10x10 size. AreaRect stays as given.
            Assert.Equal(new Rectangle(1, 2, 10, 10), area.AreaRect);
        }

        [Fact]
        public void Line_values_follow_a_moved_end()
        {
            var fake = new Fake(typeof(IRadiometric));
            Point[] sampled = null;
            fake.Handlers["GetValues"] = a => { sampled = (Point[])a[0]; return null; };
            var line = new Line("l", new Point(0, 0), new Point(4, 0), fake.As<IRadiometric>(), null, MirrorMode.None, Image);

            // Moving End from (4, 0) to (0, 3) must rebuild the sampled path as a vertical run of
            // four points with both ends included.
            line.End = new Point(0, 3);
            IRValue[] values = line.GetValues();

            Assert.Equal(new[] { new Point(0, 0), new Point(0, 1), new Point(0, 2), new Point(0, 3) }, sampled);
            // The handler returns null, yet one value per sampled point comes back.
            Assert.Equal(4, values.Length);
        }

        [Fact]
        public void Polygon_square_covers_every_pixel_of_its_scan_lines()
        {
            var fake = new Fake(typeof(IRadiometric));
            ScanLine[] lines = null;
            fake.Handlers["GetStatistics"] = a => { lines = (ScanLine[])a[0]; return new StatisticsValues(); };
            var points = new List<Point> { new Point(0, 0), new Point(10, 0), new Point(10, 10), new Point(0, 10) };
            // The constructor already asks for statistics, so lines is filled without a later
            // Update call.
            var polygon = new Polygon("p", points, fake.As<IRadiometric>(), null, MirrorMode.None, Image);

            // Both vertex coordinates are inclusive, so x and y run from 0 to 10. That gives 11
            // rows of 11 pixels, 121 in all.
            Assert.Equal(121, polygon.NumPixels);
            Assert.Equal(11, lines.Length);
            Assert.All(lines, l => Assert.Equal(11, l.Items));
        }

        [Fact]
        public void Polygon_diamond_scan_lines_cover_its_widest_row_and_follow_a_resize()
        {
            var resolver = new ScanLineResolver();

            ScanLine[] lines = resolver.ResolveScanLines(new List<Point> { new Point(5, 0), new Point(10, 5), new Point(5, 10), new Point(0, 5) });
            // Rows y = 0 to 10 have widths 1, 3, 5, 7, 9, 11, 9, 7, 5, 3, 1, so the sum is 61 and
            // the middle row at y = 5 is 11 wide.
            Assert.Equal(61, lines.Sum(l => l.Items));
            Assert.Equal(11, Assert.Single(lines, l => l.Start.Y == 5).Items);

            // Every vertex moves, but not by one offset, so the lines are resolved again.
            lines = resolver.ResolveScanLines(new List<Point> { new Point(10, 0), new Point(20, 10), new Point(10, 20), new Point(0, 10) });
            // Doubling the diamond gives 21 rows whose widths rise from 1 to 21 and fall back: 2 x
            // (1 + 3 + ... + 19) + 21 = 221.
            Assert.Equal(21, lines.Length);
            Assert.Equal(221, lines.Sum(l => l.Items));
        }

        [Fact]
        public void Ellipse_scan_lines_stay_inside_the_bounding_rectangle()
        {
            var resolver = new ScanLineResolver();

            ScanLine[] lines = resolver.ResolveEllipseScanLines(new Rectangle(10, 20, 20, 10));

            Assert.NotEmpty(lines);
            Assert.All(lines, l =>
            {
                // Both bounds are inclusive, and they include Right (30) and Bottom (30). A line's
                // end is Start.X + Items.
                Assert.InRange(l.Start.X, 10, 30);
                Assert.InRange(l.Start.X + l.Items, 10, 30);
                Assert.InRange(l.Start.Y, 20, 30);
            });
        }
    }
}
