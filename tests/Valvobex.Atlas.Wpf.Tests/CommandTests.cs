/*
 * Tests DelegateCommand and its ListenOn extension with a small Observable view model. Its two
 * properties raise PropertyChanged, one through an expression and one through a name. ListenOn
 * ties a command's canExecuteChanged to changes of one named property.
 */
using System;
using System.Collections.Generic;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Common.Extensions;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Xunit;

public class CommandTests
{
    private class ViewModel : Observable
    {
        private bool _canRun;
        private string _title;

        public bool CanRun
        {
            get { return _canRun; }
            // Raises the change through the expression overload; Title below uses the string
            // overload, so both routes reach ListenOn.
            set { _canRun = value; OnPropertyChanged(() => CanRun); }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; OnPropertyChanged("Title"); }
        }
    }

    [Fact]
    public void ExecuteRunsTheActionAndCanExecuteAsksThePredicate()
    {
        var vm = new ViewModel();
        var runs = 0;
        // The plain command asks its predicate on each call; the typed one takes a string and
        // refuses null.
        var command = new DelegateCommand(() => runs++, () => vm.CanRun);
        var typed = new DelegateCommand<string>(s => vm.Title = s, s => s != null);

        // CanRun starts false, so CanExecute follows it from false to true.
        Assert.False(command.CanExecute(null));
        vm.CanRun = true;
        Assert.True(command.CanExecute(null));
        command.Execute(null);
        Assert.Equal(1, runs);

        Assert.False(typed.CanExecute(null));
        typed.Execute("x");
        Assert.Equal("x", vm.Title);
        // A command built with only an action reports that it can execute.
        Assert.True(new DelegateCommand(() => { }).CanExecute(null));
    }

    // The public CanExecuteChanged also joins WPF's CommandManager (PresentationCore, absent under
    // Mono), so these tests listen on the handler list that ListenOn raises.
    [Fact]
    public void ListenOnRaisesCanExecuteChangedOnlyForTheNamedProperty()
    {
        var vm = new ViewModel();
        var raised = new List<object>();
        // Only CanRun is watched: a Title change must raise nothing, and a CanRun change raises
        // once with the command as sender.
        var command = new DelegateCommand(() => { }, () => vm.CanRun).ListenOn(vm, x => x.CanRun);
        command.canExecuteChanged += (s, e) => raised.Add(s);

        vm.Title = "other";
        Assert.Empty(raised);
        vm.CanRun = true;
        Assert.Equal(new object[] { command }, raised);
    }

    [Fact]
    public void ListenOnTakesTheNameWhenTheAccessIsNotOnTheParameter()
    {
        var vm = new ViewModel();
        var raised = 0;
        // x => vm.Title reads the captured vm rather than the parameter, yet the name Title is
        // still taken from it, so setting Title raises once.
        var command = DelegateCommandExtensions.ListenOn(new DelegateCommand<object>(o => { }), vm, x => vm.Title);
        command.canExecuteChanged += (s, e) => raised++;

        vm.Title = "t";

        Assert.Equal(1, raised);
    }
}
