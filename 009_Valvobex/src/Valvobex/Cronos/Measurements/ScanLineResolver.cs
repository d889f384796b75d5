namespace Valvobex.Cronos.Measurements
{
    using Valvobex.Cronos.IR.Formats;
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// Resolves scan lines for a geometric area.
    /// </summary>
    public class ScanLineResolver : IDisposable
    {
        #region members

        private List<Point> _points;
        private List<Edge> _edges;
        private Rectangle _rectangle;
        private ScanLine[] _scanLines;

        #endregion // members

        /// <summary>
        /// Default constructor. 
        /// </summary>
        public ScanLineResolver()
        {
            _points = new List<Point>();
        }

        /// <summary>
        /// Resolves scan lines for an ellipse.
        /// </summary>
        /// <param name="rect">Surrounding rectangle.</param>
        /// <returns>Array with scan lines.</returns>
        public ScanLine[] ResolveEllipseScanLines(Rectangle rect)
        {
            // The cached lines are kept only when the rectangle size is unchanged; they are then
            // shifted to the new origin, but since this check always returns false the lines are
            // recomputed anyway.
            if (CheckRectPointsAndMoveScanLines(rect))
            {
                return _scanLines;
            }

            // A square bounding rectangle takes the integer circle walk instead of the square-root
            // per row.
            if (rect.Width == rect.Height)
            {
                // Circle algorithm is not as accurate as the general ellipse code, but it is a lot faster!
                return ResolveCircleScanLines(rect);
            }

            _rectangle = rect;

            // Centre and half axes are in double so odd sizes keep the half pixel, e.g. Left 10
            // and Width 5 give centerX 12.5 and halfWidth 2.5.
            double centerX = ((double)rect.Right + (double)rect.Left) * 0.5; // Center X
            double centerY = ((double)rect.Bottom + (double)rect.Top) * 0.5; // Center Y
            double halfWidth = ((float)(rect.Right - rect.Left)) * 0.5; // Half width
            double halfHeight = ((float)(rect.Bottom - rect.Top)) * 0.5; // Half height
            List<ScanLine> scanLines = new List<ScanLine>();
            double squaredWidth = Math.Pow(halfWidth, 2.0);
            // The ratio rescales a row offset into x units, so the half width at offset dy is
            // sqrt(a² − dy²·a²/b²); with a = 4, b = 2 and dy = 1 that is sqrt(16 − 4) ≈ 3.46.
            double ratio = squaredWidth / Math.Pow(halfHeight, 2.0);
            double minus = 0;
            // Row 0 is the centre row and is added once; every later offset is added both below
            // and above the centre.
            for (double y = 0; y < halfHeight; y++)
            {
                double val = Math.Sqrt(squaredWidth - (minus * minus) * ratio);
                ScanLine scanLine = new ScanLine();
                double x = centerX - val;
                // This is 2·val truncated, so a half width of 3.46 gives 6 pixels starting at
                // (int)(centerX − 3.46).
                scanLine.Items = (int)(val + centerX - x);
                scanLine.Start = new Point((int)x, (int)(y + centerY));
                scanLines.Add(scanLine);

                if (y > 0)
                {
                    ScanLine scanLine2 = new ScanLine();
                    scanLine2.Items = scanLine.Items;
                    scanLine2.Start = scanLine.Start;
                    scanLine2.Start = new Point(scanLine2.Start.X, (int)(centerY - y));
                    scanLines.Add(scanLine2);
                }

                minus++;
            }

            _scanLines = new ScanLine[scanLines.Count];
            scanLines.CopyTo(_scanLines, 0);

            return _scanLines;
        }

        /// <summary>
        /// Resolves scan lines for a polygon.
        /// </summary>
        /// <param name="points">List of points used to define a polygon.</param>
        /// <returns>Array with scan lines.</returns>
        public ScanLine[] ResolveScanLines(List<Point> points)
        {
            // A result of true means the stored lines are returned as they are, with no new edge
            // table built.
            if (CheckPointsAndMoveScanLines(points))
            {
                return _scanLines;
            }

            _points = new List<Point>(points);
            int n;
            int nPts;
            int k;
            int y;
            List<ScanLine> scanLines = new List<ScanLine>();
            _edges = new List<Edge>();
            nPts = points.Count;

            int x0;
            int flagSum = 0;
            int yMin = -1;
            int flag = 0;
            int index = 0;
            // Edges are built from the previous vertex to the current one, starting from the last
            // vertex so the polygon closes.
            x0 = points[nPts - 1].X;
            y = points[nPts - 1].Y;
            n = 0;
            int x1;
            if (n < nPts)
            {
                do
                {
                    Edge edge = new Edge();
                    x1 = x0;
                    int y1_1 = y;

                    Point point = points[n];
                    x0 = point.X;
                    Point point2 = points[n];
                    y = point2.Y;
                    Edge.EdgePrepare(edge, x1, y1_1, x0, y);

                    _edges.Add(edge);
                    int sgn = y - y1_1;
                    // Horizontal edges get direction 0 and are never flagged, so they only extend
                    // the row they lie on.
                    if (sgn == 0)
                    {
                        k = 0;
                    }
                    else
                    {
                        k = IsSign(sgn);
                        if (k != 0)
                        {
                            _edges[n].flag = 1;
                            // yMin starts at -1 and is only set through this branch while
                            // negative, so the first sloped edge is taken as the reference.
                            if (yMin < 0)
                            {
                                yMin = n;
                                flag = k;
                            }
                            else if (flagSum == k)
                            {
                                if (k > 0)
                                {
                                    _edges[index].flag = 0;
                                }
                                else
                                {
                                    _edges[n].flag = 0;
                                }
                            }
                            index = n;
                            flagSum = k;
                        }
                    }

                    n = n + 1;
                } while (n < nPts);

                // The wrap-around pair, from the last sloped edge back to the first, gets the same
                // shared-vertex treatment.
                if (yMin >= 0 && flag == flagSum)
                {
                    if (flagSum > 0)
                    {
                        _edges[index].flag = 0;
                    }
                    else
                    {
                        _edges[yMin].flag = 0;
                    }
                }
            }

            // Edges are sorted once by the order Edge.EdgeOrder gives with flag true, which must
            // put start rows ascending so activation below can stop at the first later edge.
            EdgeSort(0, nPts - 1, true);
     
            int m = 0;
            int ymax = -1;
            // Scanning starts at the first row of the first sorted edge; this throws for an empty
            // point list.
            int yScanMin = _edges[0].StartY;
            if (0 < nPts)
            {
                do
                {
                    // Edges m..ymax form the active set; each pass advances them one row before
                    // new ones are added.
                    n = m;
                    if (m <= ymax)
                    {
                        do
                        {
                            Edge.EdgeNext(_edges[n]);
                            n = n + 1;
                        } while (n <= ymax);
                    }

                    n = ymax + 1;
                    if (n < nPts)
                    {
                        // Edges whose first row has been reached join the active set by growing
                        // ymax.
                        while (_edges[n].StartY <= yScanMin)
                        {
                            Edge.EdgeActivate(_edges[n]);
                            ymax = ymax + 1;
                            n = n + 1;
                            if (n >= nPts)
                            {
                                break;
                            }
                        }
                    }

                    // The active edges are re-sorted with flag false so they can be paired left to
                    // right along the row.
                    EdgeSort(m, ymax, false);
                    n = m;
                    if (m <= ymax)
                    {
                        do
                        {
                            // An unflagged edge that ends on this row adds its own span only and
                            // is not paired.
                            if (_edges[n].EndY <= yScanMin && _edges[n].flag == 0)
                            {
                                InsertScan(yScanMin, _edges[n].LeftX, _edges[n].RightX, scanLines);
                                n = n + 1;
                            }
                            else
                            {
                                int leftX = _edges[n].LeftX;
                                x1 = _edges[n].RightX;
                                n = n + 1;
                                if (n > ymax)
                                {
                                    break;
                                }

                                // Ending unflagged edges between a pair are emitted alone so they
                                // do not break the pairing.
                                while (n <= ymax && _edges[n].EndY <= yScanMin && _edges[n].flag == 0)
                                {
                                    InsertScan(yScanMin, _edges[n].LeftX, _edges[n].RightX, scanLines);
                                    n = n + 1;
                                }

                                if (n > ymax)
                                {
                                    break;
                                }

                                // The span runs from the left edge's left x to the larger right x
                                // of the pair.
                                if (x1 < _edges[n].RightX)
                                {
                                    x1 = _edges[n].RightX;
                                }

                                InsertScan(yScanMin, leftX, x1, scanLines);
                                n = n + 1;
                            }
                        } while (n <= ymax);
                    }

                    yScanMin = yScanMin + 1;
                    // Edges that ended before the new row are swapped to the front and m moves
                    // past them, shrinking the active set.
                    for (int j = m; j <= ymax; j++)
                    {
                        if (_edges[j].EndY < yScanMin)
                        {
                            _edges[j] = _edges[m];
                            m = m + 1;
                        }
                    }
                } while (m < nPts);
            }

            _scanLines = new ScanLine[scanLines.Count];
            scanLines.CopyTo(_scanLines, 0);
            return _scanLines;
        }

        /// <summary>
        /// Gets the resolved scan lines.
        /// </summary>
        public ScanLine[] ScanLines
        {
            get { return _scanLines; }
        }

        /// <summary>
        /// Check if the old scan lines shall be maintained or not.
        /// If scan lines are to be maintained then move them.
        /// </summary>
        /// <param name="points">List with points defining a polygon.</param>
        /// <returns>True if maintain scan lines, false othervise.</returns>
        private bool CheckPointsAndMoveScanLines(List<Point> points)
        {
            int i, j;
            int numScanlines;
            int sizeChange;
            bool returnValue;

            returnValue = false;

            // Polygons with a different vertex count are always recomputed.
            if (points.Count == _points.Count)
            {
                // Check size change
                sizeChange = 0;
                int dindX = 0;
                int dindY = 0;
                for (i = 0; i < points.Count; i++)
                {
                    if (points[i] != _points[i])
                    {
                        sizeChange++;

                        // More than two changed vertices is treated as a move of the whole polygon
                        // when every vertex shares the offset of the first changed vertex.
                        if (sizeChange > 2)
                        {
                            break;
                        }
                    }
                }

                if (i < points.Count)
                { // Actually break occurred, counted error
                    dindX = points[i].X - _points[i].X;
                    dindY = points[i].Y - _points[i].Y;
                    returnValue = true;
                    for (j = 0; j < points.Count; j++)
                    {
                        if (points[j].X - _points[j].X != dindX || points[j].Y - _points[j].Y != dindY)
                        {
                            returnValue = false;
                        }
                    }
                }

                if (sizeChange > 2 && returnValue)
                {
                    // Move indexes
                    for (j = 0; j < _scanLines.Length; j++)
                    {
                        ScanLine line = _scanLines[j];
                        Point start = line.Start;
                        Point point3 = line.Start;
                        Point point = new Point(point3.X + dindX, start.Y + dindY);
                        line.Start = point;
                        _scanLines[j] = line;
                    }
                }
                else if (sizeChange == 0)
                {
                    returnValue = true;
                }

                // The stored points follow the input even when the lines are recomputed.
                _points = new List<Point>(points);
            }

            return returnValue;
        }

        /// <summary>
        /// Check if the old scan lines shall be maintained or not.
        /// If scan lines are to be maintained then move them.
        /// </summary>
        /// <param name="rect">Rectangle to check.</param>
        /// <returns>True if maintain scan lines, false othervise.</returns>
        private bool CheckRectPointsAndMoveScanLines(Rectangle rect)
        {
            if (_scanLines != null)
            {
                // IsEqual for rectangles compares only size, so a shifted rectangle of the same
                // size counts as equal.
                if (IsEqual(ref rect, ref _rectangle))
                {
                    // Move scan lines
                    Point origin = _rectangle.Location;
                    Point origin2 = rect.Location;
                    Point difference = Subtract(ref origin2, ref origin);
                    Point zero = new Point(0, 0);

                    if (!IsEqual(ref difference, ref zero))
                    {
                        for (int i = 0; i < _scanLines.Length; i++)
                        {
                            ScanLine line = _scanLines[i];
                            Point start = line.Start;
                            Point point = Add(ref start, ref difference);
                            line.Start = point;
                            _scanLines[i] = line;
                        }
                    }

                    _rectangle = rect;
                }
            }

            return false;
        }

        /// <summary>
        /// Resolves scan lines for a circle.
        /// </summary>
        /// <param name="rect">Circle bounding rectangle.</param>
        /// <returns>List with scan lines.</returns>
        private ScanLine[] ResolveCircleScanLines(Rectangle rect)
        {
            _rectangle = rect;
            List<ScanLine> scanLines = new List<ScanLine>();

            // radiusX holds the centre x, not a radius, and ymid is the centre y; both are rounded
            // away from zero.
            int radiusY = Round((double)(rect.Bottom - rect.Top) * 0.5);
            int radiusX = Round(((double)rect.Right + (double)rect.Left) * 0.5);
            int ymid = Round(((double)rect.Bottom + (double)rect.Top) * 0.5);

            int x = radiusX;
            // The walk starts at the top of the circle on the centre column and moves down to the
            // centre row.
            int y = ymid - radiusY;
            int err = 0;
            int dx;
            int dy;
            int xl;

            if (radiusY > 0)
            {
                do
                {
                    int dx2 = (x - radiusX) * 2;
                    int dy2 = (y - ymid) * 2;
                    dx = dy2 >= 0 ? -1 : 1;
                    dy = dx2 >= 0 ? 1 : -1;
                    // dr2 and dr3 are the squared-distance errors after a step in x or in y alone,
                    // err3 after a diagonal step; the step with the smallest error is taken.
                    int dr2 = dx * dx2 + err + 1;
                    int dr3 = dy * dy2 + err + 1;
                    int err3 = (dr3 - err) + dr2;
                    if (Math.Abs(dr3) <= Math.Abs(dr2))
                    {
                        if (Math.Abs(dr3) < Math.Abs(err3))
                        {
                            dx = 0;
                            err = dr3;
                        }
                        else
                        {
                            err = err3;
                        }
                    }
                    else if (Math.Abs(dr2) < Math.Abs(err3))
                    {
                        dy = 0;
                        err = dr2;
                    }
                    else
                    {
                        err = err3;
                    }

                    // A row is emitted only on steps that change y, so each row gets one span
                    // mirrored about the centre column.
                    if (dy != 0)
                    {
                        xl = radiusX + radiusX - x;
                        // The left end is clamped to 0; rows above the image are skipped but the
                        // mirrored rows below are not checked.
                        xl = xl >= 0 ? xl : 0;
                        if (y >= 0)
                        {
                            InsertScan(y, xl, x, scanLines);
                        }

                        // The same span is written for the row reflected about ymid, so the lower
                        // half comes without a second walk.
                        InsertScan(ymid + ymid - y, xl, x, scanLines);
                    }

                    x += dx;
                    y += dy;
                } while (y < ymid);

                // The centre row is added once after the loop.
                xl = radiusX + radiusX - x;
                xl = Math.Max(xl, 0);
                InsertScan(y, xl, x, scanLines);
            }

            // Transfer list to array for usage...
            _scanLines = new ScanLine[scanLines.Count];
            scanLines.CopyTo(_scanLines, 0);

            return _scanLines;
        }

        /// <summary>
        /// Inserts points on argument <paramref name="scanLines"/>.
        /// </summary>
        /// <param name="y">Y coordinate.</param>
        /// <param name="xl">X left coordinate.</param>
        /// <param name="xh">X right coordinate.</param>
        /// <param name="scanLines">Scanlines collection.</param>
        private void InsertScan(int y, int xl, int xh, List<ScanLine> scanLines)
        {
            ScanLine scanLine = new ScanLine();

            if (scanLines.Count > 0)
            {
                scanLine = scanLines[scanLines.Count - 1];

                // A span on the same row as the last one that overlaps or touches it is merged
                // into it instead of added.
                if (scanLine.Start.Y == y &&
                    ((xl >= scanLine.Start.X && xl <= (scanLine.Start.X + scanLine.Items) ||
                    ((scanLine.Start.X <= xh + 1) && (scanLine.Start.X >= xl)))))
                {
                    // Worked merge: last span 5..9 (Items 5) and new 8..12 give 5..12, so Items 8.
                    scanLine.Items = Math.Max(xh, scanLine.Start.X + scanLine.Items - 1)
                        - Math.Min(xl, scanLine.Start.X) + 1;
                    scanLine.Start = new Point(Math.Min(xl, scanLine.Start.X), y);
                    scanLines[scanLines.Count - 1] = scanLine;
                    return;
                }
            }

            // Items is inclusive, so xl 3 and xh 3 give one pixel.
            scanLine.Items = xh - xl + 1;
            scanLine.Start = new Point(xl, y);

            scanLines.Add(scanLine);
        }

        #region static functions

        /// <summary>
        /// Checks if rectangle is circular or not.
        /// </summary>
        /// <param name="rect">Rectangle to check.</param>
        /// <returns>True if rectangle is circular, false othervise.</returns>
        private static bool IsCircle(ref Rectangle rect)
        {
            return (rect.Width == rect.Height);
        }

        /// <summary>
        /// Checks if two points are equal.
        /// </summary>
        /// <param name="pt1">Point 1.</param>
        /// <param name="pt2">Point 2.</param>
        /// <returns>True if equal, false othervise.</returns>
        private static bool IsEqual(ref Point pt1, ref Point pt2)
        {
            return (pt1.X == pt2.X && pt1.Y == pt2.Y);
        }

        /// <summary>
        /// Checks if two rectangles are equal.
        /// </summary>
        /// <param name="rect1">Rectangle 1.</param>
        /// <param name="rect2">Rectangle 2.</param>
        /// <returns>True if equal, false othervise.</returns>
        private static bool IsEqual(ref Rectangle rect1, ref Rectangle rect2)
        {
            return (rect1.Width == rect2.Width && rect1.Height == rect2.Height);
        }

        /// <summary>
        /// Subtracts one point from another.
        /// </summary>
        /// <param name="pt1">Point 1.</param>
        /// <param name="pt2">Point 2.</param>
        /// <returns>Difference of two points.</returns>
        private static Point Subtract(ref Point pt1, ref Point pt2)
        {
            return new Point(pt1.X - pt2.X, pt1.Y - pt2.Y);
        }

        /// <summary>
        /// Adds to points.
        /// </summary>
        /// <param name="pt1">Point 1.</param>
        /// <param name="pt2">Point 2.</param>
        /// <returns>Sum of two points.</returns>
        private static Point Add(ref Point pt1, ref Point pt2)
        {
            return new Point(pt1.X + pt2.X, pt1.Y + pt2.Y);
        }

        //it rounds a float/double and returns a int
        private static int Round(double d)
        {
            return d >= 0 ? (int)(d + 0.5) : (int)(d - 0.5);
        }
        #endregion //static functions

        /// <summary>
        /// Perform a sort, left, right and flag
        /// </summary>
        /// <param name="left">Left edge coordinate.</param>
        /// <param name="right">Right edge coordinate.</param>
        /// <param name="flag">Scanline left to right.</param>
        private void EdgeSort(int left, int right, bool flag)
        {
            if (left < right)
            {
                Edge edge;
                int lower = left;
                int upper = right;
                // Quicksort on _edges[left..right], pivoting on the middle edge; the comparison
                // direction depends on flag.
                Edge midEdge = _edges[(left + right) / 2];

                do
                {
                    while (Edge.EdgeOrder(_edges[lower], midEdge, flag) > 0)
                    {
                        lower++;
                    }

                    while (Edge.EdgeOrder(midEdge, _edges[upper], flag) > 0)
                    {
                        upper--;
                    }

                    if (lower > upper)
                    {
                        break;
                    }

                    edge = _edges[lower];
                    _edges[lower] = _edges[upper];
                    _edges[upper] = edge;

                    lower = lower + 1;
                    upper = upper - 1;
                } while (lower <= upper);

                if (left < upper)
                {
                    EdgeSort(left, upper, flag);
                }

                if (lower < right)
                {
                    EdgeSort(lower, right, flag);
                }
            }
        }

        /// <summary>
        /// Returns the sign.
        /// </summary>
        /// <param name="x">Integer to calculate the sign on.</param>
        /// <returns>If 'x' is greater than zero, then returns 1, if less than zero, then returns -1 and 0 if zero.</returns>
        private static int IsSign(int x)
        {
            return x == 0 ? 0 : (x >= 1 ? 1 : -1);
        }

        private void ReleaseResources()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ReleaseResources();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
