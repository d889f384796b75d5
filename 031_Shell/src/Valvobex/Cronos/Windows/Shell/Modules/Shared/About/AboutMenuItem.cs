/*
 * A centred menu item with a localized header that shows the About dialog when clicked.
 */
using Valvobex.Cronos.Windows.Shell.Modules.Help;
using Valvobex.Cronos.Windows.Shell.Infrastructure.Localization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Unity;

namespace Valvobex.Cronos.Windows.Shell.Modules.Shared.About
{
    public class AboutMenuItem : MenuItem
    {
        [Dependency]
        public IUnityContainer Container { get; set; }

        public AboutMenuItem()
        {
            new LocText("MenuBarAboutUs").SetBinding(this, HeaderProperty);

            HorizontalContentAlignment = HorizontalAlignment.Center;
            VerticalContentAlignment = VerticalAlignment.Center;

            Foreground = FindResource("ForegroundBrush") as Brush;

            Click += (_, _) =>
            {
                // Container is property-injected only after the constructor has run. It is
                // therefore used at click time, and the item must be built by Unity or Container
                // stays null.
                Container.Resolve<DisplayViewsService>().DisplayAboutUsDialog();
            };
        }
    }
}
