/*
 * Default is 0, and High, Medium and Low follow as 1 to 3.
 */
namespace Valvobex.Atlas.Live.Discovery
{
	public enum VideoQuality
	{
		Default,
		High,
		Medium,
		Low
	}
}
