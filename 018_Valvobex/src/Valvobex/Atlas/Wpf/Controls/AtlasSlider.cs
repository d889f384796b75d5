/*
 * Slider that makes the default style keyed on AtlasSlider its look.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.Controls
{
    public class AtlasSlider : Slider
    {
        static AtlasSlider()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasSlider), new FrameworkPropertyMetadata(typeof(AtlasSlider)));
        }
    }
}
