using System;
using System.Windows.Input;

namespace Valvobex.Atlas.Wpf.Common.Commands
{
    /// <summary>
    ///     Shared part of the delegate commands: handlers of <see cref="CanExecuteChanged" /> hear the WPF
    ///     re-queries and the raises of ListenOn.
    /// </summary>
    public abstract class DelegateCommandBase : ICommand
    {
        internal EventHandler canExecuteChanged;

        public event EventHandler CanExecuteChanged
        {
            add
            {
                canExecuteChanged += value;
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                canExecuteChanged -= value;
                CommandManager.RequerySuggested -= value;
            }
        }

        public abstract bool CanExecute(object parameter);

        public abstract void Execute(object parameter);

        internal void RaiseCanExecuteChanged()
        {
            var handler = canExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
