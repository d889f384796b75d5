namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Specifies which temperature scale is used.
    /// </summary>
    public enum TemperatureUnit
    {
        /// <summary>
        /// Celsius.
        /// </summary>
        Celsius,
        /// <summary>
        /// Fahrenheit.
        /// </summary>
        Fahrenheit,
        /// <summary>
        /// Kelvin.
        /// </summary>
        Kelvin,
        /// <summary>
        /// Signal mode; no temperature unit applicable.
        /// </summary>
        Signal
    }
}
