/*
 * Paired readings for the dp1 and dp2 channels. Each channel has a trigger type, state, byte frame
 * timestamp, unsigned count and int line timestamp.
 */
namespace Valvobex.Atlas.Live.Interfaces
{
	public struct TriggerInfo
	{
		public int dp1_trig_type;

		public int dp2_trig_type;

		public bool dp1_trig_state;

		public bool dp2_trig_state;

		public byte dp1_frame_ts;

		public byte dp2_frame_ts;

		public uint dp1_trig_count;

		public uint dp2_trig_count;

		public int dp1_line_ts;

		public int dp2_line_ts;
	}
}
