namespace Valvobex.Atlas.Wpf.UI.Interfaces
{
    using System.Drawing;

    /// <summary>
    /// A provider of overlays to the rendering of the thermal image that this overlay presenter is applied to. 
    /// </summary>
    public interface IOverlayProvider
    {
        /// <summary>
        /// Retrieves an overlay that should be applied onto the thermal image during playback or live
        /// </summary>
        /// <returns>A bitmap composed of transparent and non-transparent areas to be drawn on top of the presented thermal image</returns>
        Bitmap GetOverlay();
    }
}
