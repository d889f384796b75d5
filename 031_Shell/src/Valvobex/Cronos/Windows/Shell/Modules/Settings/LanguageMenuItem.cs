/*
 * A menu item with a localized header that opens the settings view by executing the shared
 * OpenSettingsCommand.
 */
using Valvobex.Cronos.Windows.Shell.Infrastructure;
using Valvobex.Cronos.Windows.Shell.Infrastructure.Localization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Unity;

namespace Valvobex.Cronos.Windows.Shell.Modules.Settings
{
    public class LanguageMenuItem : MenuItem
    {
        [Dependency] public IUnityContainer Container { get; set; }

        public LanguageMenuItem()
        {
            new LocText("LanguageMenuHeader").SetBinding(this, HeaderProperty);
            // FindResource throws if ForegroundBrush cannot be found from this element.
            Foreground = FindResource("ForegroundBrush") as Brush;
            // The click only takes effect if a handler has already been registered on the command.
            Click += (_, _) => ShellCommands.OpenSettingsCommand.Execute(null);
        }
    }
}
