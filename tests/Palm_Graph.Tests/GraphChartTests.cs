/*
 * Drives GraphChart editing by calling its private mouse handlers through reflection, then checks
 * the graphs' points and event counts. The chart has a fixed size, so each pixel maps to a known
 * data value. Each test builds graphs from coordinate pairs and draws the chart once. It then
 * sends down, move and up events in that order, as a real drag would. The expected points are
 * traced through the pixel-to-data mapping stated above the class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Palm_Graph.Tests
{
    // Chart is 111x266: data (x, y) is drawn at pixel (4 + x, 259 - y).
    public class GraphChartTests
    {
        /// <summary>
        /// Reads the arguments as x, y pairs, so (0, 0, 50, 100) gives points (0, 0) and (50, 100);
        /// an odd count makes xy[i + 1] run past the end.
        /// </summary>
        static GraphObject Graph(params double[] xy)
        {
            GraphObject g = new GraphObject();
            for (int i = 0; i < xy.Length; i += 2) g.AddPoint(xy[i], xy[i + 1]);
            return g;
        }

        /// <summary>
        /// DrawGraph runs after the size and the graph list are set, so the handlers see a laid-out
        /// chart before any mouse event arrives.
        /// </summary>
        static GraphChart Chart(params GraphObject[] graphs)
        {
            GraphChart c = new GraphChart { Size = new Size(111, 266) };
            c.Graphs = new List<GraphObject>(graphs);
            c.DrawGraph();
            return c;
        }

        /// <summary>
        /// The handler is found by name as "PbGraphView_Mouse" plus Down, Move or Up; the sender is
        /// null and the event carries one click and no wheel delta. A renamed handler makes
        /// GetMethod return null and the call throw.
        /// </summary>
        static void Mouse(GraphChart c, string what, MouseButtons b, int x, int y)
        {
            typeof(GraphChart).GetMethod("PbGraphView_Mouse" + what, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(c, new object[] { null, new MouseEventArgs(b, 1, x, y, 0) });
        }

        /// <summary>
        /// The move and the release go to the same target pixel, so the whole drag happens in one
        /// step.
        /// </summary>
        static void Drag(GraphChart c, int x0, int y0, int x1, int y1)
        {
            Mouse(c, "Down", MouseButtons.Left, x0, y0);
            Mouse(c, "Move", MouseButtons.Left, x1, y1);
            Mouse(c, "Up", MouseButtons.Left, x1, y1);
        }

        static PointF P(GraphObject g, int i) => g.GetPointAsPointF(i);

        [Fact]
        public void LeftDrag_MovesPoint_ClampedToNeighboursAndPlot()
        {
            GraphObject g = Graph(0, 0, 50, 100, 100, 200);
            GraphChart c = Chart(g);
            int changed = 0, completed = 0, moved = 0;
            c.GraphChanged += (s, e) => changed++;
            c.GraphEditCompleted += (s, e) => completed++;
            c.MouseMoved += (s, e) => moved++;

            // Pixel (54, 159) is point 1 at data (50, 100); the target (34, 209) maps to (30, 50).
            Drag(c, 54, 159, 34, 209);
            Assert.Equal(new PointF(30, 50), P(g, 1));
            Drag(c, 34, 209, 124, -50);                      // past the right neighbour and the top
            // The target maps to (120, 309); x is held at the right neighbour's 100 and y at the
            // plot top 255, while point 0 stays where it was.
            Assert.Equal(new PointF(100, 255), P(g, 1));
            Assert.Equal(new PointF(0, 0), P(g, 0));
            // Each of the two drags raises GraphChanged, GraphEditCompleted and MouseMoved exactly
            // once.
            Assert.Equal((2, 2, 2), (changed, completed, moved));
        }

        [Fact]
        public void BoxSelect_ThenDrag_MovesGroup()
        {
            GraphObject g = Graph(0, 0, 20, 50, 40, 100, 60, 150, 100, 200);
            GraphChart c = Chart(g);

            // The first drag starts on no point, so it draws a selection box from data (16, 9) to
            // (46, 109), which holds only points 1 and 2.
            Drag(c, 20, 250, 50, 150);                       // box over points 1 and 2
            Drag(c, 24, 209, 29, 199);                       // drag point 1 by (+5, +10)
            // The (+5, +10) move of point 1 is applied to the whole selection, so point 2 goes
            // from (40, 100) to (45, 110) and the others stay.
            Assert.Equal(new[] { new PointF(0, 0), new PointF(25, 60), new PointF(45, 110), new PointF(60, 150), new PointF(100, 200) },
                new[] { P(g, 0), P(g, 1), P(g, 2), P(g, 3), P(g, 4) });
        }

        [Fact]
        public void ListSwap_DropsOldSelection()
        {
            GraphChart c = Chart(Graph(0, 0, 20, 50, 40, 100, 60, 150));
            Drag(c, 20, 250, 50, 150);                       // select points 1 and 2 of the old list
            GraphObject g = Graph(0, 0, 20, 50, 40, 100, 60, 150);
            // Assigning a new list replaces the graphs; the drag below then starts on the new
            // list's point 1 with no group selected.
            c.Graphs = new List<GraphObject> { g };
            Drag(c, 24, 209, 29, 199);
            Assert.Equal(new PointF(25, 60), P(g, 1));
            Assert.Equal(new PointF(40, 100), P(g, 2));      // not moved as part of a stale group
        }

        [Fact]
        public void RubberBand_IsDrawnWithoutGraphs()
        {
            // With no graphs the chart still draws; the move is sent without a release, so the
            // rubber band is still on screen when the image is read.
            GraphChart c = Chart();
            Mouse(c, "Down", MouseButtons.Left, 10, 10);
            Mouse(c, "Move", MouseButtons.Left, 60, 60);
            // Reads the private picture box's image; pixel (11, 10) lies on the top edge of the
            // band from (10, 10) to (60, 60) and is expected black.
            Bitmap bmp = (Bitmap)((PictureBox)typeof(GraphChart).GetField("pbGraphView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c)).Image;
            Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(11, 10).ToArgb());
        }

        [Fact]
        public void RightClick_InAddMode_InsertsPointOnSegment()
        {
            GraphObject a = Graph(0, 0, 100, 200), b = Graph(0, 0, 100, 200);
            // No EditMode is set, so the chart's starting mode applies; a and b are identical, so
            // the click lies on a segment of both.
            GraphChart c = Chart(a, b);
            // Pixel (54, 159) is data (50, 100), on the line from (0, 0) to (100, 200), and the
            // new point is inserted between them in a.
            Mouse(c, "Down", MouseButtons.Right, 54, 159);
            Assert.Equal(new[] { new PointF(0, 0), new PointF(50, 100), new PointF(100, 200) }, new[] { P(a, 0), P(a, 1), P(a, 2) });
            Assert.Equal(2, b.GetPointsCount);               // one point per click
        }

        [Fact]
        public void RightClick_InDeleteMode_RemovesOnePoint_KeepsTwo()
        {
            GraphObject a = Graph(0, 0, 50, 100, 100, 200), b = Graph(10, 20, 50, 100, 100, 200);
            GraphChart c = Chart(a, b);
            c.EditMode = GraphChart.EditModes.DELETE;
            // Pixel (54, 159) hits (50, 100) in both graphs, yet only a loses it.
            Mouse(c, "Down", MouseButtons.Right, 54, 159);
            Assert.Equal(new[] { new PointF(0, 0), new PointF(100, 200) }, new[] { P(a, 0), P(a, 1) });
            Assert.Equal(3, b.GetPointsCount);               // only the first graph under the cursor
            // Pixel (4, 259) is data (0, 0), a's first point; a now has two points, so nothing is
            // removed.
            Mouse(c, "Down", MouseButtons.Right, 4, 259);
            Assert.Equal(2, a.GetPointsCount);               // a graph keeps at least 2 points
        }
    }
}
