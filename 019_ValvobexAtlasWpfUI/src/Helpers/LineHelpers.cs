using System;
using System.Drawing;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Palettes;

namespace Valvobex.Atlas.Wpf.UI.Helpers
{
    /// <summary>
    /// This is helper class for lines.
    /// </summary>
    public static class LineHelpers
    {
        /// <summary>
        /// Simply create a batch of points that can represent a line
        /// </summary>
        /// <param name="p1">From</param>
        /// <param name="p2">To</param>
        /// <param name="quantity">amount of points to create</param>
        /// <returns>Array of points</returns>
        public static Point[] GetPoints(Point p1, Point p2, int quantity = -1)
        {
            if (quantity < 0)
            {
                // By default there is one point per whole unit of straight-line length, and at
                // least one point. For example, (0,0) to (3,4) gives 5 points.
                quantity = Math.Max(1, (int)Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y)));
            }

            var points = new Point[quantity];
            int dy = (p2.Y - p1.Y);
            int dx = (p2.X - p1.X);
            // When X is unchanged the division gives infinity (or NaN when both points are equal),
            // not an exception. In those cases yb / div gives x offset 0.
            double div = ((p2.Y - p1.Y) * 1.0 / (p2.X - p1.X));
            // From here on, quantity is the index of the last point, which is always set to p2
            // exactly.
            quantity--;
            for (double i = 0; i < quantity; i++)
            {

                // On a horizontal line, div is 0, so points are spaced along X only.
                double yb = div == 0 ? 0 : dy * (i / quantity);
                double xb = div == 0 ? dx * (i / quantity) : yb / div;

                points[(int)i] = new Point((int)Math.Round(xb) + p1.X, (int)Math.Round(yb) + p1.Y);
            }

            points[quantity] = p2;

            return points;
        }
    }
}
