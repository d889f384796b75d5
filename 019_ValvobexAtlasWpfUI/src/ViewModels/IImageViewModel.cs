using System.Windows.Media.Imaging;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// Supplies the rendered pixels of the current image.
    /// </summary>
    public interface IImageViewModel
    {
        /// <summary>
        /// Returns an in-memory snapshot of the current state of the actual image 
        /// </summary>
        /// <returns>A BitmapSource used to draw the current image</returns>
        /// <remarks>The snapshot only contain color and tone information, no image information (camera data, temperature scale, return value)</remarks>
        BitmapSource ImageBitmapSource { get; }
    }
}
