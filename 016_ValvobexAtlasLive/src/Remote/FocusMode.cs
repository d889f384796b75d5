/*
 * Focus commands Far, Near, Stop and Auto, numbered 0 to 3.
 */
namespace Valvobex.Atlas.Live.Remote
{
	public enum FocusMode
	{
		Far,
		Near,
		Stop,
		Auto
	}
}
