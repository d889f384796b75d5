/*
 * Rasterizes the segment between two integer points into the pixels along it with an integer
 * error-stepping loop, including both endpoints, and records its slope. Update recomputes both
 * from new endpoints, so one instance can follow a moving segment, as Line does. The constructor
 * with points runs Update immediately, while the parameterless one leaves Points null until Update
 * is called.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Valvobex.GALVEFEN.IR.Formats.Measurement
{
    /// <summary>
    /// Summary description for LineConstruction.
    /// </summary>
	public class LineConstruction : IDisposable
	{
		// Methods
		public LineConstruction(System.Drawing.Point start, System.Drawing.Point end)
		{
			this._slope = 0;
			this.Update(start, end);
		}

		public LineConstruction()
		{
			this._slope = 0;
		}

		private void ReleaseManagedResources()
		{
		}

		// Properties
		public System.Drawing.Point[] Points
		{
			get
			{
				return this._points;
			}
		}
		// Methods
		public void Update(System.Drawing.Point start, System.Drawing.Point end)
		{
			this._start = start;
			this._end = end;

			this._slope = this.CalculateSlope(this._start, this._end);
			this.BuildLinePoints(this._start, this._end);
		}

		/// <summary>
		/// Vertical and horizontal segments both give 0; otherwise the result is dy/dx, so (0,0) to
		/// (4,2) gives 0.5.
		/// </summary>
		private double CalculateSlope(System.Drawing.Point start, System.Drawing.Point end)
		{
			double slope = 0;
			int startY;
			int endY;
			if ((start.X != end.X))
			{
				startY = start.Y;
				endY = end.Y;
				if ((startY != endY))
				{
					double deltaY = endY - startY;
					double deltaX = end.X - start.X;
					if ((deltaX != 0))
					{
						slope = (deltaY / deltaX);
					}
				}
			}
			return slope;
		}

		private void BuildLinePoints(System.Drawing.Point start, System.Drawing.Point end)
		{
			List<System.Drawing.Point> points;
			int absDeltaY;
			int absDeltaX;
			int stepY;
			int stepX;
			int deltaY;
			int deltaX;
			int straightStep;
			int diagonalStep;

			points = new List<System.Drawing.Point>();

			points.Add(start);
			deltaX = end.X - start.X;
			deltaY = end.Y - start.Y;
			absDeltaX = Math.Abs(deltaX);
			absDeltaY = Math.Abs(deltaY);
			if ((deltaY > 0))
			{
				stepY = 1;
			}
			else
			{
				// Sign of deltaY: -1 when negative, and ~(-1) = 0 when zero.
				diagonalStep = -1;
				if ((deltaY >= 0))
				{
					diagonalStep = ~diagonalStep;
				}
				stepY = diagonalStep;
			}
			if ((deltaX > 0))
			{
				stepX = 1;
			}
			else
			{
				diagonalStep = -1;
				if ((deltaX >= 0))
				{
					diagonalStep = ~diagonalStep;
				}
				stepX = diagonalStep;
			}
			// Steps along the longer axis one pixel at a time; the error term decides when the
			// shorter axis also moves.
			if ((absDeltaX >= absDeltaY))
			{
				// Trace (0,0) to (4,2): straightStep 4, diagonalStep -4 and error 0 give (1,0),
				// (2,1), (3,1), (4,2) after the start.
				straightStep = (absDeltaY * 2);
				diagonalStep = (straightStep - (absDeltaX * 2));
				deltaY = (straightStep - absDeltaX);
				// The do-while runs at least once, so equal endpoints yield the start point twice.
				do
				{
					start.X = (start.X + stepX);
					if ((deltaY > 0))
					{
						start.Y = (start.Y + stepY);
						deltaY = (deltaY + diagonalStep);
					}
					else
					{
						deltaY = (deltaY + straightStep);
					}
					points.Add(start);
				}
				while ((start.X != end.X));
			}
			else
			{
				// Same loop with the axes swapped when the Y distance is longer; stepY cannot be
				// zero here.
				straightStep = (absDeltaX * 2);
				diagonalStep = (straightStep - (absDeltaY * 2));
				deltaY = (straightStep - absDeltaY);
				do
				{
					start.Y = (start.Y + stepY);
					if ((deltaY > 0))
					{
						start.X = (start.X + stepX);
						deltaY = (deltaY + diagonalStep);
					}
					else
					{
						deltaY = (deltaY + straightStep);
					}
					points.Add(start);
				}
				while ((start.Y != end.Y));
			}
			// Copied into an array of exactly points.Count entries, which Points returns directly.
			this._points = new System.Drawing.Point[(points.Count - 1) + 1];
			points.CopyTo(this._points, 0);

		}



		/// <summary>
		///  This method is used to release  item resources
		/// </summary>
		/// <remarks></remarks>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// ReleaseManagedResources is empty, so disposing releases nothing.
			if (disposing)
			{
				this.ReleaseManagedResources();
			}
		}


		///------------------------------------------------------------------------------
		// <summary>
		//  This method is used to release  item resources
		// </summary>
		///------------------------------------------------------------------------------
		public void Dispose()
		// Implements IDisposable.Dispose
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}



		// Fields
		private System.Drawing.Point _start;
		private System.Drawing.Point _end;
		private System.Drawing.Point[] _points;
		private double _slope;


	}
}
