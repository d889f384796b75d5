using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.Controls {
    /// <summary>
    /// class that implements a Control specialization to facilitate rendering icons
    /// collected in a pages dictionary for WPF application
    /// </summary>
    public class AtlasIconControl : Control {
        static AtlasIconControl() {
            // Makes WPF look up a default style keyed by this type, not by Control.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasIconControl), new FrameworkPropertyMetadata(typeof(AtlasIconControl)));
        }
    }
}
