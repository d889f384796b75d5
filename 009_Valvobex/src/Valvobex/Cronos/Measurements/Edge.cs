using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.Measurements
{
    /// <summary>
    /// Edge state for a scan-line polygon fill: an integer, Bresenham-style stepping of x along y
    /// between the two endpoints.
    /// </summary>
    public class Edge
    {
        public long y0;  // lower end of edge
        public long x0;
        public long y1;  // upper end of edge
        public long x1;
        public long e;   // slope error	
        public long dx;      // non-integer direction of x
        public long sdx;     // integer step size in x
        public long dy;      // step size in y
        public long x;       // current intersection of edge with scan line
        public long y;       //    '      '         '     '    '     '   '
        public long xl;      //!< x coordinate for the left peak point
        public long xh;      //!< x coordinate for the right peak point
        public long flag;

        public Edge() { }

        /// <summary>
        /// Copy constructor; every field must be listed here, or a cloned edge loses its stepping
        /// state.
        /// </summary>
        public Edge(Edge e)
        {
            x0 = e.x0;
            y0 = e.y0;
            x1 = e.x1;
            y1 = e.y1;
            x = e.x;
            y = e.y;
            dx = e.dx;
            dy = e.dy;
            sdx = e.sdx;
            this.e = e.e;
            xl = e.xl;
            xh = e.xh;
            flag = e.flag;
        }
    }
}
