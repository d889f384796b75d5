/*
 * Relay modes run from 0 to 5, while Unknown is set apart at 65535.
 */
namespace Valvobex.Atlas.Live.IO
{
	public enum RelaySettings
	{
		NotUsed,
		Low,
		High,
		FrameStartRise,
		FrameStartFall,
		Digin,
		Unknown = 65535
	}
}
