namespace Valvobex.Atlas.Image.Measurements
{
    /// <summary>
    /// Describes scale types for histograms
    /// </summary>
    public enum HistogramScaleType
    {
        /// <summary>
        /// Fixed
        /// </summary>
        Fixed,

        /// <summary>
        /// Auto
        /// </summary>
        Auto
    }
}
