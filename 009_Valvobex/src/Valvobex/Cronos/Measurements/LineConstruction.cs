/*
 * Rasterises one straight segment between two integer points into the pixels it passes through,
 * using an integer error term that steps along the longer axis. Update stores the endpoints,
 * computes a slope and rebuilds the point array, and the constructor that takes endpoints calls it
 * immediately. The parameterless constructor leaves Points null until Update runs.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

namespace Valvobex.Cronos.Measurements
{
	public class LineConstruction
	{
		private Point _start;
		private Point _end;
		/// <summary>
		/// Pixels from start to end, both included; the array is replaced on each Update.
		/// </summary>
		private Point[] _points;
		private double _slope;

		public LineConstruction()
		{
			_start = new Point();
			_end = new Point();

			_slope = 0.0;
		}

		public LineConstruction(Point start, Point end):
			this()
		{
			Update(start, end);
		}

		public Point[] Points
		{
			get { return _points; }
		}

		public void Update(Point start, Point end)
		{
			_start = start;
			_end = end;

			_slope = this.CalculateSlope(_start, _end);
			this.BuildLinePoints(_start, _end);
		}

		/// <summary>
		/// The slope is dy/dx, or 0 for horizontal, vertical or coincident endpoints; for example,
		/// (1,1) to (3,5) gives 2.
		/// </summary>
		private double CalculateSlope(Point start, Point end)
		{
			double slope = 0.0;

			if (start.X != end.X && start.Y != end.Y)
			{
				double lx = (double)end.X - (double)start.X;
				double ly = (double)end.Y - (double)start.Y;

				if (lx != 0)
				{
					slope = ly / lx;
				}
			}

			return slope;
		}

		private void BuildLinePoints(Point start, Point end)
		{
			List<Point> arr = new List<Point>();

			int dx, dy, abs_dx, abs_dy, sign_dy, sign_dx, straightStep, err, diagonalStep;
			Point pt1 = start;
			Point pt2 = end;

			// The start is always the first pixel.
			arr.Add(pt1);

			dx = pt2.X - pt1.X;
			dy = pt2.Y - pt1.Y;
			abs_dx = Math.Abs(dx);
			abs_dy = Math.Abs(dy);
			sign_dy = (dy > 0) ? 1 : ((dy < 0) ? -1 : 0);
			sign_dx = (dx > 0) ? 1 : ((dx < 0) ? -1 : 0);

			/* Determine drive axis */
			if (abs_dx >= abs_dy)
			{
				// When stepping along x, the segment (0,0) to (5,2) gives straightStep 4,
				// diagonalStep -6 and err -1. It yields (0,0), (1,0), (2,1), (3,1), (4,2), (5,2):
				// one pixel per x step, with the endpoint included.
				straightStep = 2 * abs_dy;                  /* minimum step */
				diagonalStep = straightStep - 2 * abs_dx;            /* diagonal step */
				err = straightStep - abs_dx;               /* start with this value */
				// The do-while always takes one step. With coincident endpoints x does not move,
				// so the loop ends after one pass and the start appears twice.
				do
				{
					pt1.X = pt1.X + sign_dx;               /* x in driving direction */
					if (err > 0)            /* diagonal step necessary ? */
					{
						pt1.Y = pt1.Y + sign_dy;           /* increment y */
						err += diagonalStep;                  /* diagonal */
					}
					else err += straightStep;                    /* straight */
					arr.Add(pt1);
				} while (pt1.X != pt2.X);
			}
			else                                 /* y is driving axis */
			{
				// The same stepping is used with x and y swapped when the segment is steeper than
				// 45°.
				straightStep = 2 * abs_dx;                  /* minimum step */
				diagonalStep = straightStep - 2 * abs_dy;            /* diagonal step */
				err = straightStep - abs_dy;               /* start with this value */
				do
				{
					pt1.Y = pt1.Y + sign_dy;               /* y in driving direction */
					if (err > 0)            /* diagonal step necessary ? */
					{
						pt1.X = pt1.X + sign_dx;           /* increment x */
						err += diagonalStep;                  /* diagonal */
					}
					else err += straightStep;                    /* straight */
					arr.Add(pt1);
				} while (pt1.Y != pt2.Y);
			}

			//fill array
			_points = new Point[arr.Count];
			arr.CopyTo(_points, 0);
		}
	}
}
