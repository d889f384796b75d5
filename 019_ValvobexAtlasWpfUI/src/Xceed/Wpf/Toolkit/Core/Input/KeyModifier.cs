/*
 * Lists key modifiers: None, Blocked, Ctrl, Shift and Alt with left and right variants, Space and
 * Exact.
 */
using Xceed.Wpf.Toolkit;

namespace Xceed.Wpf.Toolkit.Core.Input
{
    public enum KeyModifier
    {
        None,
        Blocked,
        Ctrl,
        LeftCtrl,
        RightCtrl,
        Shift,
        LeftShift,
        RightShift,
        Alt,
        LeftAlt,
        RightAlt,
        Space,
        Exact
    }
}
