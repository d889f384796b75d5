/*
 * Swaps watermark placeholders for the real user name and password boxes on focus, checks that
 * both are filled, and then either accepts the configured offline credentials at once or runs a
 * server login on a BackgroundWorker. Enter and the login button both go through Login_OnClick.
 * The host learns the outcome only through the LoggedInChanged event, and failures are also shown
 * in the LoginError text. The loading indicator is visible only while a server login is running.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using Valvobex.Atlas.Wpf.Common.Threading;
using Valvobex.Login.Common;
using Visibility = System.Windows.Visibility;

namespace Valvobex.Login.Controls
{
    /// <summary>
    /// Interaction logic for LoginControl.xaml
    /// </summary>
    public partial class LoginControl : UserControl
    {
        public LoginControl()
        {
            this.InitializeComponent();
            this.Loaded += this.LoginControl_Loaded;
        }

        /// <summary>
        /// Loaded can fire more than once, and each time the loading indicator is reset to hidden.
        /// Only the server login path makes it visible again.
        /// </summary>
        private void LoginControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.LoadingControl.Visibility = Visibility.Hidden;

        }

        /// <summary>
        /// Focusing the placeholder swaps it for the real box and moves focus there, so typing goes
        /// into UserName rather than the watermark.
        /// </summary>
        private void UserNameWatermarked_GotFocus(object sender, RoutedEventArgs e)
        {
            this.UserNameWatermarked.Visibility = Visibility.Hidden;
            this.UserName.Visibility = Visibility.Visible;
            this.UserName.Focus();
        }

        /// <summary>
        /// The placeholder comes back only when the box is left empty. Typed text keeps the real
        /// box visible.
        /// </summary>
        private void UserName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.UserName.Text))
            {
                this.UserName.Visibility = Visibility.Hidden;
                this.UserNameWatermarked.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// This is the same swap as for the user name, applied to the password box.
        /// </summary>
        private void PasswordWatermarked_GotFocus(object sender, RoutedEventArgs e)
        {
            this.PasswordWatermarked.Visibility = Visibility.Hidden;
            this.Password.Visibility = Visibility.Visible;

            this.Password.Focus();
        }

        private void Password_LostFocus(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.Password.Password))
            {
                this.Password.Visibility = Visibility.Hidden;
                this.PasswordWatermarked.Visibility = Visibility.Visible;
            }
        }

        private void UserName_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void Password_PasswordChanged(object sender, RoutedEventArgs e)
        {

        }

        private void Password_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {

        }

        /// <summary>
        /// Both the message and the caption come from resource keys read through
        /// LTExtension.GetValue.
        /// </summary>
        private void WhyRegister_OnClick(object sender, RoutedEventArgs e)
        {
            MessageBox.Show(
                Helpers.LTExtension.GetValue("WhyRegisterInformation"),
                Helpers.LTExtension.GetValue("WhyRegister"),
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk);
        }


        /// <summary>
        /// Event Handler if user press Enter, then the login will start
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KeyPressed(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Return starts a login. Passing a null sender is harmless because Login_OnClick
            // never reads sender or e.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                this.Login_OnClick(null, new RoutedEventArgs());
            }
        }

        private void Login_OnClick(object sender, RoutedEventArgs e)
        {
            // An empty user name or password shows the same generic LoginError message and returns
            // before any offline check or background work.
            if (string.IsNullOrEmpty(this.UserName.Text))
            {
                this.LoginError.Text = Helpers.LTExtension.GetValue("LoginError");
                this.LoginError.Visibility = Visibility.Visible;
                return;
            }

            if (string.IsNullOrEmpty(this.Password.Password))
            {
                this.LoginError.Text = Helpers.LTExtension.GetValue("LoginError");
                this.LoginError.Visibility = Visibility.Visible;
                return;
            }

            // Hides any error left over from an earlier attempt once both fields are filled.
            this.LoginError.Visibility = Visibility.Collapsed;

            var userName = this.UserName.Text;
            var password = this.Password.Password;
            // Both worker lambdas capture loginResult: DoWork replaces it and RunWorkerCompleted
            // reads it, so it has to stay a local shared by the closures.
            var loginResult = new LoginChangedEventArgs();
            var bw = new BackgroundWorker();

            // Offline mode without a server login; its user name and password are the program's
            // OfflineUserName and OfflinePassword settings.
            if (userName == ConfigurationManager.AppSettings["OfflineUserName"] && password == ConfigurationManager.AppSettings["OfflinePassword"])
            {
                loginResult = new LoginChangedEventArgs()
                {
                    Company = string.Empty,
                    Email = userName,
                    FirstName = userName,
                    LastName = " ",
                    LogInError = false,
                    IsLoggedIn = true
                };
                // The offline path raises the event synchronously and returns before the worker
                // starts, so the loading indicator is never shown.
                this.OnLoggedInChanxged(loginResult);
                return;
            }

            bw.DoWork += (_, _) =>
            {
                // DoWork runs off the UI thread, so the indicator change is wrapped in
                // Run.Dispatched.
                Run.Dispatched(() => { LoadingControl.Visibility = Visibility.Visible; });
                RightNowLoginClient login = new RightNowLoginClient();
                loginResult = login.LogIn(userName, password);

                Helpers.TraceListnerManager.TraceWriteLine("Login Thread Ready");
            };

            bw.RunWorkerCompleted += (_, _) =>
            {
                Run.Dispatched(() => { LoadingControl.Visibility = Visibility.Hidden; });
                // The event fires on success or when LogInError is set. A result with LogInError
                // true and IsLoggedIn false raises the event and also shows the error text. A
                // result with neither flag set shows only the text.
                if (loginResult.LogInError || loginResult.IsLoggedIn)
                {
                    this.OnLoggedInChanxged(loginResult);
                }

                if (!loginResult.IsLoggedIn)
                {
                    this.LoginError.Text = Helpers.LTExtension.GetValue("LoginError");
                    this.LoginError.Visibility = Visibility.Visible;
                }
            };
            // Login_OnClick returns right away, and the outcome is handled later in
            // RunWorkerCompleted.
            bw.RunWorkerAsync();


        }



        public event EventHandler<LoginChangedEventArgs> LoggedInChanged;

        /// <summary>
        /// The delegate is copied to a local before the null check, so a handler removed between
        /// the check and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnLoggedInChanxged(LoginChangedEventArgs e)
        {
            var handler = LoggedInChanged;
            if (handler != null) handler(this, e);
        }
    }
}
