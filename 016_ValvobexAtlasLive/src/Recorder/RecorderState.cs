/*
 * Three recorder states. Stopped is 0, so a default value reads as Stopped.
 */
namespace Valvobex.Atlas.Live.Recorder
{
	public enum RecorderState
	{
		Stopped,
		Paused,
		Recording
	}
}
