using System.Windows;
using System.Windows.Media;
using Valvobex.Atlas.Image.Isotherms;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// Each instance is created once and then shared by every editor, so changing a returned
    /// instance affects all of them.
    /// </summary>
    internal static class EditorOverlayOptions
    {
        private static OverlayOptions thermalOverlayOptions;
        private static OverlayOptions visualImageOverlayOptions;

        /// <summary>
        /// Used for the thermal preview, where measurement shapes stay visible.
        /// </summary>
        public static OverlayOptions ThermalImageEditingOverlayOptions
        {
            get
            {
                if (thermalOverlayOptions == null)
                {
                    // The white background is used for rectangle isotherms to make sure that the inner 
                    // area of the rectangle is not transparent.
                    // It's fine to not remove the background after editing since the rectangle isotherm 
                    // is removed when editing is cancelled.
                    thermalOverlayOptions = new OverlayOptions()
                    {
                        ThermalViewerBackground = new SolidColorBrush(Colors.White),
                        MeasurementShapesVisibility = Visibility.Visible
                    };
                }
                return thermalOverlayOptions;
            }
        }

        /// <summary>
        /// Used by the previews when the visual image is shown.
        /// </summary>
        public static OverlayOptions VisualImageEditingOverlayOptions
        {
            get
            {
                if (visualImageOverlayOptions == null)
                {
                    // There should be no overlays on the visual image
                    visualImageOverlayOptions = new NoneOverlayOptions();
                }
                return visualImageOverlayOptions;
            }
        }
    }
}
