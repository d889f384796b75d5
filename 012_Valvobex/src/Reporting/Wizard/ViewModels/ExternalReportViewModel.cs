/*
 * Runs a one-shot report from command-line arguments. Show reads ExternalReportData, checks the
 * license, builds a StateWizardViewModel in external mode and starts template analysis before
 * showing RapidReportWindow. The rest follows the wizard's events in order: TemplateAnalysed adds
 * image files and file groups, FilesAdded creates the report at the requested or a fallback path,
 * and ReportReady shuts the application down. Closing the window or Cancel also ends the
 * application, and the shuttingDown flag turns repeated shutdown requests into no-ops.
 */
using System;
using System.Windows.Input;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.Common.Threading;
using Valvobex.LicenseCheck;
using static Valvobex.LicenseCheck.Checker;
using Valvobex.Reporting.Common.Events;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.ViewModels;
using Valvobex.Reporting.Wizard.Helpers;
using System.Linq;
using System.Collections.Generic;

namespace Valvobex.Reporting.Wizard.ViewModels
{
    public class ExternalReportViewModel : Observable
    {
        private StateWizardViewModel wizardVM;
        private RapidReportWindow view;
        private ExternalReportData data;
        /// <summary>
        /// Set by the first ShutdownApp call so later calls from Closed, ReportReady or Cancel
        /// return at once.
        /// </summary>
        private bool shuttingDown;
        /// <summary>
        /// Filled in Show before WizardVM is first read, because the wizard's license flags are
        /// copied from it.
        /// </summary>
        private LicenseResult license;
        private string cancelText = "Cancel";

        #region Observable properties

        /// <summary>
        /// Created on first read with its flags fixed from license at that moment; a read before
        /// Show sets license would build it from the field's default value.
        /// </summary>
        public StateWizardViewModel WizardVM
        {
            get
            {
                return wizardVM ??
                       (wizardVM = new StateWizardViewModel
                       {
                           // Hide/disable features in the UI for external extract
                           UseExternalExtracting = true,

                           IsLicensed = (license == LicenseResult.Valid || license == LicenseResult.Demo),

                           // Should only be true for demo licenses
                           IsDemoMode = (license == LicenseResult.Demo)
                       });
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Application.Shutdown closes the window, which raises Closed and calls back here; the
        /// flag turns that second call into a no-op.
        /// </summary>
        private void ShutdownApp()
        {
            if (shuttingDown)
                return;
            shuttingDown = true;

            System.Windows.Application.Current.Shutdown(0);
        }

        /// <summary>
        /// Returns this on every path; on bad arguments or an Invalid license it only logs and
        /// requests shutdown, and the window is not created.
        /// </summary>
        internal ExternalReportViewModel Show()
        {
            #region Check arguments

            data = ExternalReportData.FromCommandLine();
            if (!data.IsExternalReport)
            {
                Log.Message(typeof(ExternalReportViewModel).Name + ": ERROR: External report data is wrong. Exiting.", null);
                ShutdownApp();
                return this;
            }

            #endregion

            #region Check license

            // Only Invalid stops the run; Valid and Demo set IsLicensed, and any other result
            // continues with IsLicensed false.
            license = Checker.GetLicense(int.MaxValue, null);
            if (license == LicenseResult.Invalid)
            {
                Log.Message(typeof(ExternalReportViewModel).Name + ": ERROR: External report was not generated because of the license being invalid. Exiting.", null);
                ShutdownApp();
                return this;
            }

            #endregion

            #region Create view and view model

            // First read of WizardVM, placed after the license check so its flags reflect the
            // result.
            var wizVM = WizardVM; // Init new vm

            if (data.IsUnitValid)
                wizVM.SetTemperatureAndDistanceUnit(data.TempUnit, data.DistUnit, true);

            // Handlers are attached before AnalyseTemplate so a completion event raised during or
            // right after that call is not missed.
            wizVM.TemplateAnalysed += OnTemplateAnalysed;
            wizVM.ReportReady += OnReportReady;
            wizVM.FilesAdded += OnFilesAdded;

            wizVM.AnalyseTemplate(data.TemplateFilePath);

            #endregion

            #region Show window and close app on close

            view = new RapidReportWindow { DataContext = this };
            view.Show();
            view.Closed += OnViewClosed;

            #endregion

            return this;
        }

        private void OnViewClosed(object sender, EventArgs e)
        {
            ShutdownApp();
        }

        /// <summary>
        /// Chooses the output path once files are in the wizard and starts report creation; the
        /// ReportReady that follows ends the app.
        /// </summary>
        private void OnFilesAdded(object sender, ReportStatusEventArgs e)
        {
            var wizVM = sender as StateWizardViewModel;
            if (wizVM == null)
                return;

            // Use the destination path specified in the arguments. If it can't be used, then we find
            // a new unique document name in its folder or in the default reports folder
            string newReportPath = data.ReportOutputPath;
            string dir = System.IO.Path.GetDirectoryName(newReportPath);
            // The requested path is replaced when its folder is missing, the file is locked, or it
            // does not end in ".docx" in any case; e.g. "C:\out\r.pdf" with an existing C:\out
            // gets a unique name in C:\out, and a missing C:\out falls back to the settings'
            // reports folder.
            if (!System.IO.Directory.Exists(dir) || IOHelpers.IsFileLocked(newReportPath, false) ||
                !newReportPath.EndsWith(".docx", StringComparison.InvariantCultureIgnoreCase))
            {
                newReportPath = FileHelpers.GenerateUniqueReportFileName(System.IO.Directory.Exists(dir) ? dir : wizVM.Settings.ReportsFolder);
            }

            wizVM.CreateReport(newReportPath, false);
        }

        private void OnReportReady(object sender, ReportStatusEventArgs e)
        {
            ShutdownApp();
        }

        /// <summary>
        /// Runs through Run.Dispatched; on error it only switches the button text to Close, so no
        /// files are added and the app stays open until the user closes it.
        /// </summary>
        private void OnTemplateAnalysed(object sender, ReportStatusEventArgs e)
        {
            Run.Dispatched(() =>
                           {
                               // Something went wrong. Cancel button now becomes Close instead.
                               if (e.Error)
                               {
                                   CancelText = "Close";
                                   return;
                               }

                               #region Create group of files from list

                               if (WizardVM.Report == null || WizardVM.Report.TemplateAnalysis == null)
                                   WizardVM.Notify("Please select a template first!", 3000);

                               // Loose image files become groups through CreateImageGroups, and
                               // external groups are appended after them.
                               List<FileGroup> newFiles = null;

                               if (data.ImageFiles.Count > 0)
                                   newFiles = FileHelpers.CreateImageGroups(WizardVM.Report, data.ImageFiles, WizardVM.Settings.AutoAddVisualsToThermals);

                               if (data.GroupImageFiles != null && data.GroupImageFiles.Count > 0)
                               {
                                   var newGroups = new List<FileGroup>();

                                   foreach (FileGroupExternal list in data.GroupImageFiles)
                                   {
                                       var newGroup = new FileGroup();
                                       foreach (var sourcePath in list.Files)
                                           newGroup.AddFile(sourcePath, WizardVM.Report.Container, false);

                                       newGroups.Add(newGroup);
                                   }

                                   if (newGroups.Count > 0)
                                   {
                                       // External groups are numbered after the last existing
                                       // group's Order: if that is 3 they get 4, 5, 6; with no
                                       // loose groups they start at 1.
                                       int groupOrder = 0;

                                       if (newFiles == null)
                                           newFiles = new List<FileGroup>();
                                       else if (newFiles.Count > 0)
                                       {
                                           var lastOrDefault = newFiles.LastOrDefault();
                                           groupOrder = lastOrDefault != null ? lastOrDefault.Order : 0;
                                       }

                                       groupOrder++;

                                       for (int i = 0; i < newGroups.Count; i++)
                                           newGroups[i].Order = groupOrder + i;

                                       foreach (var g in newGroups)
                                           if (string.IsNullOrWhiteSpace(g.GroupId))
                                               g.GroupId = IdHelpers.GenerateNewGuid();


                                       newFiles.AddRange(newGroups);
                                   }
                               }

                               if (newFiles != null && newFiles.Count > 0)
                                   WizardVM.AddFiles(newFiles);

                               #endregion

                           });
        }

        /// <summary>
        /// Detaches the wizard handlers first so a late analysis, files-added or report event
        /// starts no more work, then shuts down.
        /// </summary>
        private void Cancel()
        {
            StateWizardViewModel vm = WizardVM;
            vm.TemplateAnalysed -= OnTemplateAnalysed;
            vm.ReportReady -= OnReportReady;
            vm.FilesAdded -= OnFilesAdded;
            ShutdownApp();
        }
        #endregion

        #region Command properties

        /// <summary>
        /// Created on first read and cached in cancelCommand.
        /// </summary>
        public ICommand CancelCommand { get { return cancelCommand ?? (cancelCommand = new DelegateCommand(Cancel)); } }

        #endregion

        #region Observable properties

        public string CancelText
        {
            get
            {
                return cancelText;
            }
            set
            {
                // PropertyChanged is raised only when the text changes under an ordinal
                // comparison.
                if (string.Equals(cancelText, value))
                    return;
                cancelText = value;
                OnPropertyChanged(() => CancelText);
            }
        }

        public string Title
        {
            get { return LT.T("Wizard_WindowTitle"); }
        }

        #endregion

        #region Commands

        private ICommand cancelCommand;

        #endregion
    }
}
