using System.Linq;
using System.Drawing;

namespace Palm_Graph
{
    /// <summary>
    /// Scaling between two rectangles
    /// </summary>
    public class ScalingRectangle
    {
        RectangleF m_clScaleIn, m_clScaleOut;
        double InMin { get; set; }
        double InMax { get; set; }
        double OutMin { get; set; }
        double OutMax { get; set; }
        /// <summary>
        /// Constructor for a scaling functions
        /// </summary>
        public ScalingRectangle(RectangleF scaleIn, RectangleF scaleOut)
        {
            m_clScaleIn = scaleIn;
            m_clScaleOut = scaleOut;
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
        private static double Scale(double input, double inMin, double inMax, double outMin, double outMax)
        {
            // Linear map taking inMin to outMin and inMax to outMax; inputs outside the range
            // extrapolate. Equal inMin and inMax give infinity or NaN, not an exception.
            double m = (outMax - outMin) / (inMax - inMin); // Gradient
            return (input * m) + outMin - (inMin * m);
        }
    }
}
