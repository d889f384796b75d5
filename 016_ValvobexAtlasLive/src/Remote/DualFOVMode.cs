/*
 * Two modes, with Wide as 0, so a default value is Wide.
 */
namespace Valvobex.Atlas.Live.Remote
{
	public enum DualFOVMode
	{
		Wide,
		Tele
	}
}
