using System.Windows;

namespace Valvobex.Cronos.Windows.Shell
{
    public partial class MenuCameraUpdater
    {
        /// <summary>
        /// The camera updater item is offered only while a user is logged in.
        /// </summary>
        private void UpdateView(string username)
        {
            CameraUpdaterMenuItem.Visibility = string.IsNullOrEmpty(username) ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
