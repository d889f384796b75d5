namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Describes the deccompressed format of a visual image.
    /// <seealso cref="IThermalImage.VisualImageFormat"/>
    /// </summary>
    public enum VisualImageFormat
    {
        /// <summary>
        /// The format is unknown.
        /// </summary>
        Unknown,
        /// <summary>
        /// Uncompressed JPEG format.
        /// </summary>
        Jpg,
        /// <summary>
        /// Uncompressed YUV format.
        /// <seealso cref="Bitmap"/>
        /// </summary>
        Yuy2,
        /// <summary>
        /// Uncompressed ARGB format.
        /// <seealso cref="Bitmap"/>
        /// </summary>
        Argb32
    }
}
