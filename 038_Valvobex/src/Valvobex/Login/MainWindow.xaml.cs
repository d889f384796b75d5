/*
 * Hosts a login control in a window that closes itself once the control reports a login change,
 * keeping that event's arguments for code that opened the window. Its theme property also recolors
 * the window.
 */
using System.Security.Authentication;
using System.Windows;
using System.Windows.Media;

namespace Valvobex.Login
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // Set through the property so the black and white brushes apply.
            LoginTheme = LoginThemes.Dark;
            LoginControl.LoggedInChanged += LoginControl_LoggedIn_Changed;
        }

        public LoginChangedEventArgs LoginChangedEventArgs { get; set; }

        private void LoginControl_LoggedIn_Changed(object sender, LoginChangedEventArgs e)
        {
            // Stored before Close so the result is still readable after the window is gone.
            LoginChangedEventArgs = e;
            Close();
        }

        private LoginThemes loginTheme;

        public LoginThemes LoginTheme
        {
            get { return loginTheme; }
            set 
            {
                loginTheme = value;
                // SFO hits default and keeps the current brushes.
                switch (loginTheme)
                {
                    case LoginThemes.Dark:
                        Background = Brushes.Black;
                        Foreground = Brushes.White;
                        break;
                    case LoginThemes.Light:
                        Background = Brushes.White;
                        Foreground = Brushes.Black;
                        break;
                    default:
                        break;
                } 
            }
        }


    }
}
