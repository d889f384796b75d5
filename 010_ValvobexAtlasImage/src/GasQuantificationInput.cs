/*
 * Carries the input values for a gas quantification; every setter is internal, so only code inside
 * this assembly can fill them in.
 */
namespace Valvobex.Atlas.Image
{
    public class GasQuantificationInput
    {
        public bool IsValid { get; internal set; }

        public double AmbientTemperature { get; internal set; }

        public string Gas { get; internal set; }

        public string LeakType { get; internal set; }

        /// <summary>
        /// Stored as text, unlike the numeric temperature and distance fields.
        /// </summary>
        public string WindSpeed { get; internal set; }

        public int Distance { get; internal set; }

        public double ThresholdDeltaTemperature { get; internal set; }

        public bool Emissive { get; internal set; }
    }
}
