/*
 * Two enumerations choose whether a subtraction keeps its sign or takes the absolute value, and
 * whether it uses a reference frame or the previous frame.
 */
namespace Valvobex.Cronos.IR
{
    public enum SubstractionModeCalculation
    {
        SubstractNoAbsValue,
        SubstractAbsValue
    }

    public enum SubstractionModeRefFrame
    {
        SubstractRefFrame,
        SubstractPrevFrame
    }
}
