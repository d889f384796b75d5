namespace Valvobex.Cronos.IR.Formats
{
    using Valvobex.GALVEFEN.IR.Formats;
    using System.IO;

    /// <summary>
    /// Detects and creates Cronos format objects.
    /// </summary>
    public class AtsSdkFactory
    {
        /// <summary>
        /// Creates Format object.
        /// </summary>
        /// <param name="stream">Stream to probe for format.</param>
        /// <returns>Format object if recognised, null if not.</returns>
        public virtual IFormat Create(Stream stream)
        {
            // Try create regular PTW file...
            if (PTW_Format.IsFormatSupported(stream))
            {
                return new PTW_Format();
            }

            // Try create JPEG PTW file...
            if (JPEGPTW_Format.IsFormatSupported(stream))
            {
                return new JPEGPTW_Format();
            }

            // No Ats format match...
            return null;
        }
    }
}
