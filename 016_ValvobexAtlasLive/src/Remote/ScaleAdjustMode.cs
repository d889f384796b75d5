/*
 * Manual is 0, so a default value means manual adjustment.
 */
namespace Valvobex.Atlas.Live.Remote
{
	public enum ScaleAdjustMode
	{
		Manual,
		Auto
	}
}
