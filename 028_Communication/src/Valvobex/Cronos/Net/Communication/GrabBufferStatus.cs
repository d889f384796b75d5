/*
 * States of a grab buffer: Free, Grabbed or Locked, numbered 0 to 2.
 */
namespace Valvobex.Cronos.Net.Communication
{
    public enum GrabBufferStatus
    {
        // 0x0
        Free = 0,
        // 0x1
        Grabbed = 1,
        // 0x2
        Locked = 2
    };
}
