/*
 * Button that makes the default style keyed on AtlasFlatButton its look.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.Controls
{
	public class AtlasFlatButton : Button
	{
		static AtlasFlatButton ()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(AtlasFlatButton), new FrameworkPropertyMetadata(typeof(AtlasFlatButton)));
		}
	}
}
