using System.Linq;
using System.Drawing;

namespace Palm_Graph
{
    /// <summary>
    /// Scaling 2D points between minimum and maximum values
    /// </summary>
    public class Scaling2D
    {
        /// <summary>
        /// Each axis is mapped on its own: X from InMin.X..InMax.X to OutMin.X..OutMax.X, and Y
        /// likewise. An OutMin above OutMax flips that axis.
        /// </summary>
        public PointF InMin { get; set; }
        public PointF InMax { get; set; }
        public PointF OutMin { get; set; }
        public PointF OutMax { get; set; }

        public Scaling2D(PointF inMin, PointF inMax, PointF outMin, PointF outMax)
        {
            InMin = inMin;
            InMax = inMax;
            OutMin = outMin;
            OutMax = outMax;
        }

        /// <summary>
        /// Scale point
        /// </summary>
        /// <param name="input">Input</param>
        /// <returns>Scaled point</returns>
        public PointF Scale(PointF input)
        {
            PointF output = new PointF(
                Scale(input.X, InMin.X, InMax.X, OutMin.X, OutMax.X),
                Scale(input.Y, InMin.Y, InMax.Y, OutMin.Y, OutMax.Y));
            return output;
        }
        /// <summary>
        /// Scale input to an integer Point
        /// </summary>
        /// <param name="input">Input</param>
        /// <returns>Scaled Point</returns>
        public Point ScaleToPoint(PointF input)
        {
            // The int casts truncate toward zero: 12.9 becomes 12 and -0.7 becomes 0.
            Point output = new Point(
                (int)Scale(input.X, InMin.X, InMax.X, OutMin.X, OutMax.X),
                (int)Scale(input.Y, InMin.Y, InMax.Y, OutMin.Y, OutMax.Y));
            return output;
        }
        /// <summary>
        /// Invert scaling between input to output
        /// </summary>
        public Scaling2D InvertScale()
        {
            // Swapping the ranges turns a value-to-pixel mapping into the pixel-to-value one, and
            // the other way round.
            return new Scaling2D(OutMin, OutMax, InMin, InMax);
        }

        /// <summary>
        /// Scale input from an input set to an output set
        /// </summary>
        /// <param name="input">Input</param>
        /// <param name="inMin">Input min</param>
        /// <param name="inMax">Input max</param>
        /// <param name="outMin">Output min</param>
        /// <param name="outMax">Output max</param>
        /// <returns>Scaled variable</returns>
        private static float Scale(float input, float inMin, float inMax, float outMin, float outMax)
        {
            // Mapping 0..10 onto 0..200 gives m = 20, so 2.5 maps to 50. Equal inMin and inMax
            // divide by zero, giving infinity or NaN rather than an exception.
            float m = (outMax - outMin) / (inMax - inMin); // Gradient
            return (input * m) + outMin - (inMin * m);
        }
    }
}
