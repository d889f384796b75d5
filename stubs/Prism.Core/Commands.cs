// Stand-in for Prism's DelegateCommand, DelegateCommand<T> and CompositeCommand (Prism.Commands),
// which no served package gives: commands that run the delegates handed to them, and a composite that
// runs every command registered with it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action _executeMethod;
        private readonly Func<bool> _canExecuteMethod;

        public DelegateCommand(Action executeMethod)
            : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute() => _canExecuteMethod();

        public void Execute() => _executeMethod();

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        bool ICommand.CanExecute(object parameter) => CanExecute();

        void ICommand.Execute(object parameter) => Execute();
    }

    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _executeMethod;

        public DelegateCommand(Action<T> executeMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(T parameter) => true;

        public void Execute(T parameter) => _executeMethod(parameter);

        bool ICommand.CanExecute(object parameter) => true;

        void ICommand.Execute(object parameter) => Execute((T)parameter);
    }

    public class CompositeCommand : ICommand
    {
        private readonly List<ICommand> _registeredCommands = new List<ICommand>();

        public event EventHandler CanExecuteChanged;

        public IList<ICommand> RegisteredCommands => _registeredCommands.ToList();

        public void RegisterCommand(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            if (command == this)
                throw new ArgumentException("Cannot register a CompositeCommand in itself.");

            // A command registered twice is added twice here and then runs twice, and a registered
            // command's CanExecuteChanged is not passed on. Prism's CompositeCommand throws on a
            // second registration of the same command, and it re-raises CanExecuteChanged whenever
            // a registered command raises it.
            _registeredCommands.Add(command);
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>True when at least one command is registered and all of them can execute.</summary>
        public bool CanExecute(object parameter) =>
            _registeredCommands.Count > 0 && _registeredCommands.All(c => c.CanExecute(parameter));

        public void Execute(object parameter)
        {
            foreach (var command in _registeredCommands.ToList())
                command.Execute(parameter);
        }
    }
}
