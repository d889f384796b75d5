/*
 * Lists how a click selects content: default, single-click or double-click select-all.
 */
namespace Valvobex.Atlas.Wpf.Controls
{
    public enum ClickSelectionBehavior
    {
        Default,
        SelectAllOnSingleClick,
        SelectAllOnDoubleClick
    }
}
