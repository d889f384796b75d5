using System;
using System.Runtime.CompilerServices;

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

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static LoginChangedEventArgs ShowLoginWindow()
        {
            var window = new MainWindow { LoginTheme = LoginTheme };
            window.ShowDialog();
            return window.LoginChangedEventArgs;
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
