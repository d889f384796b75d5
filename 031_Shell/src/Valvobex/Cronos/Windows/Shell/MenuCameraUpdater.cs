/*
 * Listens for a user status change event and refreshes this control's view with the new user name.
 * The event handler may run on whichever thread publishes the event, so the refresh is sent to the
 * UI dispatcher.
 */
using Valvobex.Cronos.Windows.Shell.Infrastructure;
using Prism.Events;
using System;
using System.Windows;
using System.Windows.Controls;
using Unity;

namespace Valvobex.Cronos.Windows.Shell
{
    /// <summary>
    /// Interaction logic for MenuCameraUpdater.xaml
    /// </summary>
    public partial class MenuCameraUpdater : UserControl
    {
        public MenuCameraUpdater()
        {
            InitializeComponent();
            // The subscription is made once per instance, when it is constructed, and the event
            // payload is the user name string.
            Utilities.Container.Resolve<IEventAggregator>().GetEvent<Infrastructure.Events.UserStatusChanged>().Subscribe((userName) => AuthenticationStateChanged(userName));
        }

        void UserLogout(object sender, RoutedEventArgs e)
        {
            // Executes the shared help menu command with no parameter.
            ShellCommands.HelpMenuCommand.Execute(null);
        }

        private void AuthenticationStateChanged(string username)
        {
            (System.Windows.Application.Current.Dispatcher).Invoke(new Action(() => UpdateView(username)));
        }

    }
}
