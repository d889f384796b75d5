/*
 * Runs one report generation from the command-line arguments, showing a small window while a state
 * wizard does the work. Show parses the arguments, checks the license, configures the wizard,
 * subscribes to its events and starts template analysis. A finished analysis adds the files, added
 * files start report creation, and a ready report shuts the application down. A static flag keeps
 * cancel, a ready report and an empty file set from requesting shutdown more than once.
 */
namespace Valvobex.Reporting.Wizard.ViewModels
{
    using Atlas.Wpf.Common.Commands;
    using Atlas.Wpf.Common.MarkupExtensions.Localization;
    using Atlas.Wpf.Common.Mvvm;
    using Atlas.Wpf.Common.Threading;
    using Common.Events;
    using Common.Helpers;
    using Common.ViewModels;
    using Helpers;
    using LicenseResult = LicenseCheck.Checker.LicenseResult;
    using System;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Helper class for Rapid Report
    /// </summary>
    public class RapidReportViewModel : Observable
    {
        // strong reference to the state wizard viewmodel
        private StateWizardViewModel wizardVM;
        private RapidReportWindow view;
        private LicenseResult license;

        private RapidReportData rapidData;
        /// <summary>
        /// Static, so the guard covers every instance; it is set before Shutdown so later callers
        /// return early.
        /// </summary>
        private static bool isShuttingDown;
        private ICommand cancelCommand;

        private string cancelText = "Cancel";

        /// <summary>
        /// Gets the state wizard viewmodel.
        /// </summary>
        /// <value>
        /// The wizard ViewModel.
        /// </value>
        public StateWizardViewModel WizardVM => this.wizardVM ?? (this.wizardVM = new StateWizardViewModel
        {
            UseExternalExtracting = true,
            IsLicensed = this.license == LicenseResult.Valid || this.license == LicenseResult.Demo,
            IsDemoMode = this.license == LicenseResult.Demo,
        });

        /// <summary>
        /// When the license is Invalid this returns at once: no wizard is built, no handler hooked
        /// and no window shown.
        /// </summary>
        internal RapidReportViewModel Show()
        {
            this.rapidData = RapidReportData.FromCommandLine(Environment.GetCommandLineArgs());
            this.license = LicenseCheck.Checker.GetLicense(int.MaxValue, null);

            if (this.license == LicenseResult.Invalid)
            {
                return this;
            }

            var w = this.WizardVM;

            // Units from the command line are applied only when the parsed data marks them valid;
            // otherwise the wizard keeps its own.
            if (this.rapidData.IsUnitValid)
            {
                w.SetTemperatureAndDistanceUnit(this.rapidData.TempUnit, this.rapidData.DistUnit, true);
            }

            // Handlers are attached before AnalyseTemplate so an event raised during that call
            // still reaches them.
            w.TemplateAnalysed += this.OnTemplateAnalysed;
            w.ReportReady += this.OnReportReady;
            w.FilesAdded += this.OnFilesAdded;

            w.HidePropertiesDialog = true;

            w.AnalyseTemplate(this.rapidData.TemplateName);

            this.view = new RapidReportWindow
            {
                DataContext = this,
            };
            this.view.Show();
            return this;
        }

        private void OnFilesAdded(object sender, ReportStatusEventArgs e)
        {
            var w = sender as StateWizardViewModel;

            if (w == null)
            {
                return;
            }

            // No sections means no given file produced content; the flag is set first so a later
            // ShutdownApp call does not request shutdown again.
            if (w.Report.Sections.Count == 0)
            {
                isShuttingDown = true;
                NotificationsViewModel.ForceClose();
                MessageBox.Show(LocText.GetString("RapidReport_NoValidFilesAdded"), LocText.GetString("RapidReport_Title"));
                Application.Current.Shutdown(0);
                return;
            }

            // The name is made unique from the output path; the finished report raises
            // ReportReady, which ends the application.
            var fileName = FileHelpers.GenerateUniqueReportFileName(this.rapidData.OutputPath);
            w.CreateReport(fileName, false);
        }

        private static void ShutdownApp()
        {
            if (isShuttingDown)
            {
                return;
            }

            isShuttingDown = true;
            Application.Current.Shutdown(0);
        }

        private void OnReportReady(object sender, ReportStatusEventArgs e)
        {
            ShutdownApp();
        }

        private void OnTemplateAnalysed(object sender, ReportStatusEventArgs e)
        {
            // Run.Dispatched carries the body out because it changes CancelText, which the
            // window's bindings read.
            Run.Dispatched(() =>
            {
                if (e.Error)
                {
                    // After a failed analysis no files are added, so the window stays open with
                    // the button reading Close until the user cancels.
                    this.CancelText = "Close";
                    return;
                }

                this.WizardVM.AddFiles(this.rapidData.Files);
            });
        }

        private void Cancel()
        {
            var w = this.WizardVM;
            // Detaching first stops later wizard events from reaching this instance while the
            // application shuts down.
            w.TemplateAnalysed -= this.OnTemplateAnalysed;
            w.ReportReady -= this.OnReportReady;
            w.FilesAdded -= this.OnFilesAdded;
            ShutdownApp();
        }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        /// <value>
        /// The cancel command.
        /// </value>
        public ICommand CancelCommand => this.cancelCommand ?? (this.cancelCommand = new DelegateCommand(this.Cancel));

        /// <summary>
        /// Gets or sets the cancel text.
        /// </summary>
        /// <value>
        /// The cancel text.
        /// </value>
        public string CancelText
        {
            get => this.cancelText;
            set
            {
                // Setting the same text raises no change notification.
                if (string.Equals(this.cancelText, value))
                {
                    return;
                }

                this.cancelText = value;
                this.OnPropertyChanged(() => this.CancelText);
            }
        }

        /// <summary>
        /// Gets the title of the window.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title => LT.T("RapidReport_Title");
    }
}
