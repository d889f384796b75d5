/*
 * Base dialog window that lets a view model close, minimize, drag or dismiss it without holding a
 * window reference. Whenever DataContext changes to an IWindowBehaviourViewModel, the window
 * attaches its own actions to that view model's callbacks.
 */
using System.Windows;
using Valvobex.Cronos.Windows.Shell.Infrastructure.Dialogs;

namespace Valvobex.Cronos.Windows.Shell.Dialogs;

/// <summary>
/// Implements the base dialog window.
/// </summary>
public class BaseWindow
    : Window
{
    #region Construction

    /// <summary>
    /// Initializes a new instance of the BaseWindow class.
    /// </summary>
    public BaseWindow()
        : base()
    {
        DataContextChanged += BaseWindow_DataContextChanged;
    }

    #endregion Construction
    #region Private and protected methods

    private void BaseWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Any other DataContext, including null, is ignored.
        if (!(DataContext is IWindowBehaviourViewModel viewModel))
        {
            return;
        }

        // Uses +=, so each DataContext change adds another set of handlers. Minimize and Escape
        // both pass null to CloseOrHide, which in this class closes the window.
        viewModel.Close     += (type) => CloseOrHide(type);
        viewModel.Minimize  += () => CloseOrHide(null);
        viewModel.Drag      += () => DragMove();
        viewModel.EscKey    += () => CloseOrHide(null);
    }

    /// <summary>
    /// GenericDialog overrides this to hide instead of close; the argument identifies what
    /// triggered the request.
    /// </summary>
    protected virtual void CloseOrHide(object type)
    {
        Close();
    }

    #endregion Private and protected methods
}
