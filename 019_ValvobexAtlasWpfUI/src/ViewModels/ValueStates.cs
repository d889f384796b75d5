/*
 * Lists seven value states; NotExisting sits between Underflow and None.
 */
using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    public enum ValueStates
    {
        Ok,
        Warning,
        Invalid,
        Overflow,
        Underflow,
        NotExisting,
        None
    }
}
