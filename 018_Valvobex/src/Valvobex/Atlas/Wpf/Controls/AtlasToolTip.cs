using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.Controls
{
	/// <summary>
	/// Simple ToolTip that applies Valvobex Atlas style
	/// </summary>
	public class AtlasToolTip : ToolTip
    {
        static AtlasToolTip()
        {
            // Default style is keyed by this type instead of ToolTip.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasToolTip), new FrameworkPropertyMetadata(typeof(AtlasToolTip)));
        }
    }
}
