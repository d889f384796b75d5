/*
 * Two-valued color pick mode, either Simple or Advanced.
 */
namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
	public enum ColorPickMode
	{
		Simple,
		Advanced
	}
}
