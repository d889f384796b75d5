using System.Linq;

namespace Palm_Graph
{
    /// <summary>
    /// Scaling between two values
    /// </summary>
    public class Scaling
    {
        public double InMin { get; set; }
        public double InMax { get; set; }
        public double OutMin { get; set; }
        public double OutMax { get; set; }

        /// <summary>
        /// Constructor for a scaling functions
        /// </summary>
        /// <param name="inMin">Input minimum</param>
        /// <param name="inMax">Input maximum</param>
        /// <param name="outMin">Output minimum</param>
        /// <param name="outMax">Output maximum</param>
        public Scaling(double inMin, double inMax, double outMin, double outMax)
        {
            InMin = inMin;
            InMax = inMax;
            OutMin = outMin;
            OutMax = outMax;
        }

        /// <summary>
        /// Scale input from input range to output range
        /// </summary>
        /// <param name="input">Input</param>
        /// <returns>Scaled input</returns>
        public double Scale(double input)
        {
            return Scale(input, InMin, InMax, OutMin, OutMax);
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
        public static double Scale(double input, double inMin, double inMax, double outMin, double outMax)
        {
            // Linear map with no clamping. GraphScale passes input 5 over 0..25 onto 0..255: m =
            // 10.2, result 51. An outMin above outMax reverses the direction, as GraphScale does
            // for screen Y. Equal inMin and inMax give infinity or NaN.
            double m = (outMax - outMin) / (inMax - inMin); // Gradient
            return (input * m) + outMin - (inMin * m);
        }
    }
}
