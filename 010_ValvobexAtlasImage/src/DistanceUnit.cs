namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Specifies the metric used when displaying distances in the user interface.
    /// </summary>
    public enum DistanceUnit
    {
        /// <summary>
        /// Distances are measured in meters.
        /// </summary>
        Meter,
        /// <summary>
        /// Distances are measured in feet.
        /// </summary>
        Feet,

        // Name used by other parts.
        Meters = Meter
    }
}
