using System.Drawing;

namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// Bitmap and drawing overloads give the same unscaled image.
    /// </summary>
    public interface IDefaultImage
    {
        /// <summary>
        /// Get an unmodified (original) image of the file, does not scalled.
        /// </summary>
        /// <returns> Cloned image. </returns>
        Bitmap Image();

        /// <summary>
        /// Draws an unmodified (original) image of the file, does not scalled.
        /// </summary>
        void Image(Graphics graphics);
    }
}
