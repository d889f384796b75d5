namespace Valvobex.Atlas.Image.Filters
{
    /// <summary>
    /// Defines subtraction modes for reference frame
    /// </summary>
    public enum SubtractionModeCalculation
    {
        /// <summary>
        /// No absolute value subtraction mode (preferred)
        /// </summary>
        SubtractNoAbsValue,
        /// <summary>
        /// Use absolut value for subtraction mode
        /// </summary>
        SubtractAbsValue
    }
}
