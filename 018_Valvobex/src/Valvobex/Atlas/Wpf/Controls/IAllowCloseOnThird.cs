/*
 * Declares one yes-or-no check, AllowCloseOnThird, for implementers to answer.
 */
namespace Valvobex.Atlas.Wpf.Controls
{
    public interface IAllowCloseOnThird
    {
        bool AllowCloseOnThird();
    }
}
