using System.Windows;
using System.Windows.Media;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// What the viewer draws over an image: the measurement shapes and the thermal viewer's background.
    /// </summary>
    public class OverlayOptions
    {
        public OverlayOptions()
        {
            MeasurementShapesVisibility = Visibility.Visible;
        }

        public Visibility MeasurementShapesVisibility { get; set; }

        public Brush ThermalViewerBackground { get; set; }
    }

    /// <summary>
    /// No overlay at all.
    /// </summary>
    public class NoneOverlayOptions : OverlayOptions
    {
        public NoneOverlayOptions()
        {
            MeasurementShapesVisibility = Visibility.Collapsed;
        }
    }
}
