namespace Valvobex.Atlas.Image.Filters
{
    /// <summary>
    /// Defines subtraction modes
    /// </summary>
    public enum SubtractionModeRefFrame
    {
        /// <summary>
        /// Subtraction with reference frame (preferred)
        /// </summary>
        SubtractRefFrame,
        /// <summary>
        /// Subtraction with previous frame
        /// </summary>
        SubtractPrevFrame
    }
}
