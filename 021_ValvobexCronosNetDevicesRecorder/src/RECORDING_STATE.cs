/*
 * Recorder states carried by status events; idle is zero and recording is two.
 */
namespace Valvobex.Cronos.Net.Devices.Recorder
{
    #region Definitions
    public enum RECORDING_STATE
    {
        IDLE = 0,
        PRE_RECORDING = 1,
        RECORDING = 2
    };
    #endregion
}
