using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Valvobex.Login
{
    /// <summary>
    /// Keeps the signed-in user. Check shows the login window only while nobody is signed in;
    /// Logout drops the kept login so the next Check asks again.
    /// </summary>
    public static class LoginManager
    {
        private static LoginChangedEventArgs login;

        public static LoginThemes LoginTheme { get; set; }

        public static event EventHandler<LoginChangedEventArgs> LoginChanged;

        public static void Check()
        {
            Completed(login ?? ShowLoginWindow());
        }

        public static void Logout()
        {
            login = null;
        }

        /// <summary>
        /// While the login window is the application's only window, closing it would end the
        /// application under WPF's default shutdown mode; the mode is held at explicit shutdown
        /// until the window has closed, so the caller can open its own window after it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static LoginChangedEventArgs ShowLoginWindow()
        {
            var application = Application.Current;
            var shutdownMode = application != null ? application.ShutdownMode : ShutdownMode.OnLastWindowClose;
            if (application != null) application.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            try
            {
                var window = new MainWindow { LoginTheme = LoginTheme };
                window.ShowDialog();
                return window.LoginChangedEventArgs;
            }
            finally
            {
                if (application != null) application.ShutdownMode = shutdownMode;
            }
        }

        /// <summary>
        /// A window closed without a result counts as neither logged in nor a login error.
        /// </summary>
        internal static void Completed(LoginChangedEventArgs e)
        {
            e = e ?? new LoginChangedEventArgs();
            login = e.IsLoggedIn ? e : null;
            var handler = LoginChanged;
            if (handler != null) handler(null, e);
        }
    }
}
