// Example: does the shell's part for the help module. It creates the Unity container and the region
// manager with the shell's help menu region, runs the module's RegisterTypes and OnInitialized, and
// lists the menu items and views the module put into the regions. The module reads
// Settings/settings.json from the program's folder. It needs WPF, which Mono lacks.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Prism.Events;
using Prism.Navigation.Regions;
using Prism.Unity;
using Serilog;
using Unity;
using Valvobex.Cronos.Windows.Shell;
using Valvobex.Cronos.Windows.Shell.Infrastructure;
using Valvobex.Cronos.Windows.Shell.Infrastructure.Events;
using Valvobex.Cronos.Windows.Shell.Modules.Help;

internal static class Program
{
    [STAThread]
    private static int Main()
    {
        try
        {
            Run();
            return 0;
        }
        catch (Exception e) when (e is FileNotFoundException || e is TypeLoadException)
        {
            Console.Error.WriteLine($"WPF is not available here: {e.Message}");
            return 1;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void Run()
    {
        // The shell's application resources that the menu items look up.
        var application = new Application();
        application.Resources["HeaderedMenuForeground"] = Brushes.Black;
        application.Resources["ForegroundBrush"] = Brushes.Black;

        var container = new UnityContainer();
        var regionManager = new RegionManager();
        var events = new EventAggregator();
        container.RegisterInstance<ILogger>(new LoggerConfiguration().CreateLogger());
        container.RegisterInstance<IEventAggregator>(events);
        container.RegisterInstance<IRegionManager>(regionManager);
        Utilities.Container = container;

        // The shell's Help menu holds the help menu region.
        var helpMenu = new MenuItem { Header = "Help" };
        RegionManager.SetRegionName(helpMenu, ShellRegionHelper.HelpMenu);
        RegionManager.SetRegionManager(helpMenu, regionManager);

        var registry = new UnityContainerExtension(container);
        var module = container.Resolve<HelpModule>();
        module.RegisterTypes(registry);
        module.OnInitialized(registry);

        Console.WriteLine("Help menu:");
        foreach (var item in helpMenu.Items)
        {
            Console.WriteLine(item is HeaderedItemsControl menuItem
                ? $"  {menuItem.Header} ({item.GetType().Name})"
                : "  ----");
        }
        foreach (var view in regionManager.Regions[ShellRegionHelper.Settings].Views)
        {
            Console.WriteLine($"Settings view: {view.GetType().Name}");
        }

        // The camera updater menu follows the user's log-in state.
        var cameraUpdater = new MenuCameraUpdater();
        events.GetEvent<UserStatusChanged>().Publish("user");
        var cameraUpdaterItem = (MenuItem)((Menu)cameraUpdater.Content).Items[0];
        Console.WriteLine($"Camera updater item after log-in: {cameraUpdaterItem.Visibility}");
    }
}
