using System;

namespace Valvobex.Cronos.Windows.Shell.Infrastructure.Dialogs
{
    /// <summary>
    /// The window actions a view model calls; the hosting window sets them.
    /// </summary>
    public interface IWindowBehaviourViewModel
    {
        Action<object> Close { get; set; }
        Action Minimize { get; set; }
        Action Drag { get; set; }
        Action EscKey { get; set; }
    }

    /// <summary>
    /// The dialog button that closed a dialog.
    /// </summary>
    public enum Buttons
    {
        Ok,
        Cancel
    }
}
