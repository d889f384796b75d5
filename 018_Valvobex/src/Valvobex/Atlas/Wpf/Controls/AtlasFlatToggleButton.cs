/*
 * Toggle button that makes the default style keyed on AtlasFlatToggleButton its look.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Valvobex.Atlas.Wpf.Controls
{
	public class AtlasFlatToggleButton : ToggleButton
	{
		static AtlasFlatToggleButton()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasFlatToggleButton), new FrameworkPropertyMetadata(typeof(AtlasFlatToggleButton)));
		}
	}
}
