/*
 * Two-valued editor display mode, either Regular or Profile.
 */
namespace Valvobex.Atlas.Wpf.UI
{
	public enum EditorDisplayMode
	{
		Regular,
		Profile
	}
}
