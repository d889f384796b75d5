/*
 * Base view model that lets XAML commands close, minimize, drag or dismiss a window without
 * holding a reference to it. Each command calls an Action property, and BaseWindow fills those
 * actions when this object becomes its DataContext. Until then, every call is a no-op because the
 * actions are invoked with null-conditional calls.
 */
using System;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using Valvobex.Cronos.Windows.Shell.Infrastructure.Dialogs;

namespace Valvobex.Cronos.Windows.Shell.Dialogs;

public class WindowBehaviourViewModel
    : BindableBase,
      IWindowBehaviourViewModel
{
    #region Private fields

    private readonly DelegateCommand<object> _closeCommand;
    private readonly DelegateCommand _escKeyDownCommand;
    private readonly DelegateCommand _minimizeCommand;

    private Action<object> _close;
    private Action _drag;
    private Action _minimize;
    private Action _escKey;

    #endregion Private fields

    #region Construction

    public WindowBehaviourViewModel()
    {
        _closeCommand = new DelegateCommand<object>(CloseWindow);
        _escKeyDownCommand = new DelegateCommand(EscKeyDown);
        _minimizeCommand = new DelegateCommand(MinimizeWindow);
    }

    #endregion Construction
    #region Public properties

    public DelegateCommand<object> CloseCommand
    {
        get => _closeCommand;
    }

    public DelegateCommand EscKeyDownCommand
    {
        get => _escKeyDownCommand;
    }

    public DelegateCommand MinimizeCommand
    {
        get => _minimizeCommand;
    }

    /// <summary>
    /// Public setters let BaseWindow attach handlers with +=; assigning with = would drop any
    /// already attached.
    /// </summary>
    public Action<object> Close
    {
        get => _close;
        set => _close = value;
    }

    public Action Drag
    {
        get => _drag;
        set => _drag = value;
    }

    public Action Minimize
    {
        get => _minimize;
        set => _minimize = value;
    }

    public Action EscKey
    {
        get => _escKey;
        set => _escKey = value;
    }

    #endregion Public properties
    #region Public and internal methods

    /// <summary>
    /// Virtual so subclasses can intercept closing; the argument passes through unchanged, e.g. the
    /// button value GenericDialog checks for Ok.
    /// </summary>
    public virtual void CloseWindow(object type)
    {
        Close?.Invoke(type);
    }

    /// <summary>
    /// Only the left button triggers a drag, matching WPF's DragMove, which needs the left mouse
    /// button pressed.
    /// </summary>
    public void DragWindow(object sender, MouseButtonEventArgs args)
    {
        if (args.ChangedButton != MouseButton.Left)
        {
            return;
        }

        Drag?.Invoke();
    }

    #endregion Public and internal methods
    #region Private and protected methods

    private void MinimizeWindow()
    {
        Minimize?.Invoke();
    }

    private void EscKeyDown()
    {
        EscKey?.Invoke();
    }

    #endregion Private and protected methods
}
