/*
 * A Prism module that builds the Help menu and registers the services it needs. Unity fills the
 * [Dependency] properties. RegisterTypes uses several of those properties, so the module must be
 * created through the container before Prism calls RegisterTypes and then OnInitialized.
 * OnInitialized adds the menu entries in a fixed order: user manual, news, language and about,
 * with separators between them. It also adds handlers to the shared settings and about commands,
 * and puts the language settings view into the Settings region.
 */
using Valvobex.Cronos.Windows.Shell.Dialogs;
using Valvobex.Cronos.Windows.Shell.Infrastructure;
using Valvobex.Cronos.Windows.Shell.Infrastructure.Localization;
using Valvobex.Cronos.Windows.Shell.Modules.Settings;
using Valvobex.Cronos.Windows.Shell.Modules.Shared;
using Valvobex.Cronos.Windows.Shell.Modules.Shared.About;
using Valvobex.Cronos.Windows.Shell.Settings;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Navigation.Regions;
using Serilog;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using Unity;
using Unity.Injection;

namespace Valvobex.Cronos.Windows.Shell.Modules.Help
{
    [Module(ModuleName = "HelpModule")]
    public class HelpModule : IModule
    {
        [Dependency]
        public IUnityContainer Container { get; set; }

        [Dependency]
        public AboutMenuItem AboutMenuItem { get; set; }

        [Dependency]
        public DisplayViewsService DisplayViewsService { get; set; }

        [Dependency]
        public IRegionManager RegionManager { get; set; }

        [Dependency]
        public ILogger Logger { get; set; }

        [Dependency]
        public LanguageMenuItem LanguageMenuItem { get; set; }

        [Dependency]
        public IEventAggregator EventAggregator { get; set; }

        [Dependency]
        public LanguageSettings LanguageSettings { get; set; }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Without the help region, nothing below runs, and the settings and about commands
            // receive no handlers from this module.
            if (!RegionManager.Regions.ContainsRegionWithName(ShellRegionHelper.HelpMenu))
                return;

            var helpRegion = RegionManager.Regions[ShellRegionHelper.HelpMenu];

            // Each WebMenuItem opens its own entry's address when clicked.
            var userManual = new WebMenuItem(WebMenuItemType.UserManual);

            helpRegion.Add(userManual);
            helpRegion.Add(new Separator());

            var latestNews = new WebMenuItem(WebMenuItemType.LatestNews);

            helpRegion.Add(latestNews);
            helpRegion.Add(new Separator());

            // The handler is added before LanguageMenuItem goes into the menu, because clicking
            // that item only executes OpenSettingsCommand.
            ShellCommands.OpenSettingsCommand.RegisterCommand(new DelegateCommand<object>(o => DisplayViewsService.DisplaySettings()));
            helpRegion.Add(LanguageMenuItem);

            var languageSettingsView = LanguageSettings;
            // ILanguageSettings is registered as a plain type, so this resolves a new view model,
            // built around the singleton Language.
            languageSettingsView.DataContext = Container.Resolve<ILanguageSettings>();
            // Unlike the help region, the Settings region is not checked, so it must already exist
            // at this point.
            RegionManager.Regions[ShellRegionHelper.Settings].Add(languageSettingsView);

            helpRegion.Add(new Separator());

            ShellCommands.AboutUsCommand.RegisterCommand(new DelegateCommand<object>(o => DisplayViewsService.DisplayAboutUsDialog()));
            helpRegion.Add(AboutMenuItem);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // A singleton, so this module and AboutMenuItem resolve the same DisplayViewsService.
            Container.RegisterSingleton<DisplayViewsService, DisplayViewsService>();

            Container.RegisterType<AboutMenuItem, AboutMenuItem>();

            // Uses the injected RegionManager and Logger, which are therefore already set when
            // this method runs.
            Container.RegisterInstance(new OptionsControl(RegionManager, Logger));
            // InjectionConstructor fixes the constructor arguments to these two instances,
            // whatever else the container could supply.
            Container.RegisterType<GenericDialogViewModel>(new InjectionConstructor(EventAggregator, Container));
            // One shared Language instance carries the selected culture for every
            // LanguageSettingsViewModel.
            Container.RegisterInstance(new Language(Logger, EventAggregator), InstanceLifetime.Singleton);

            Container.RegisterType<LanguageSettings>(new InjectionConstructor(Logger));
            Container.RegisterType<ILanguageSettings, LanguageSettingsViewModel>();
        }

    }
}
