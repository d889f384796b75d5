/*
 * Declares one yes-or-no check, AllowCloseOnOk, for implementers to answer.
 */
namespace Valvobex.Atlas.Wpf.Controls
{
    public interface IAllowCloseOnOk
    {
        bool AllowCloseOnOk();
    }
}
