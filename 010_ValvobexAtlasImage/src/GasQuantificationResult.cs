/*
 * Holds the computed flow and concentration, which only this assembly can set.
 */
namespace Valvobex.Atlas.Image
{
    public class GasQuantificationResult
    {
        public double Flow { get; internal set; }

        public double Concentration { get; internal set; }
    }
}
