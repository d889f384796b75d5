using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Valvobex.Reporting.Common.Helpers
{
    /// <summary>
    /// Messages to the user: a modal message box, or a notification window that closes itself.
    /// </summary>
    public static class MsgUI
    {
        public static void Show(string message)
        {
            MessageBox.Show(message);
        }

        /// <summary>
        /// Shows the message without blocking; it closes after autoCloseSeconds (0 leaves it open).
        /// </summary>
        public static void Notification(string message, int autoCloseSeconds = 0)
        {
            var window = new Window
            {
                Content = new TextBlock { Text = message, Margin = new Thickness(12), TextWrapping = TextWrapping.Wrap, MaxWidth = 400 },
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Topmost = true,
                ShowInTaskbar = false
            };
            if (autoCloseSeconds > 0)
            {
                var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(autoCloseSeconds) };
                timer.Tick += (s, e) => { timer.Stop(); window.Close(); };
                timer.Start();
            }
            window.Show();
        }
    }
}
