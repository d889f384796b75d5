namespace Valvobex.Atlas.Image.Fusion
{
    /// <summary>
    /// Describes color modes for images
    /// </summary>
    public enum VisualColorMode
    {
        /// <summary>
        /// Color
        /// </summary>
        Color = 0,
        
        /// <summary>
        /// Black and White
        /// </summary>
        BlackAndWhite = 1,

        Palette = Color,

        GrayScale = BlackAndWhite
    }
}
