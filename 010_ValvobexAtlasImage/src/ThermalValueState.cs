namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Describes the state of a <see cref="ThermalValue"/> instance.
    /// </summary>
    public enum ThermalValueState
    {
        /// <summary>
        /// Indicates that the ThermalValue instance has no valid value.
        /// </summary>
        Invalid = 0,
        /// <summary>
        /// Indicates that the ThermalValue instance is not related to any of the below (only IRSDK 1.0 property).
        /// </summary>
        None = 1,
        /// <summary>
        /// Normal temperature.
        /// </summary>
        Ok = 2,
        /// <summary>
        /// Temperature too high.
        /// </summary>
        Overflow = 3,
        /// <summary>
        /// Temperature too low.
        /// </summary>
        Underflow = 4,
        /// <summary>
        /// Temperature is getting too high.
        /// </summary>
        Warning = 5
    }
}
