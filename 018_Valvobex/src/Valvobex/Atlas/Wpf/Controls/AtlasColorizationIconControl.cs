/*
 * Icon control that adds a FillBrush dependency property. Unless it is set, FillBrush is a
 * transparent solid brush that every instance shares as the metadata default.
 */
using System.Windows;
using System.Windows.Media;

namespace Valvobex.Atlas.Wpf.Controls
{
    /// <summary>
    /// AtlasIconControl that accepts a color brush
    /// </summary>
    public class AtlasColorizationIconControl : AtlasIconControl
    {
        public static DependencyProperty FillBrushProperty = DependencyProperty.Register(
            "FillBrush", typeof(Brush), typeof(AtlasColorizationIconControl), new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));

        public Brush FillBrush
        {
            get { return (Brush)GetValue(FillBrushProperty); }
            set { SetValue(FillBrushProperty, value); }
        }
    }
}
