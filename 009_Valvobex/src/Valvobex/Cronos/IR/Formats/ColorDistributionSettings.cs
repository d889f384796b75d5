/*
 * Carries the numeric settings that refine a colour distribution as a plain value type of nineteen
 * double properties with no logic. Being a struct, it is copied on assignment, so changing a copy
 * leaves the original as it was, and a default instance holds zero in every setting.
 */
namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>Settings that refine a ColorDistribution (IScale3).</summary>
    public struct ColorDistributionSettings
    {
        public double AlphaNoise { get; set; }
        public double BetaHf { get; set; }
        public double BetaLf { get; set; }
        public double BetaMix { get; set; }
        public double DetailHeadroom { get; set; }
        public double DetailToBackground { get; set; }
        public double FootRoom { get; set; }
        public double Gain { get; set; }
        public double Gamma { get; set; }
        public double HeadRoom { get; set; }
        public double HighLimit { get; set; }
        public double HpBlendingAmount { get; set; }
        public double LinearMix { get; set; }
        public double LinearPercent { get; set; }
        public double LowLimit { get; set; }
        public double MaxGain { get; set; }
        public double OutlierPercent { get; set; }
        public double PercentPerBin { get; set; }
        public double SmoothingFactor { get; set; }
    }
}
