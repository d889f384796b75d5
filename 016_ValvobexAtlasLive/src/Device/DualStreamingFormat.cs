/*
 * Lists the two dual streaming formats: Dual and Fusion.
 */
namespace Valvobex.Atlas.Live.Device
{
	public enum DualStreamingFormat
	{
		Dual,
		Fusion
	}
}
