/*
 * Checks the linear mapping of Scaling and Scaling2D with ranges like the chart's, where data y
 * rises while screen y falls.
 */
using System.Drawing;
using Xunit;

namespace Palm_Graph.Tests
{
    public class ScalingTests
    {
        [Theory]
        [InlineData(5, 0, 25, 0, 255, 51)]
        [InlineData(50, 0, 100, 259, 4, 131.5)]   // reversed output range flips direction (screen Y)
        public void Scale_MapsLinearly(double input, double inMin, double inMax, double outMin, double outMax, double expected)
        {
            // 5 is a fifth of 0..25, so 0 + 0.2 * 255 = 51; 50 is half of 0..100, so 259 + 0.5 *
            // (4 - 259) = 131.5. The static and instance forms must agree to six decimal places.
            Assert.Equal(expected, Scaling.Scale(input, inMin, inMax, outMin, outMax), 6);
            Assert.Equal(expected, new Scaling(inMin, inMax, outMin, outMax).Scale(input), 6);
        }

        [Fact]
        public void Scaling2D_MapsEachAxisAndInverts()
        {
            Scaling2D s = new Scaling2D(new PointF(0, 0), new PointF(100, 255), new PointF(4, 259), new PointF(104, 4));
            // x is 4 + 50 = 54; y is 259 + (100 / 255) * (4 - 259) = 159.
            Assert.Equal(new PointF(54, 159), s.Scale(new PointF(50, 100)));
            Assert.Equal(new PointF(50, 100), s.InvertScale().Scale(new PointF(54, 159)));
            // (12.9, 0.5) maps to (16.9, 258.5), and ScaleToPoint truncates both to (16, 258).
            Assert.Equal(new Point(16, 258), s.ScaleToPoint(new PointF(12.9f, 0.5f)));   // truncated
        }
    }
}
