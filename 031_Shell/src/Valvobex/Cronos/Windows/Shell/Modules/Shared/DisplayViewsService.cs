using System;
using System.Windows.Controls;
using Valvobex.Cronos.Windows.Shell.Dialogs;
using Valvobex.Cronos.Windows.Shell.Modules.Shared.About;
using Valvobex.Cronos.Windows.Shell.Settings;
using Unity;

namespace Valvobex.Cronos.Windows.Shell.Modules.Shared
{
    /// <summary>
    /// Shows the settings and about views in the generic dialog.
    /// </summary>
    public class DisplayViewsService
    {
        private readonly GenericDialogService _dialogService;
        private readonly IUnityContainer _container;

        public DisplayViewsService(GenericDialogService dialogService, IUnityContainer container)
        {
            _dialogService = dialogService;
            _container = container;
        }

        public void DisplaySettings()
        {
            Display("TITLE_OPTIONS", () => _container.Resolve<OptionsControl>());
        }

        public void DisplayAboutUsDialog()
        {
            Display("MENU_ABOUT", () => new AboutView { DataContext = _container.Resolve<AboutViewModel>() });
        }

        /// <summary>
        /// Focuses the dialog already showing a T, else shows a new one until it is hidden, then closes it
        /// and releases its content.
        /// </summary>
        private void Display<T>(string titleKey, Func<T> createContent)
            where T : UserControl
        {
            if (_dialogService.Focus<T>())
            {
                return;
            }

            var dialog = _dialogService.Create(titleKey, createContent(), showCancel: false);
            dialog.ShowDialog();
            dialog.DialogContent = null;
            dialog.Close();
        }
    }
}
