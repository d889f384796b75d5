/*
 * None is 0 and All is 1, so a default value is None.
 */
namespace Valvobex.Atlas.Live.WinForms
{
	internal enum Selection
	{
		None,
		All
	}
}
