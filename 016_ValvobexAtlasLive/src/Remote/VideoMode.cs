/*
 * None is 2, so a default value is Pal rather than None.
 */
namespace Valvobex.Atlas.Live.Remote
{
	public enum VideoMode
	{
		Pal,
		Ntsc,
		None
	}
}
