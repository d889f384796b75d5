namespace Valvobex.Atlas.Image.ImageProcessing
{
    /// <summary>
    /// The available color options for the gas filter
    /// </summary>
    internal enum GasColor
    {
        /// <summary>
        /// Gray
        /// </summary>
        Gray = 0,

        /// <summary>
        /// Green
        /// </summary>
        Green = 1,

        /// <summary>
        /// Green-magenta
        /// </summary>
        GreenMagenta = 2
    }
}
