using System.Windows.Input;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Common.Extensions;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.Common.Threading;
using static Valvobex.Reporting.Common.Helpers.PreviewHelpers;
using Valvobex.Template.Editor.ControlFlow;
using Valvobex.Template.Editor.Extensions;
using Valvobex.Template.Editor.Helpers;

namespace Valvobex.Template.Editor.ViewModels
{
    /// <summary>
    /// Represents the ViewModel for the <see cref="RibbonBase" /> class.
    /// </summary>
    public class RibbonViewModelBase : Observable
    {
        /// <summary>
        /// Every command below is built on this instance; its IsBusy, IsLicensed, IsDemoMode and
        /// IsValidatingLicense changes are what re-query the CanExecute predicates.
        /// </summary>
        protected Main main = Globals.ThisAddIn.Main;

        private bool showTaskPane;
        private ICommand createBlankTemplateCommand;
        private ICommand createNewReportCommand;
        private ICommand aboutCommand;
        private ICommand showLicenseInfoCommand;
        private ICommand checkForUpdatesCommand;
        private ICommand validateLicenseCommand;
        private ICommand valvobexSupportCenterCommand;
        private ICommand valvobexStoreCommand;
        private ICommand testAtlasCommand;
        private ICommand testAddInUiCommand;
        private ICommand testGeneratePreviewsCommand;
        private ICommand formulaManagerCommand;
        private ICommand onlineDocumentationCommand;
        private ICommand offlineDocumentationCommand;
        private ICommand selectedLanguageCommand;

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="Microsoft.Office.Tools.CustomTaskPane" /> representing the
        /// <see cref="Valvobex.Template.Editor.UI.Sidebar.Sidebar" /> should be shown or not.
        /// </summary>
        public bool ShowTaskPane
        {
            get { return showTaskPane; }
            set
            {
                // Skip if value not changing.
                if (showTaskPane == value)
                {
                    // Returning early avoids a redundant Show or Hide and a PropertyChanged event
                    // that a two-way binding could echo back into this setter.
                    return;
                }

                // Set new value.
                showTaskPane = value;

                // Get custom task panel.
                var taskPane = TaskPaneManager.Current();
                // The pane is touched only when one exists and its visibility differs, so setting
                // the flag when no pane is open still records the value and notifies, and a later
                // pane may not match it.
                if (taskPane != null && taskPane.Visible != value)
                {
                    if (value)
                    {
                        taskPane.Show();
                    }
                    else
                    {
                        taskPane.Hide();
                    }
                }
                // Notify subscribers.
                OnPropertyChanged(() => ShowTaskPane);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether short-cuts and explanations are shown for each button or not.
        /// </summary>
        public bool ShowTooltips
        {
            // No backing field or change notification here; the value lives on the main manager,
            // and bindings see a change only if the main manager raises it.
            get { return main.ShowTooltips; }
            set { main.ShowTooltips = value; }
        }

        /// <summary>
        /// Gets a command that will create a blank template.
        /// </summary>
        public ICommand TemplateEditorCommand
        {
            // Alias of CreateBlankTemplateCommand; both properties return the same cached
            // instance, so enablement is shared.
            get { return CreateBlankTemplateCommand; }
        }

        /// <summary>
        /// Gets a command that will create a blank template.
        /// </summary>
        public ICommand CreateBlankTemplateCommand
        {
            get
            {
                // Each command is created on first access and cached, so its ListenOn
                // subscriptions are registered once. Listening on both IsBusy and IsLicensed
                // matters because the predicate reads both; dropping either leaves the button
                // stale.
                return createBlankTemplateCommand ??
                       (createBlankTemplateCommand = new DelegateCommand(() => { main.CreateNewTemplate(); },
                                                                         () => !main.IsBusy && main.IsLicensed)
                                                         // Make the command non-executable when the main manager is busy.
                                                         .ListenOn(main, x => x.IsBusy)
                                                         // And disable it when the user is not licensed.
                                                         .ListenOn(main, x => x.IsLicensed));
            }
        }

        /// <summary>
        /// Gets a command that will create a new report based on the active template.
        /// </summary>
        public ICommand CreateNewReportCommand
        {
            get
            {
                // Same gating as the blank-template command: disabled while busy or unlicensed,
                // re-evaluated on either change.
                return createNewReportCommand ??
                       (createNewReportCommand = new DelegateCommand(() =>
                                                                         {
                                                                             main.CreateReport();
                                                                         },
                                                                     () => { return !main.IsBusy && main.IsLicensed; })
                                                     // Make the command non-executable when the main manager is busy.
                                                     .ListenOn(main, x => x.IsBusy)
                                                     // And disable it when the user is not licensed.
                                                     .ListenOn(main, x => x.IsLicensed));
            }
        }

        /// <summary>
        /// Gets a command that will show the <see cref="Valvobex.Template.Editor.UI.AboutBox" />.
        /// </summary>
        public ICommand AboutCommand
        {
            get
            {
                // Only the busy state gates this command; it stays available to unlicensed users.
                return aboutCommand ??
                       (aboutCommand = new DelegateCommand(Main.About, () => !main.IsBusy)
                                           // Make the command non-executable when the main manager is busy.
                                           .ListenOn(main, x => x.IsBusy));
            }
        }

        /// <summary>
        /// Gets a command that will show the <see cref="Valvobex.Template.Editor.UI.LicenseInfo" />.
        /// </summary>
        public ICommand ShowLicenseInfoCommand
        {
            get
            {
                // Available regardless of licence so an unlicensed user can still view licence
                // details; only the busy state disables it.
                return showLicenseInfoCommand ??
                       (showLicenseInfoCommand = new DelegateCommand(Main.ShowLicenseInfo, () => !main.IsBusy)
                                                     // Make the command non-executable when the main manager is busy.
                                                     .ListenOn(main, x => x.IsBusy));
            }
        }

        /// <summary>
        /// Gets a command that will check the update path of the application if a new version is available or not.
        /// </summary>
        public ICommand CheckForUpdateCommand
        {
            get
            {
                // Gated only on busy, so unlicensed users can still check for updates.
                return checkForUpdatesCommand ??
                       (checkForUpdatesCommand = new DelegateCommand(Main.CheckForUpdate, () => !main.IsBusy)
                                                     // Make the command non-executable when the main manager is busy.
                                                     .ListenOn(main, x => x.IsBusy));
            }
        }

        /// <summary>
        /// Gets a command that will validate the current licensing information and update any applicable configuration.
        /// </summary>
        public ICommand ValidateLicenseCommand
        {
            get
            {
                // CanExecute is true when the user is unlicensed or in demo mode, and no
                // validation is running; a fully licensed user outside demo mode cannot
                // re-validate.
                return validateLicenseCommand ??
                       (validateLicenseCommand = new DelegateCommand(() => { main.ValidateLicense(); },
                                                                     () =>
                                                                     !(main.IsLicensed && !main.IsDemoMode) &&
                                                                     !main.IsValidatingLicense)
                                                     // Make the command non-executable when the main manager is busy.
                                                     .ListenOn(main, x => x.IsBusy)
                                                     // Disable this command when validating or while in demo mode.
                                                     .ListenOn(main, x => x.IsLicensed)
                                                     .ListenOn(main, x => x.IsDemoMode)
                                                     // Disable this command when validating or while in demo mode.
                                                     .ListenOn(main, x => x.IsValidatingLicense));
            }
        }

        /// <summary>
        /// Gets a command that visits the VALVOBEX Developer Support Center.
        /// </summary>
        public ICommand ValvobexSupportCenterCommand
        {
            get
            {
                // Gated only on busy; licence state does not matter.
                return valvobexSupportCenterCommand ??
                       (valvobexSupportCenterCommand = new DelegateCommand(Main.ValvobexSupportCenter, () => !main.IsBusy)
                                                       // Make the command non-executable when the main manager is busy.
                                                       .ListenOn(main, x => x.IsBusy));
            }
        }

        /// <summary>
        /// Gets a command that can be used to visit the VALVOBEX Store.
        /// </summary>
        public ICommand ValvobexStoreCommand
        {
            get
            {
                // Gated only on busy; licence state does not matter.
                return valvobexStoreCommand ??
                       (valvobexStoreCommand = new DelegateCommand(Main.ValvobexStore, () => !main.IsBusy)
                                               // Make the command non-executable when the main manager is busy.
                                               .ListenOn(main, x => x.IsBusy));
            }
        }

        public ICommand TestAtlasCommand
        {
            get
            {
                // StartupFlow.IsDeveloperMode is read in the predicate but has no ListenOn, so a
                // change to it is only seen when CanExecute is re-queried for another reason.
                return testAtlasCommand ??
                       (testAtlasCommand = new DelegateCommand(Tests.TestAtlas,
                                                               () => !main.IsBusy && StartupFlow.IsDeveloperMode)
                                               // Make the command non-executable when the main manager is busy.
                                               .ListenOn(main, x => x.IsBusy));
            }
        }

        public ICommand TestAddInUiCommand
        {
            get
            {
                // Same as the other developer tests: only IsBusy triggers a re-query; the
                // developer-mode flag is read as it stands at query time.
                return testAddInUiCommand ??
                       (testAddInUiCommand = new DelegateCommand(Tests.TestAddInUi,
                                                                 () => !main.IsBusy && StartupFlow.IsDeveloperMode)
                                                 // Make the command non-executable when the main manager is busy.
                                                 .ListenOn(main, x => x.IsBusy));
            }
        }

        public ICommand TestGeneratePreviewsCommand
        {
            get
            {
                // Generator.Update runs through Run.Background, so the command returns at once and
                // the main manager's busy state is not set by this work; the button can be clicked
                // again while previews are still being generated.
                return testGeneratePreviewsCommand ??
                       (testGeneratePreviewsCommand = new DelegateCommand(() =>
                                                                              {
                                                                                  Run.Background(() => { Generator.Update(); });
                                                                              },
                                                                          () =>
                                                                          !main.IsBusy && StartupFlow.IsDeveloperMode)
                                                          // Make the command non-executable when the main manager is busy.
                                                          .ListenOn(main, x => x.IsBusy));
            }
        }

        /// <summary>
        /// Gets a command that opens the formula manager that contains all available formulas.
        /// </summary>
        public ICommand FormulaManagerCommand
        {
            get
            {
                // Both flags are read by the predicate and both are listened on; keep these pairs
                // in step when editing the condition.
                return formulaManagerCommand ??
                       (formulaManagerCommand = new DelegateCommand(() => { main.ShowFormulaManager(); },
                                                                    () => main.IsLicensed && !main.IsBusy)
                                                    // Make the command non-executable when the main manager is busy.
                                                    .ListenOn(main, x => x.IsBusy)
                                                    // Make the command non-executable when the user is not licensed.
                                                    .ListenOn(main, x => x.IsLicensed));
            }
        }

        /// <summary>
        /// Gets a command that opens the online documentation for the add-in.
        /// </summary>
        public ICommand OnlineDocumentationCommand
        {
            get
            {
                // Online documentation requires a licence as well as an idle main manager.
                return onlineDocumentationCommand ??
                       (onlineDocumentationCommand = new DelegateCommand(() => { main.OnlineDocumentation(); },
                                                                         () => main.IsLicensed && !main.IsBusy)
                                                         // Make the command non-executable when the main manager is busy.
                                                         .ListenOn(main, x => x.IsBusy)
                                                         // Make the command non-executable when the user is not licensed.
                                                         .ListenOn(main, x => x.IsLicensed));
            }
        }

        /// <summary>
        /// Gets a command that opens the offline (local) documentation for the add-in.
        /// </summary>
        public ICommand OfflineDocumentationCommand
        {
            get
            {
                // Offline documentation uses the same licence and busy gating as the online one.
                return offlineDocumentationCommand ??
                       (offlineDocumentationCommand = new DelegateCommand(() => { main.OfflineDocumentation(); },
                                                                          () => main.IsLicensed && !main.IsBusy)
                                                          // Make the command non-executable when the main manager is busy.
                                                          .ListenOn(main, x => x.IsBusy)
                                                          // Make the command non-executable when the user is not licensed.
                                                          .ListenOn(main, x => x.IsLicensed));
            }
        }

        /// <summary>
        /// Gets the command that will select the preferred language.
        /// </summary>
        public ICommand SelectedLanguageCommand
        {
            get
            {
                // Language selection is only blocked while busy, so it works without a licence.
                return selectedLanguageCommand ??
                       (selectedLanguageCommand = new DelegateCommand(() => { main.SelectLanguage(); },
                                                                      () => !main.IsBusy)
                                                      // Make the command non-executable when the main manager is busy.
                                                      .ListenOn(main, x => x.IsBusy));
            }
        }

        /// <summary>
        /// Gets a reference to the current <see cref="Main" /> instance.
        /// </summary>
        public Main Main
        {
            // Exposes the same instance held by the protected field, so bindings and derived
            // classes see the same manager.
            get { return main; }
        }
    }
}
