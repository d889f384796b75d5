namespace Valvobex.Cronos.Filter.Adapter
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Valvobex.Cronos.ImageProcessing;


    /// <summary>
    /// Finds how the visual (DC) image lies over the IR image from pairs of matching points.
    /// </summary>
    public class DcAlignment
    {
        /// <summary>
        /// Least-squares fit of ir = centreIr + pan + zoom * rotate(rotation) * (dc - centreDc) over
        /// the point pairs (rotation in degrees, centres at half the image sizes). Without pairs the
        /// result is zoom 1, no rotation, no pan; one pair gives only the pan.
        /// </summary>
        public AlignmentParams CreateAlignment(List<Point> coordinatesIr, List<Point> coordinatesDc, int width, int height, int widthDc, int heightDc)
        {
            AlignmentParams result = new AlignmentParams { zoom = 1f };
            int n = Math.Min(coordinatesIr.Count, coordinatesDc.Count);
            if (n == 0)
                return result;
            double irX = 0, irY = 0, dcX = 0, dcY = 0;
            for (int i = 0; i < n; i++)
            {
                irX += coordinatesIr[i].X; irY += coordinatesIr[i].Y;
                dcX += coordinatesDc[i].X; dcY += coordinatesDc[i].Y;
            }
            irX /= n; irY /= n; dcX /= n; dcY /= n;
            double dot = 0, cross = 0, norm = 0;
            for (int i = 0; i < n; i++)
            {
                double dx = coordinatesDc[i].X - dcX, dy = coordinatesDc[i].Y - dcY;
                double ix = coordinatesIr[i].X - irX, iy = coordinatesIr[i].Y - irY;
                dot += dx * ix + dy * iy;
                cross += dx * iy - dy * ix;
                norm += dx * dx + dy * dy;
            }
            double a = norm > 0 ? dot / norm : 1, b = norm > 0 ? cross / norm : 0;
            result.zoom = (float)Math.Sqrt(a * a + b * b);
            result.rotation = (float)(Math.Atan2(b, a) * 180.0 / Math.PI);
            double cx = dcX - widthDc / 2.0, cy = dcY - heightDc / 2.0;
            result.panX = (int)Math.Round(irX - width / 2.0 - (a * cx - b * cy));
            result.panY = (int)Math.Round(irY - height / 2.0 - (b * cx + a * cy));
            return result;
        }
    }
}
