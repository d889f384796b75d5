/*
 * Two directions, with Forward as 0 and therefore the default.
 */
namespace Valvobex.Atlas.Live.WinForms
{
	internal enum Direction
	{
		Forward,
		Reverse
	}
}
