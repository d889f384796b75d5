/*
 * Lists six value states: Ok, Warning, Invalid, Overflow, Underflow and None.
 */
namespace Valvobex.Atlas.Wpf.UI.Converters
{
    public enum ValueStates
    {
        Ok,
        Warning,
        Invalid,
        Overflow,
        Underflow,
        None
    }
}
