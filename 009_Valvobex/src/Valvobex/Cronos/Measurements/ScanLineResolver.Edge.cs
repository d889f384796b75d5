/******************************************************************************
| File                :   Edge.cs
| Module              :   ir
| Description         :   Edge structure and methods to generate a area table.
'******************************************************************************/

using Valvobex.Cronos.IR.Formats;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;

namespace Valvobex.Cronos.Measurements
{
	/// <summary>
	/// Holds one polygon edge's endpoints and its scanline stepping state. EdgePrepare sets the
	/// geometry, EdgeActivate gives the first row's span, and each EdgeNext call advances one row.
	/// </summary>
	public class Edge
	{
        /// <summary>
        /// After EdgePrepare, StartY &lt;= EndY.
        /// </summary>
        public int StartY;
        public int StartX;
        public int EndY;
        public int EndX;

        /// <summary>
        /// Stepping state: DeltaX and DeltaY are non-negative, StepX is +1 or -1, and LeftX..RightX
        /// is the span covered on the current row.
        /// </summary>
        public int 		ErrorTerm;
        public int 		DeltaX;
        public int 		StepX;
        public int 		DeltaY;
        public int 		CurrentX;
        public int 		CurrentY;
        public int 		LeftX;
        public int 		RightX;
        public int 		flag;

        public Edge(Edge edge)
        {
            StartX = edge.StartX;
            StartY = edge.StartY;
            EndX = edge.EndX;
            EndY = edge.EndY;
            CurrentX = edge.CurrentX;
            CurrentY = edge.CurrentY;
            DeltaX = edge.DeltaX;
            DeltaY = edge.DeltaY;
            StepX = edge.StepX;
            ErrorTerm = edge.ErrorTerm;
            LeftX = edge.LeftX;
            RightX = edge.RightX;
            flag = edge.flag;
        }
		public Edge()
		{
		}

		/// <summary>
		/// Endpoints are swapped as a pair so the edge always runs downward in y. A vertical edge
		/// gets DeltaX 0 and StepX -1. ErrorTerm and the span are left for EdgeActivate.
		/// </summary>
		public static void EdgePrepare(Edge edge, int x0, int y0, int x1, int y1)
		{
            if (y0 > y1)
            {
                int tmp = y0;
                y0 = y1;
                y1 = tmp;
                tmp = x0;
                x0 = x1;
                x1 = tmp;
            }
            edge.CurrentX = x0;
            edge.CurrentY = y0;
            edge.StartX = x0;
            edge.StartY = y0;
            edge.EndX = x1;
            edge.EndY = y1;
            if (x1 > x0)
            {
		        edge.DeltaX  = x1-x0;
                edge.StepX = 1;
	        }
	        else
	        {
		        edge.DeltaX  = x0-x1;
		        edge.StepX = -1;
	        }
	        edge.DeltaY  = y1-y0;
        }

		/// <summary>
		/// Returns 1 when p1 is smaller, so a sort with this comparer gives descending order. With
		/// flag set it compares StartY, then StartX, then EndX; otherwise it compares LeftX only.
		/// </summary>
		public static int EdgeOrder(Edge p1, Edge p2, [MarshalAs(UnmanagedType.U1)]bool flag)
		{
            // Compare the edges in an edge array table.
            if (flag)
            {
		        //flag is set, so we want to sort on the y
                if (p1.StartY < p2.StartY)
                    return 1;
                else if (p1.StartY > p2.StartY)
                    return -1;

                // y are the same, compare x
                if (p1.StartX < p2.StartX)
                    return 1;
                else if (p1.StartX > p2.StartX)
                    return -1;
                // x and y are the same, compare x1
                if (p1.EndX < p2.EndX)
                    return 1;
                else if (p1.EndX > p2.EndX)
                    return -1;
            }
	        else
	        {
                // compare min x
		        if (p1.LeftX < p2.LeftX)
			        return 1;
                else if (p1.LeftX > p2.LeftX)
			        return -1;
            }

            // objects are equal
            return 0;
        }

		/// <summary>
		/// Advances CurrentY by one row. A steep edge (DeltaY &gt;= DeltaX) moves at most one x
		/// step per row and covers a single pixel. A shallow edge steps x until the error term
		/// turns positive and covers LeftX..RightX.
		/// </summary>
		public static void EdgeNext(Edge edge)
		{
            int i;
	        if (edge.DeltaY >= edge.DeltaX)
	        {
                i = edge.ErrorTerm + edge.DeltaX * 2;
		        edge.ErrorTerm = i;
		        if (i >= 0)
		        {
			        edge.CurrentX = edge.StepX + edge.CurrentX;
			        edge.ErrorTerm = i - edge.DeltaY*2;
		        }
		        edge.CurrentY = edge.CurrentY +1;
                i = edge.CurrentX;
                edge.LeftX = i;
                edge.RightX = i;
            }
            else
            {
                edge.LeftX = edge.CurrentX;

                i = edge.ErrorTerm + edge.DeltaY * 2;
                edge.ErrorTerm = i;
                if (i <= 0)
                {
                    do {
                        edge.CurrentX = edge.StepX + edge.CurrentX;
                        i = edge.DeltaY*2 + edge.ErrorTerm;
                        edge.ErrorTerm = i;
                    } while (i <= 0);
                }
                edge.ErrorTerm = edge.ErrorTerm - edge.DeltaX *2;

                i = edge.CurrentX;
                edge.RightX = i;
                edge.CurrentX = edge.StepX + i;

                i =  edge.CurrentY + 1;
                edge.CurrentY = i;
                // On the last row the run can overshoot, so RightX is clamped to EndX. Example:
                // for (0,0)-(5,1) the loop reaches x = 7, and the clamp gives 5.
                if (i >= edge.EndY)
                    edge.RightX = edge.EndX;
            }
            // With StepX -1 the run goes leftward, so the ends are swapped to keep LeftX <=
            // RightX.
            i = edge.LeftX;
            int k = edge.RightX;
            if (i > k)
            {
                edge.LeftX = k;
                edge.RightX = i;
            }
        }
		/// <summary>
		/// Sets ErrorTerm and the span for the edge's first row, which EdgeNext then continues.
		/// </summary>
		public static void EdgeActivate(Edge edge)
		{
            int i = edge.DeltaY;
	        if (i == 0)
	        {
		        // A horizontal edge fills its whole extent, StartX..EndX, in one row.
		        edge.ErrorTerm = -edge.DeltaX;
		        edge.LeftX  = edge.StartX;
		        edge.RightX  = edge.EndX;
	        }
	        else
	        {
                int j = edge.DeltaX;
                int k;

                if (i >= j)
                {
			        edge.ErrorTerm  = -i;
                    k = edge.CurrentX;
                    edge.LeftX = k;
                    edge.RightX = k;
                }
                else
                {
                    edge.LeftX = edge.CurrentX;

                    // Example: for (0,0)-(5,1), dx = 5 and dy = 1. The error starts at -3, and the
                    // loop steps x to 2 with error 1. After subtracting 10 the error is -9, the
                    // first row covers 0..2, and CurrentX becomes 3.
                    k = i * 2 - j;
                    edge.ErrorTerm = k;
                    if (k <= 0)
                    {
                        do {
                            edge.CurrentX = edge.StepX + edge.CurrentX;
                            j = edge.DeltaY*2 + edge.ErrorTerm;
                            edge.ErrorTerm = j;
                        } while (j <= 0);
                    }
                    edge.ErrorTerm = edge.ErrorTerm - edge.DeltaX *2;

                    k = edge.CurrentX;
                    edge.RightX = k;
                    edge.CurrentX = edge.StepX + k;
                }
            }
            int l = edge.LeftX;
            i = edge.RightX;
            if (l > i)
            {
                edge.LeftX = i;
                edge.RightX = l;
            }
        }
	}
}
