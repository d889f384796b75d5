/*
 * Runs a report-building wizard. A chosen document template is analysed and accepted only if it
 * has repeatable sections with image fields. Image files are then added through a ReportGenerator
 * into a ReportState, which ReportViewModel displays, and the result is generated as a .docx or
 * saved and reloaded as a session package. Slow steps run through Run.Background, while UI-bound
 * properties are set through Run.Dispatched or Run.BlockingDispatched, and IsProcessing with the
 * progress properties gates the commands. Report and generator are replaced together on each new
 * template or session, and the wizard settings are one static object loaded lazily and stored on
 * unload.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valvobex.Atlas.DocXEngine;
using Valvobex.Atlas.DocXEngine.Containers;
using Valvobex.Atlas.DocXEngine.Events;
using Valvobex.Atlas.DocXEngine.Extraction;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Common.Extensions;
using Valvobex.Atlas.Wpf.Common.Threading;
using Valvobex.Login;
using Valvobex.Atlas.DocXEngine.Targets.DocX;
using System.Windows.Threading;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.ReportStates;
using System.Text;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.Wpf.UI.Helpers;
using Valvobex.Reporting.Common.Events;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Reporting.Common.Fxplr.Io;
using Valvobex.Reporting.Common.Fxplr.LocalFiles;
using Valvobex.Reporting.Common.Fxplr.Structures.Interfaces;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.Models;
using Valvobex.Reporting.Common.ViewModels;
using Valvobex.Reporting.Common.ViewModels.Editing;
using Valvobex.Reporting.Common.ViewModels.Report;
using Microsoft.Win32;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using Valvobex.Atlas.Wpf.Controls;

namespace Valvobex.Reporting.Common.ViewModels
{
    /// <summary>
    /// The constructor subscribes to Application.Exit. Unloading, reached from Ok, Cancel or that
    /// exit event, removes the subscription, stores the settings and discards the current report
    /// together with its container files.
    /// </summary>
    public class StateWizardViewModel : ScreenViewModel
    {
        /// <summary>
        /// Guards the lazy creation of the shared static settings, so concurrent first reads from
        /// the UI thread and from background work load the file only once.
        /// </summary>
        private static object settingsLock = new object();
        /// <summary>
        /// Upper bound on the explorer's recent-folder list; UpdateExplorerRecentFolders drops the
        /// last entry once an insert pushes the count past it.
        /// </summary>
        private const int MaxRecentFolders = 5;
        /// <summary>
        /// Public and mutable, but read only on the first StaticSettings access. Changing it later
        /// moves where StoreSettings writes, not what was loaded.
        /// </summary>
        public static string WizardSettingsFilePath = Path.Combine(IOHelpers.GetReportingDataPath(), "WizardSettings.json");
        public static readonly string WizardExeName = $"{IOHelpers.ValvobexReportStudioStr}.exe";
        /// <summary>
        /// Label of the user property that carries the report name. ReportProperties,
        /// OnUserPropertiesRequested and SetReportName find it by exact, case-sensitive comparison
        /// and copy its content to Report.Name.
        /// </summary>
        internal const string ValvobexReportName = "VALVOBEX_ReportName";
        /// <summary>
        /// Used in the save and browse dialogs, and by LoadSessionPriv to tell a session package
        /// from a .docx file.
        /// </summary>
        public const string SessionFileExtension = ".rss";
        /// <summary>
        /// Stays false until the explorer's first Navigated event. OnExplorerNavigated treats that
        /// event as root population and then jumps to the stored last folder.
        /// </summary>
        private bool isRootPopulated;
        #region Event Handling

        /// <summary>
        /// Opens the group context menu for whatever the view passes: a GroupState directly, a
        /// section view model (its first group is used) or a group view model. Any other parameter
        /// returns without a menu. So does a section with no groups, because it is not a group view
        /// model either. The resolved view is cast to ContextMenu and opened at once.
        /// </summary>
        private void ReportGroupContextMenuRequested(object o)
        {
            var reportGroupState = o as GroupState;
            if (reportGroupState == null)
            {
                var reportSectionState = o as ReportSectionStateViewModel;
                if (reportSectionState != null)
                {
                    var reportGroup = reportSectionState.GroupVMs.FirstOrDefault();
                    if (reportGroup != null)
                    {
                        reportGroupState = reportGroup.GroupState;
                    }
                }
            }
            if (reportGroupState == null)
            {
                var reportGroup = o as ReportGroupViewModel;
                if (reportGroup != null)
                {
                    reportGroupState = reportGroup.GroupState;
                }
                else
                {
                    return;
                }
            }

            var vm = new ReportPreviewContextMenuViewModel(this, reportGroupState);
            var menuView = vm.ResolveView() as ContextMenu;
            menuView.IsOpen = true;
        }

        /// <summary>
        /// Only image view models get a menu; any other parameter is ignored.
        /// </summary>
        private void ReportPreviewImageContextMenuRequested(object o)
        {
            var reportImageState = o as ReportImageViewModel;
            if (reportImageState != null)
            {
                var vm = new ReportPreviewImageContextMenuViewModel(this, reportImageState);
                var menuView = vm.ResolveView() as ContextMenu;
                menuView.IsOpen = true;
            }
        }

        /// <summary>
        /// Shared by the tree and list branches of FileContextMenuRequested; the menu view model
        /// receives full file system paths, not view models.
        /// </summary>
        private void ShowFileContextMenu(IEnumerable<string> filePaths)
        {
            var vm = new FilesContextMenuViewModel(this, filePaths);
            var menuView = vm.ResolveView() as ContextMenu;
            menuView.IsOpen = true;
        }

        /// <summary>
        /// A null parameter falls back to the explorer tree's current selection. Tree items take
        /// precedence: only their wrapped object is considered, and if it is not an IIOObject no
        /// menu opens. Otherwise a single list item, or an IList whose every element is cast to
        /// IListItemViewModel, is converted to paths.
        /// </summary>
        private void FileContextMenuRequested(object o)
        {
            var oIsNull = o == null;

            var treeItemVM = o as ITreeItemViewModel;
            if (treeItemVM == null)
            {
                if (oIsNull)
                {
                    treeItemVM = ExplorerVM.TreeSelected;
                }
            }            
            if (treeItemVM != null)
            {
                var ioObj = treeItemVM.Wrapped as IIOObject;
                if (ioObj != null)
                {
                    ShowFileContextMenu(new[] {ioObj.FullPath});
                }
                return;
            }
            var itemVMs = new List<IListItemViewModel>();
            var itemVM = o as IListItemViewModel;
            if (itemVM != null)
            {
                itemVMs.Add(itemVM);
            }
            var itemVMsList = o as System.Collections.IList;
            if (itemVMsList != null)
            {
                itemVMs.AddRange(itemVMsList.Cast<IListItemViewModel>());
            }
            if (itemVMs.Count > 0)
            {
                // Precondition: every list item wraps an IIOObject, because FullPath is read on
                // each cast result. The path list keeps the selection order.
                List<IIOObject> ioObjs = itemVMs.Select(x => x.Wrapped as IIOObject).ToList();
                ShowFileContextMenu(ioObjs.Select(x => x.FullPath).ToList());
            }
        }

        /// <summary>
        /// Restores the folder saved in settings. ClearNavigation runs only when that navigation
        /// reports success, so a stale folder leaves the navigation state as it was.
        /// </summary>
        private void SelectExplorerLastFolder()
        {
            var explorerBrowsingPath = Settings.LastExplorerBrowsingPath;
            ExplorerVM.Navigate(explorerBrowsingPath, SelectFilesViewModel.NavigationSource.NotDefined, success =>
            {
                if (success)
                {
                    ExplorerVM.ClearNavigation();
                }
            });
        }

        /// <summary>
        /// Only folder navigations after root population are recorded. User-started ones also
        /// update the persisted last browsing path, which stores the navigation Id rather than the
        /// full path; the recent list is updated for every source. The first event takes the else
        /// branch, as does any later event whose object is null or not a folder; that branch marks
        /// the root populated and navigates to the stored last folder.
        /// </summary>
        private void OnExplorerNavigated(object sender, NavigatedEventArgs e)
        {
            if (e.IOObject != null && e.IOObject is IFolder && isRootPopulated)
            {
                if (e.Source == SelectFilesViewModel.NavigationSource.User)
                {
                    Settings.LastExplorerBrowsingPath = e.Id;
                }
                UpdateExplorerRecentFolders(e.FullPath);
            }
            else
            {
                isRootPopulated = true;
                SelectExplorerLastFolder();
            }
        }

        /// <summary>
        /// Keeps a most-recently-used list of image folders. It skips folders that no longer exist,
        /// that are already known to be unauthorized, or that are favorites (case-insensitive
        /// match). If listing the folder throws, the error is logged and an access denial marks the
        /// folder unauthorized for later calls; the update then continues without the image-count
        /// check.
        /// </summary>
        private void UpdateExplorerRecentFolders(string navigatedPath)
        {
            if (!Directory.Exists(navigatedPath) || LocalFolder.IsUnauthorized(navigatedPath))
            {
                return;
            }
            var favorites = Settings.ExplorerSettings.FavoriteFolders;
            var favoriteMatch = favorites.Where(x => string.Equals(x, navigatedPath, StringComparison.InvariantCultureIgnoreCase))
                .FirstOrDefault();
            if (favoriteMatch != null)
            {
                return;
            }
            try
            {
                var imageExtensions = BrowseHelpers.GetImagesAndSequencesExtensions();
                var containingImages = Directory.GetFiles(navigatedPath)
                    .Where(x => imageExtensions.Contains(Path.GetExtension(x).ToLowerInvariant())).ToList();
                // Image-count test: a folder with a single file of an image or sequence extension
                // returns here, while two such files pass. Extensions are lower-cased before the
                // lookup, so upper-case file extensions still count.
                if (containingImages.Count < 2)
                {
                    return;
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Exception(ex);
                if (!LocalFolder.UnauthorizedDirectories.Contains(navigatedPath))
                {
                    LocalFolder.UnauthorizedDirectories.Add(navigatedPath);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
            // An existing entry moves to the front and the length is kept. A new entry is inserted
            // first, and the last one is dropped past five. Example with [A,B,C,D,E]: visiting C
            // gives [C,A,B,D,E], and visiting F gives [F,A,B,C,D].
            var recents = Settings.ExplorerSettings.RecentFolders;
            var recentMatch = recents.Where(x => string.Equals(x, navigatedPath, StringComparison.InvariantCultureIgnoreCase))
                .FirstOrDefault();
            if (recentMatch != null)
            {
                var index = recents.IndexOf(recentMatch);
                recents.Move(index, 0);
            }
            else
            {
                recents.Insert(0, navigatedPath);
                if (recents.Count > MaxRecentFolders)
                {
                    recents.RemoveAt(recents.Count - 1);
                }
            }
        }
        #endregion

        #region Constructors
        #endregion

        #region Properties
        /// <summary>
        /// Created on the first ExplorerVM read. Unloading calls its Unloading only if it exists,
        /// so shutdown does not force its construction.
        /// </summary>
        private SelectFilesViewModel explorerVM;
        /// <summary>
        /// Builds the explorer from the shared explorer settings on first read and wires it to this
        /// wizard: its context command opens file menus, ShouldNavigateFile intercepts image files,
        /// and AddFilesAction feeds AddFiles. Navigated is subscribed before PopulateRoot so that
        /// the root-population event reaches OnExplorerNavigated and triggers the restore of the
        /// last folder.
        /// </summary>
        public SelectFilesViewModel ExplorerVM
        {
            get
            {
                if (explorerVM == null)
                {
                    explorerVM = new SelectFilesViewModel(Settings.ExplorerSettings)
                    {
                        ContextCommand = ContextMenuCommand,
                        ShouldNavigateFile = ShouldNavigateFile,
                        AddFilesAction = AddFiles,
                    };
                    explorerVM.Navigated += OnExplorerNavigated;
                    explorerVM.PopulateRoot();
                }
                return explorerVM;
            }
        }

        private bool isProcessing;
        /// <summary>
        /// Busy flag read by most command predicates. Clearing it also resets ProgressNumerator to
        /// zero, so the next operation starts its bar from the beginning. Background work sets it
        /// through Run.Dispatched or Run.BlockingDispatched.
        /// </summary>
        public bool IsProcessing
        {
            get { return isProcessing; }
            set
            {
                if (isProcessing == value)
                {
                    return;
                }
                isProcessing = value;
                if (!isProcessing)
                {
                    ProgressNumerator = 0;
                }
                OnPropertyChanged(() => IsProcessing);
            }
        }

        private bool isTemplateSelected;
        /// <summary>
        /// True only when UpdateTemplateStatus last found a usable template. It gates file
        /// selection, report creation, session saving, report properties and the preview context
        /// menus.
        /// </summary>
        public bool IsTemplateSelected
        {
            get { return isTemplateSelected; }
            private set
            {
                if (isTemplateSelected == value)
                {
                    return;
                }
                isTemplateSelected = value;
                OnPropertyChanged(() => IsTemplateSelected);
            }
        }

        private bool areFilesSelected;
        /// <summary>
        /// Mirrors whether the current report has any sections. UpdateReportRelated sets it, and
        /// ClearSections clears it.
        /// </summary>
        public bool AreFilesSelected
        {
            get { return areFilesSelected; }
            private set
            {
                if (areFilesSelected == value)
                {
                    return;
                }
                areFilesSelected = value;
                OnPropertyChanged(() => AreFilesSelected);
            }
        }

        private float progressNumerator;
        /// <summary>
        /// Counts progress events. Comparing against float.Epsilon makes any real change raise
        /// PropertyChanged, because every increment here is a whole step.
        /// </summary>
        public float ProgressNumerator
        {
            get { return progressNumerator; }
            set
            {
                if (Math.Abs(progressNumerator - value) < float.Epsilon)
                {
                    return;
                }
                progressNumerator = value;
                OnPropertyChanged(() => ProgressNumerator);
            }
        }

        /// <summary>
        /// Starts at 1 and is overwritten by each operation's step count: the group count in
        /// AddGroups, and 300 or 400 in CreateReport.
        /// </summary>
        private int progressDenominator = 1;
        public int ProgressDenominator
        {
            get { return progressDenominator; }
            set
            {
                if (progressDenominator == value)
                {
                    return;
                }
                progressDenominator = value;
                OnPropertyChanged(() => ProgressDenominator);
            }
        }

        private string processingStatus;
        /// <summary>
        /// Compared case-insensitively, so a new message that differs from the current one only in
        /// letter case raises no change notification. Set only through Status, which applies it on
        /// the UI thread.
        /// </summary>
        public string ProcessingStatus
        {
            get { return processingStatus; }
            private set
            {
                if (string.Equals(processingStatus, value, StringComparison.InvariantCultureIgnoreCase))
                {
                    return;
                }
                processingStatus = value;
                OnPropertyChanged(() => ProcessingStatus);
            }
        }

        /// <summary>
        /// Copied into the engine settings only when CreateNewReportState builds a generator;
        /// changing it later does not reach an existing generator.
        /// </summary>
        public bool UseExternalExtracting { get; set; }
        public bool IsInWizardMode { get; set; }
        /// <summary>
        /// When true, OnUserPropertiesRequested returns at once: the generator keeps the properties
        /// it asked with, and generation is not treated as cancelled.
        /// </summary>
        public bool HidePropertiesDialog { get; set; }

        public List<string> CutPaths { get; set; }

        private ReportSectionStateViewModel selectedReportSection;
        /// <summary>
        /// Setting a section first deselects the previous section's state and all of its group
        /// states, then marks the new section's state selected. A non-null value must have a
        /// SectionState, because it is dereferenced without a check. Here the selection flags live
        /// on the state objects, while the group and image setters use the view models' flags.
        /// </summary>
        public ReportSectionStateViewModel SelectedReportSectionVM
        {
            get
            {
                return selectedReportSection;
            }
            set
            {
                if (selectedReportSection == value)
                {
                    return;
                }
                if (selectedReportSection != null && selectedReportSection.SectionState != null)
                {
                    foreach (var groupState in selectedReportSection.SectionState.Groups)
                    {
                        groupState.IsSelected = false;
                    }
                    selectedReportSection.SectionState.IsSelected = false;
                }
                selectedReportSection = value;
                if (value != null)
                {
                    value.SectionState.IsSelected = true;
                }
                OnPropertyChanged(() => SelectedReportSectionVM);
            }
        }

        private ReportGroupViewModel selectedGroupVM;
        /// <summary>
        /// Changing the group deselects every image of the old group, then the old group itself.
        /// The selected image view model is left untouched, which is why SelectReportGroupVM and
        /// SelectReportSection reconcile it afterwards.
        /// </summary>
        public ReportGroupViewModel SelectedGroupVM
        {
            get
            {
                return selectedGroupVM;
            }
            set
            {
                if (selectedGroupVM == value)
                {
                    return;
                }
                if (selectedGroupVM != null)
                {
                    foreach (var imageState in selectedGroupVM.ImageVMs)
                    {
                        imageState.IsSelected = false;
                    }
                    selectedGroupVM.IsSelected = false;
                }
                selectedGroupVM = value;
                if (value != null)
                {
                    value.IsSelected = true;
                }
                OnPropertyChanged(() => SelectedGroupVM);
            }
        }


        private ReportImageViewModel selectedImage;
        /// <summary>
        /// At most one image is flagged through this setter; only the previous image's flag and the
        /// new one's change.
        /// </summary>
        public ReportImageViewModel SelectedImageVM
        {
            get
            {
                return selectedImage;
            }
            set
            {
                if (selectedImage == value)
                {
                    return;
                }
                if (selectedImage != null)
                {
                    selectedImage.IsSelected = false;
                }
                selectedImage = value;
                if (value != null)
                {
                    value.IsSelected = true;
                }
                OnPropertyChanged(() => SelectedImageVM);
            }
        }

        /// <summary>
        /// Instance access to the single static settings object, so every wizard instance reads and
        /// writes the same settings.
        /// </summary>
        public WizardSettings Settings
        {
            get { return StaticSettings; }
        }

        private static WizardSettings settings;
        /// <summary>
        /// Loaded once per process under the lock. If GetData yields null, a default WizardSettings
        /// becomes the cached instance, and a later StoreSettings writes those defaults to the
        /// file.
        /// </summary>
        public static WizardSettings StaticSettings
        {
            get
            {
                lock (settingsLock)
                {
                    if (settings == null)
                    {
                        settings = IOHelpers.GetData<WizardSettings>(WizardSettingsFilePath);
                    }
                    if (settings == null)
                    {
                        settings = new WizardSettings();
                    }
                    return settings;
                }
            }
        }

        private ReportState report;
        /// <summary>
        /// Replacing the report pushes it into ReportViewModel and rebuilds the data-section
        /// choices before raising the change. Listeners to Report therefore see both already
        /// updated. Background code assigns it through Run.Dispatched or Run.BlockingDispatched.
        /// </summary>
        public ReportState Report
        {
            get
            {
                return report;
            }
            private set
            {
                if (report == value)
                {
                    return;
                }
                report = value;
                ReportViewModel.ReportState = value;
                UpdateDataSections();
                OnPropertyChanged(() => Report);
            }
        }

        /// <summary>
        /// One-shot name taken from an explicit output path in CreateReport.
        /// OnUserPropertiesRequested prefers it over Report.Name and then empties it.
        /// </summary>
        private string PropertyReportName { get; set; }

        private ReportStateViewModel reportViewModel;
        /// <summary>
        /// Created on first read and bound to whatever Report is at that moment; afterwards the
        /// Report setter keeps its ReportState in sync.
        /// </summary>
        public ReportStateViewModel ReportViewModel
        {
            get
            {
                if (reportViewModel == null)
                {
                    reportViewModel = new ReportStateViewModel();
                    reportViewModel.ReportState = Report;
                }
                return reportViewModel;
            }
            private set
            {
                if (reportViewModel == value)
                {
                    return;
                }
                reportViewModel = value;
                OnPropertyChanged(() => ReportViewModel);
            }
        }

        private DataSectionSelection selectedTemplateDataSection;

        /// <summary>
        /// Writes the choice into the report. The Auto entry turns automatic selection on and any
        /// other entry turns it off. The entry's Name becomes the selected section name, an empty
        /// string for the Default entry. Nothing is written while Report is null.
        /// </summary>
        public DataSectionSelection SelectedTemplateDataSection
        {
            get { return selectedTemplateDataSection; }
            set
            {
                if (selectedTemplateDataSection == value)
                {
                    return;
                }
                selectedTemplateDataSection = value;
                if (value != null && Report != null)
                {
                    Report.AutoSelectDataSection = value.IsAuto;
                    Report.SelectedDataSectionName = value.Name;
                }
                OnPropertyChanged(() => SelectedTemplateDataSection);
            }
        }

        private ObservableCollection<DataSectionSelection> templateDataSections;

        /// <summary>
        /// The getter creates the collection on first access, so it never returns null;
        /// UpdateDataSections rebuilds its contents.
        /// </summary>
        public ObservableCollection<DataSectionSelection> TemplateDataSections
        {
            get { return templateDataSections ?? (templateDataSections = new ObservableCollection<DataSectionSelection>()); }
        }       

        private bool isDemoMode;
        /// <summary>
        /// One-way switch: once true, it cannot be set back to false. The flag goes into the
        /// current generator immediately, and CreateNewReportState, LoadSessionPriv and
        /// CreateReport copy it into the generator they use.
        /// </summary>
        public bool IsDemoMode
        {
            get { return isDemoMode; }
            set
            {
                if (isDemoMode == value)
                {
                    return;
                }
                if (!value && isDemoMode)
                {
                    // Demo mode cannot be switched off once set
                    return;
                }

                isDemoMode = value;
                if (generator != null)
                {
                    generator.EngineSettings.IsDemo = value;
                }

                OnPropertyChanged(() => IsDemoMode);
            }
        }

        private bool isLicensed;
        /// <summary>
        /// Licensing gate for adding files, creating reports and loading or saving sessions.
        /// AddFiles shows a notification when it is false, while CreateReport returns silently.
        /// </summary>
        public bool IsLicensed
        {
            get { return isLicensed; }
            set
            {
                if (isLicensed == value)
                {
                    return;
                }
                isLicensed = value;
                OnPropertyChanged(() => IsLicensed);
            }
        }

        private bool isGenerateReportCancelled;
        /// <summary>
        /// Set by OnUserPropertiesRequested when the properties dialog closes without OK.
        /// CreateReport resets it before asking and checks it afterwards.
        /// </summary>
        private bool IsGenerateReportCancelled
        {
            get { return isGenerateReportCancelled; }
            set
            {
                if (isGenerateReportCancelled == value)
                {
                    return;
                }
                isGenerateReportCancelled = value;
                OnPropertyChanged(() => IsGenerateReportCancelled);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Selecting an image also selects its group and section, but only when both parents exist.
        /// The image is set first. The group setter deselects only the images of the previously
        /// selected group, so the new image keeps its flag.
        /// </summary>
        private void SelectImageVM(object o)
        {
            var reportImageVM = o as ReportImageViewModel;
            if (reportImageVM == null)
            {
                return;
            }
            if (reportImageVM.GroupVM == null || reportImageVM.GroupVM.SectionVM == null)
            {
                return;
            }
            SelectedImageVM = reportImageVM;
            SelectedGroupVM = reportImageVM.GroupVM;
            SelectedReportSectionVM = reportImageVM.GroupVM.SectionVM;
        }

        /// <summary>
        /// The section is switched before the group. Afterwards the selected image is dropped when
        /// it is not one of this group's images.
        /// </summary>
        private void SelectReportGroupVM(object o)
        {
            var groupVM = o as ReportGroupViewModel;
            if (groupVM == null)
            {
                return;
            }
            if (groupVM.SectionVM == null)
            {
                return;
            }
            SelectedReportSectionVM = groupVM.SectionVM;
            SelectedGroupVM = groupVM;
            if (SelectedGroupVM != null && SelectedImageVM != null)
            {
                if (!SelectedGroupVM.ImageVMs.Contains(SelectedImageVM))
                {
                    SelectedImageVM = null;
                }
            }
        }

        /// <summary>
        /// Accepts a section view model, or a raw section state matched by reference against
        /// ReportViewModel.SectionVMs. The state form is what MoveSectionUp and MoveSectionDown
        /// pass in. Other parameters return without change. Afterwards the group is deselected if
        /// it is not in this section, and the image if it is not in the remaining group.
        /// </summary>
        private void SelectReportSection(object o)
        {
            var sectionVM = o as ReportSectionStateViewModel;
            if (sectionVM == null)
            {
                if (ReportViewModel != null)
                {
                    sectionVM = ReportViewModel.SectionVMs.Where(x => x.SectionState == o).FirstOrDefault();
                }
                if (sectionVM == null)
                {
                    return;
                }
            }
            SelectedReportSectionVM = sectionVM;
            if (!SelectedReportSectionVM.GroupVMs.Contains(SelectedGroupVM))
            {
                SelectedGroupVM = null;
            }
            if (SelectedGroupVM != null && SelectedImageVM != null)
            {
                if (!SelectedGroupVM.ImageVMs.Contains(SelectedImageVM))
                {
                    SelectedImageVM = null;
                }
            }
        }

        /// <summary>
        /// Moves a section one place earlier in Report.Sections, defaulting to the selected
        /// section; for example, index 2 moves to index 1. MoveUpCommand disables this for the
        /// first section. Without an argument a section must be selected, because
        /// SelectedReportSectionVM is dereferenced. Afterwards the view models are renumbered and
        /// the moved section is selected again.
        /// </summary>
        internal void MoveSectionUp(ReportSectionState section = null)
        {
            if (section == null)
            {
                section = SelectedReportSectionVM.SectionState;
            }
            if (section == null)
            {
                return;
            }
            int i = Report.Sections.IndexOf(section);
            Report.Sections.Move(i, i - 1);
            UpdateSectionVmsOrder();
            SelectReportSection(section);
        }

        /// <summary>
        /// Gives each section view model its current index as its order; three sections get 0, 1
        /// and 2. The order read is that of ReportViewModel.SectionVMs.
        /// </summary>
        private void UpdateSectionVmsOrder()
        {
            for (int i = 0; i < ReportViewModel.SectionVMs.Count; i++)
            {
                ReportSectionStateViewModel ov = ReportViewModel.SectionVMs.ElementAtOrDefault(i);
                if (ov != null)
                {
                    ov.UpdateOrder(i);
                }
            }
        }

        /// <summary>
        /// Mirror of MoveSectionUp: index i moves to i + 1, and MoveDownCommand disables it for the
        /// last section.
        /// </summary>
        internal void MoveSectionDown(ReportSectionState section = null)
        {
            if (section == null)
            {
                section = SelectedReportSectionVM.SectionState;
            }
            if (section == null)
            {
                return;
            }
            int i = Report.Sections.IndexOf(section);
            Report.Sections.Move(i, i + 1);
            UpdateSectionVmsOrder();
            SelectReportSection(section);
        }

        /// <summary>
        /// Picks the section in this order: a ReportSectionState argument, then a section view
        /// model's state, then the selected section's state. If it is the selected section, the
        /// image and group selections are cleared first so they don't point into the removed
        /// section; the section selection itself is kept. The remaining view models are then
        /// renumbered.
        /// </summary>
        internal void RemoveSection(object o = null)
        {
            var reportSectionState = o as ReportSectionState;
            if (reportSectionState == null)
            {
                var reportSectionVM = o as ReportSectionStateViewModel;
                if (reportSectionVM != null)
                {
                    reportSectionState = reportSectionVM.SectionState;
                }
                else if (SelectedReportSectionVM != null)
                {
                    reportSectionState = SelectedReportSectionVM.SectionState;
                }
            }

            if (SelectedReportSectionVM != null)
            {
                if (reportSectionState == SelectedReportSectionVM.SectionState)
                {
                    SelectedImageVM = null;
                    SelectedGroupVM = null;
                }
            }
            Report.RemoveSection(reportSectionState);
            UpdateSectionVmsOrder();
        }

        /// <summary>
        /// Subscribing to Application.Exit lets the wizard store settings and discard its report
        /// even when the app closes without Ok or Cancel; Unloading removes this handler.
        /// </summary>
        public StateWizardViewModel()
        {
            ScreenTitle = LocText.GetString("Wizard_WindowTitle");
            Application.Current.Exit += OnAppExit;
        }
        #endregion

        /// <summary>
        /// Ok and Cancel both run Unloading before the base handling, so settings are stored
        /// whichever way the screen closes.
        /// </summary>
        protected override void Ok()
        {
            Unloading();
            base.Ok();
        }

        protected override void Cancel()
        {
            Unloading();
            base.Cancel();
        }

        /// <summary>
        /// On application exit, unloading is followed by clearing the temporary folder.
        /// </summary>
        private void OnAppExit(object sender, ExitEventArgs e)
        {
            Unloading();
            CleanupHelpers.ClearTemp();
        }
        #region Requests (user triggered)
        /// <summary>
        /// Makes Unloading run once, although Ok, Cancel and application exit can each reach it.
        /// </summary>
        private bool isUnloading;

        /// <summary>
        /// Teardown order: unsubscribe from exit, let an existing explorer unload, and persist the
        /// settings. Sections are then cleared with file deletion in closing mode, so the container
        /// cleanup runs on this thread instead of in the background.
        /// </summary>
        private void Unloading()
        {
            if (isUnloading)
            {
                return;
            }
            isUnloading = true;
            Application.Current.Exit -= OnAppExit;
            if (explorerVM != null)
            {
                explorerVM.Unloading();
            }
            StoreSettings();
            ClearSections(true, false, true);
        }

        /// <summary>
        /// Creates the settings folder when it is missing before writing the shared static settings
        /// to the JSON path.
        /// </summary>
        public void StoreSettings()
        {
            string configPath = Path.GetDirectoryName(WizardSettingsFilePath);
            if (!Directory.Exists(configPath))
            {
                Directory.CreateDirectory(configPath);
            }
            IOHelpers.StoreData(Settings, WizardSettingsFilePath);
        }

        /// <summary>
        /// The template goes into a new package container. The ReportState takes the container's
        /// Id, a unique name from the reports folder and the current UTC time. Passed-in properties
        /// are cloned rather than shared. A new generator replaces the old one. Units come from the
        /// settings text only the first time; after that they come from
        /// SetTemperatureAndDistanceUnit. Report is assigned via Run.Dispatched, so callers use the
        /// returned object.
        /// </summary>
        private ReportState CreateNewReportState(string templatePath, List<UserProperty> reportProperties = null)
        {
            IPackageContainer container = new PackageContainerAlt();
            FileState templateState = container.Add(templatePath, null);
            ReportState report = new ReportState
            {
                Id = container.Id,
                Name = FileHelpers.GenerateUniqueReportFriendlyName(Settings.ReportsFolder),
                TemplateFile = templateState,
                LastChangeUtc = DateTime.UtcNow
            };
            report.ApplyContainer(container);
            if (reportProperties != null)
            {
                report.UserProperties.AddRange(reportProperties.Select(x => (UserProperty)x.Clone()));
            }
            generator = new ReportGenerator(report);
            if (!areUnitsSet)
            {
                _tempUnit = WizardSettingsViewModel.GetTemperatureUnit(Settings.TemperatureTextUnit);
                _distUnit = WizardSettingsViewModel.GetDistanceUnit(Settings.DistanceTextUnit);
                areUnitsSet = true;
            }

            var gs = generator.EngineSettings;
            gs.PreferTemplateUnits = Settings.PreferTemplateUnits;
            gs.DistanceUnit = _distUnit;
            gs.TemperatureUnit = _tempUnit;
            gs.IsDemo = IsDemoMode;
            gs.UseExternalExtracting = UseExternalExtracting;
            gs.UseCameraOverlay = Settings.UseCameraOverlay;
            gs.RemoveUnusedEntries = Settings.RemoveUnusedEntries;
            Run.Dispatched(() => Report = report);
            return report;
        }
        #endregion

        #region Processes

        /// <summary>
        /// Replaced whenever a report is created or a session is loaded; it stays null until the
        /// first template or session. AddGroups, CreateReport and the unit and demo setters act on
        /// it.
        /// </summary>
        private ReportGenerator generator;

        internal ReportGenerator Generator
        {
            get
            {
                return generator;
            }
        }

        /// <summary>
        /// Both overloads require an analysed template and a license; otherwise they show a timed
        /// notification of 3 or 5 seconds. This overload first turns the paths into groups with
        /// FileHelpers.CreateImageGroups, passing the AutoAddVisualsToThermals setting.
        /// </summary>
        public void AddFiles(List<string> files)
        {
            if (Report == null || Report.TemplateAnalysis == null)
            {
                Notify(LT.T("Wizard_SelectTemplateFirst"), 3000);
                return;
            }
            if (!IsLicensed)
            {
                Notify(LT.T("Wizard_LicenseRequiredToGenerateReport"), 5000);
                return;
            }
            AddGroups(FileHelpers.CreateImageGroups(Report, files, Settings.AutoAddVisualsToThermals));
        }

        public void AddFiles(List<FileGroup> fileGroups)
        {
            if (Report == null || Report.TemplateAnalysis == null)
            {
                Notify(LT.T("Wizard_SelectTemplateFirst"), 3000);
                return;
            }
            if (!IsLicensed)
            {
                Notify(LT.T("Wizard_LicenseRequiredToGenerateReport"), 5000);
                return;
            }
            AddGroups(fileGroups);
        }

        /// <summary>
        /// Filled by OnImagesExtracted during an AddGroups run and reported at its end. It is
        /// cleared at the start and after reporting, so failures from one run don't spill into the
        /// next.
        /// </summary>
        private List<string> failedFiles = new List<string>();

        /// <summary>
        /// Progress is counted in groups: the denominator is the group count, and each
        /// DataExtracted event adds one. The handler is attached only around AddFileGroups.
        /// Failures are summed up in one notification. One failure names its file; several show
        /// only the count, so three corrupt files yield the count 3. FilesAdded is raised on the UI
        /// thread after IsProcessing is cleared.
        /// </summary>
        public void AddGroups(List<FileGroup> groups)
        {
            IsProcessing = true;
            ProgressNumerator = 0;
            ProgressDenominator = groups.Count;
            Status($"{LocText.GetString("Wizard_Status_ProcessingFiles")}...");
            Run.Background(() =>
                           {
                               failedFiles.Clear();
                               generator.DataExtracted += OnImagesExtracted;
                               generator.AddFileGroups(groups, null, true, true);
                               generator.DataExtracted -= OnImagesExtracted;
                               if (failedFiles.Count > 0)
                               {
                                   string message = failedFiles.Count == 1 ?
                                     string.Format(LocText.GetString("Wizard_CorruptFileXWasNotProcessed") , Path.GetFileName(failedFiles.First()) ) :
                                     string.Format(LocText.GetString("Wizard_CorruptXFilesWereNotProcessed") , failedFiles.Count);
                                   NotificationsViewModel.Current.Add(new NotificationModel
                                   {
                                       Text = message,
                                       Title = LocText.GetString("Wizard_ReportProcessing"),
                                       IssuedTime = DateTime.Now,
                                       Lifetime = TimeSpan.FromSeconds(5)
                                   });
                                   failedFiles.Clear();
                               }
                               Status($"{LocText.GetString("Wizard_Status_ProcessingFinished")}");
                               Run.Dispatched(() =>
                                              {
                                                  IsProcessing = false;
                                                  if (FilesAdded != null)
                                                  {
                                                      FilesAdded(this, new ReportStatusEventArgs(false, LT.T("Wizard_ProcessingFinished") ));
                                                  }
                                              });
                           });
        }

        /// <summary>
        /// Raised with the error flag false when an AddGroups run finishes, including runs where
        /// some files failed.
        /// </summary>
        public event EventHandler<ReportStatusEventArgs> FilesAdded;

        /// <summary>
        /// With createNewReportState, the template is first copied out of the old container into a
        /// uniquely named .dotx under app data, before the container files can be deleted. UI state
        /// is then reset synchronously on the UI thread. When closing, the container cleanup runs
        /// inline. When no copy exists, cleanup runs in the background and Previous is called.
        /// Otherwise a new report is built from the copy with the old properties, the old files are
        /// removed, and the copy is deleted.
        /// </summary>
        public void ClearSections(bool deleteFiles = false, bool createNewReportState = false, bool closing = false)
        {
            if (Report == null)
            {
                return;
            }
            Run.Dispatched(() => IsProcessing = true);
            Status($"{LocText.GetString("Wizard_Status_ClearingSections")}...");
            // Captured before Report is set to null below, because the later background steps
            // still need the old properties and container.
            List<UserProperty> oldReportProperties = Report.UserProperties.ToList();
            IPackageContainer oldContainer = Report.Container;
            string templateTempFile = IOHelpers.GetAppDataFilePath($"Template {IdHelpers.GenerateNewGuid()}.dotx");
            if (Report.TemplateFile != null)
            {
                if (createNewReportState)
                {
                    var tempDir = Path.GetDirectoryName(templateTempFile);
                    if (!Directory.Exists(tempDir))
                    {
                        Directory.CreateDirectory(tempDir);
                    }
                    using (var fs = File.Create(templateTempFile))
                    {
                        oldContainer.Read(Report.TemplateFile.Id, fs);
                    }
                }
            }
            Run.BlockingDispatched(() =>
                                   {
                                       Report.Sections.Clear();
                                       Report = null;
                                       AreFilesSelected = false;
                                       SelectedImageVM = null;
                                       SelectedGroupVM = null;
                                       SelectedReportSectionVM = null;
                                   });
            Action deleteFilesAction = () =>
                                       {
                                           if (deleteFiles)
                                           {
                                               oldContainer.Cleanup();
                                           }
                                       };
            // Examples: Unloading passes closing true, so cleanup finishes before shutdown
            // continues. ClearFilesCommand passes createNewReportState true and takes the last
            // branch, leaving an emptied report on the same template.
            if (closing)
            {
                deleteFilesAction();
            }
            else
            {
                if (!File.Exists(templateTempFile))
                {
                    Run.Background(() =>
                                   {
                                       deleteFilesAction();
                                   });
                    Run.Dispatched(() => IsProcessing = false);
                    Previous();
                }
                else
                {
                    Run.Background(() =>
                                   {
                                       if (createNewReportState)
                                       {
                                           CreateNewReportState(templateTempFile, oldReportProperties);
                                       }
                                       deleteFilesAction();
                                       IOHelpers.DeleteFileAndFolder(templateTempFile, true);
                                       Run.Dispatched(() => IsProcessing = false);
                                   });
                }
            }
        }

        /// <summary>
        /// Clears LastTemplateFilePath in the stored template settings, and only logs if that
        /// fails. IsProcessing is raised synchronously and then cleared together with the step back
        /// to the previous screen.
        /// </summary>
        private void RevertToTemplateSelection()
        {
            Run.BlockingDispatched(() => IsProcessing = true);
            try
            {
                var current = TemplateSettings.GetCurrent();
                if (current != null)
                {
                    current.LastTemplateFilePath = null;
                    TemplateSettings.Store(current);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
            Run.Dispatched(() =>
            {
                IsProcessing = false;
                Previous();
            });
        }

        /// <summary>
        /// A missing file is reported through TemplateAnalysed with the error flag set, and the
        /// current report is left as it is. Otherwise a background step waits for the file to be
        /// unlocked. It then discards the previous report and its files, builds a new report and
        /// validates it. An invalid template shows a warning and returns to template selection
        /// without raising TemplateAnalysed. A valid one raises it with the error flag false and
        /// clears IsProcessing.
        /// </summary>
        public void AnalyseTemplate(string filePath)
        {
            if (!File.Exists(filePath))
            {
                var message = string.Format(LocText.GetString("Wizard_Status_TemplateFileDoesNotExist") , Path.GetFileName(filePath));
                Log.Debug($"AnalyseTemplate: {message}");
                Status(message);
                Run.Dispatched(() =>
                {
                    if (TemplateAnalysed != null)
                    {
                        TemplateAnalysed(this, new ReportStatusEventArgs(true, message));
                    }
                });
                return;
            }

            // in case the user selects from a Dialog, we will store the selected path
            Settings.LastTemplateBrowsingPath = new FileInfo(filePath).Directory.FullName;

            IsProcessing = true;
            Status($"{LocText.GetString("Wizard_Status_AnalyzingTemplate")}...");
            Run.Background(() =>
                           {
                               // Polls every 500 ms with no timeout, showing the template's file
                               // name in the status while it waits.
                               while (IOHelpers.IsFileLocked(filePath, true))
                               {
                                   var fileInfo = new FileInfo(filePath);
                                   Status(string.Format(LocText.GetString("Wizard_Status_TemplateInUse"), fileInfo.Name));
                                   Thread.Sleep(500);
                               }
                               ClearSections(true);
                               var report = CreateNewReportState(filePath, null);
                               var hasError = !UpdateTemplateStatus(report);
                               var currStatus = hasError ?
                                   LocText.GetString("Wizard_Status_InvalidTemplate") :
                                   LocText.GetString("Wizard_Status_TemplateReady");
                               if (hasError)
                               {
                                   NotificationsViewModel.Add(currStatus, NotificationType.Warning, seconds: 5);
                                   RevertToTemplateSelection();
                               }
                               else
                               {
                                   Status(currStatus);
                                   Run.Dispatched(() =>
                                                  {
                                                      if (TemplateAnalysed != null)
                                                      {
                                                          TemplateAnalysed(this, new ReportStatusEventArgs(hasError, currStatus));
                                                      }
                                                      IsProcessing = false;
                                                  });
                               }
                           });
        }

        /// <summary>
        /// A template is usable only if its analysis exists, it has at least one RepeatableSection,
        /// and those sections together hold at least one ImageField. For example, a template whose
        /// only repeatable section contains text fields fails the last check. The result is written
        /// to IsTemplateSelected synchronously on the UI thread, so background callers see the flag
        /// updated when this returns.
        /// </summary>
        private bool UpdateTemplateStatus(ReportState report)
        {
            var hasError = false;
            var templateAnalysis = report != null ? report.TemplateAnalysis : null;
            if (templateAnalysis == null)
            {
                hasError = true;
            }
            if (!hasError)
            {
                var repeatableSections = templateAnalysis.Sections.OfType<RepeatableSection>().ToList();
                if (repeatableSections.Count == 0)
                {
                    hasError = true;
                }
                else
                {
                    var templateFields = repeatableSections.SelectMany(x => x.GetAllFields());
                    var imageFields = templateFields.OfType<ImageField>().ToList();
                    if (imageFields.Count == 0)
                    {
                        hasError = true;
                    }
                }
            }

            if (hasError)
            {
                Status($"{LocText.GetString("Wizard_Status_InvalidTemplate")}");
            }

            Run.BlockingDispatched(() => IsTemplateSelected = !hasError);
            return !hasError;
        }
        public event EventHandler<ReportStatusEventArgs> TemplateAnalysed;

        /// <summary>
        /// A cancelled dialog revalidates the current report instead. With no report, that sets
        /// IsTemplateSelected to false.
        /// </summary>
        public void SelectTemplate()
        {
            var filePath = BrowseHelpers.BrowseForTemplate(Settings.LastTemplateBrowsingPath);
            if (filePath != null)
            {
                AnalyseTemplate(filePath);
            }
            else
            {
                UpdateTemplateStatus(Report);
            }
        }

        /// <summary>
        /// Remembers the folder of the first chosen file for the next dialog, then adds all chosen
        /// files.
        /// </summary>
        public void SelectFiles()
        {
            var openFileNames = BrowseHelpers.BrowseForImages(Settings.LastImagesBrowsingPath);
            if (openFileNames != null && openFileNames.Count > 0)
            {
                Settings.LastImagesBrowsingPath = new FileInfo(openFileNames.First()).Directory.FullName;
                AddFiles(openFileNames);
            }
        }

        /// <summary>
        /// Order of work: check the preconditions, and collect user properties, which may show a
        /// dialog and cancel. Then resolve the output path, generate on a background thread and
        /// open the file. The properties handler is attached only for the synchronous
        /// ObtainUserProperties call. The template is ensured on disk first because that call reads
        /// it by path. Cancelling at the properties stage or the overwrite prompt still raises
        /// ReportReady; cancelling the save dialog does not.
        /// </summary>
        public void CreateReport(string outputPath = null, bool flat = false)
        {
            if (Report.TemplateAnalysis == null)
            {
                Log.Message($"{GetType().FullName}: CreateReport: TemplateAnalysis is NULL!!");
                return;
            }
            if (generator == null)
            {
                Log.Message($"{GetType().FullName}: CreateReport: ReportGenerator is NULL!!");
                return;
            }
            if (!IsLicensed)
            {
                return;
            }
            generator.EngineSettings.IsDemo = IsDemoMode;
            // Get properties from user
            IsGenerateReportCancelled = false;
            generator.UserPropertiesRequested += OnUserPropertiesRequested;
            if (!string.IsNullOrEmpty(outputPath))
            {
                PropertyReportName = Path.GetFileNameWithoutExtension(outputPath);
            }
            Report.Container.EnsureOnDisk(Report.TemplateAnalysis.TemplateFileState, false);
            generator.ObtainUserProperties(Report.TemplateAnalysis.TemplateFileState.DiskPath);
            generator.UserPropertiesRequested -= OnUserPropertiesRequested;
            if (IsGenerateReportCancelled)
            {
                ReportDone(outputPath);
                return;
            }
            if (string.IsNullOrWhiteSpace(outputPath))
            {
                string fileName = null;
                if (!string.IsNullOrWhiteSpace(Report.Name))
                {
                    var safeName = Report.Name + ".docx";
                    foreach (char invalidPathChar in Path.GetInvalidFileNameChars())
                    {
                        safeName = safeName.Replace(invalidPathChar, '_');
                    }
                    fileName = Path.Combine(Settings.ReportsFolder, safeName);
                }
                if (Settings.PromptForReportFileName || File.Exists(fileName))
                {
                    outputPath = BrowseHelpers.SaveDialog(string.IsNullOrWhiteSpace(Report.Name) ? LT.T("Wizard_DefaultReportFileName") : Report.Name, new[] { "*.docx" }, Settings.ReportsFolder);
                    if (outputPath == null)
                    {
                        return;
                    }
                }
                else if (!string.IsNullOrWhiteSpace(fileName))
                {
                    outputPath = fileName;
                }
                else
                {
                    outputPath = FileHelpers.GenerateUniqueReportFileName(Settings.ReportsFolder);
                }
            }
            else
            {
                // An explicit path whose file name differs from the report name, compared
                // case-sensitively, is renamed to the report name in the same folder with the same
                // extension. For a report "Site 4", "C:\out\draft.docx" becomes "C:\out\Site
                // 4.docx". The rename needs both a folder and an extension. An existing target
                // file asks for confirmation before being overwritten.
                var reportFriendlyName = Path.GetFileNameWithoutExtension(outputPath);
                if (!reportFriendlyName.Equals(Report.Name))
                {
                    var folder = Path.GetDirectoryName(outputPath);
                    var ext = Path.GetExtension(outputPath);
                    if (!string.IsNullOrEmpty(folder) && !string.IsNullOrEmpty(ext))
                    {
                        outputPath = Path.Combine(folder, Report.Name + ext);
                    }
                    if (File.Exists(outputPath))
                    {
                        var message = string.Format(LT.T("Common_OverwriteFile"), outputPath);
                        var cancel = false;
                        var result = AtlasDialog.ShowWarningConfirmation(LT.T("Wizard_WindowTitle"), message, ok: LT.T("Common_OK"), cancel: LT.T("Common_Cancel"), owner: Application.Current.MainWindow);
                        if (!result)
                        {
                            cancel = true;
                        }
                        if (cancel)
                        {
                            ReportDone(outputPath);
                            return;
                        }
                    }
                }
            }

            ProgressNumerator = 0;
            // The progress total is the step count times 100: 300 for a flat report and 400
            // otherwise. OnProgressed adds one per Progressed event, so after 200 events a normal
            // report shows 200 of 400.
            ProgressDenominator = (flat ? 3 : 4) * 100;
            IsProcessing = true;
            Run.Background(() =>
                           {
                               // Polls every 500 ms while the output file is locked. The report
                               // state is then saved into its container before generation starts.
                               while (IOHelpers.IsFileLocked(outputPath, false))
                               {
                                   var fileInfo = new FileInfo(outputPath);
                                   Status(string.Format(LocText.GetString("Wizard_Status_OutputFileInUse"), fileInfo.Name));
                                   Thread.Sleep(500);
                               }
                               Report.Save();

                               var dt = DateTime.Now;
                               Status($"{LocText.GetString("Wizard_Status_GeneratingReport")}...");
                               generator.Progressed += OnProgressed;
                               generator.GenerateReport(outputPath, flat);
                               generator.Progressed -= OnProgressed;
                               Status(LocText.GetString("Wizard_Status_ReportGenerated"));


                               Run.Dispatched(() => IsProcessing = false);

                               double elapsedTime = (DateTime.Now - dt).TotalSeconds;
                               Log.Debug("Report generation took: " + elapsedTime + "s");

                               // Process.Start opens the file with its associated application. Any
                               // failure there is swallowed, and the status stays at the generated
                               // message.
                               try
                               {
                                   var file = new FileInfo(outputPath);
                                   if (file.Exists)
                                   {
                                       Process.Start(outputPath);
                                   }

                               }
                               catch (Exception)
                               {
                                   Status(LocText.GetString("Wizard_Status_ReportGenerated"));
                               }

                               Run.Dispatched(() =>
                                              {
                                                  ReportDone(outputPath);
                                                  // With CloseWhenGenerated, the wizard closes through
                                                  // Ok, which runs Unloading and discards the report.
                                                  if (Settings.CloseWhenGenerated)
                                                  {
                                                      Ok();
                                                  }
                                              });
                               return;
                           });
        }

        /// <summary>
        /// ReportReady carries the output path as its message. When generation is cancelled at the
        /// properties stage, that is the path passed to CreateReport, which may be null.
        /// </summary>
        private void ReportDone(string outputPath)
        {
            if (ReportReady != null)
            {
                ReportReady(this, new ReportStatusEventArgs(false, outputPath));
            }
        }

        public event EventHandler<ReportStatusEventArgs> ReportReady;

        /// <summary>
        /// One step per event, applied on the UI thread; the event data is not used.
        /// </summary>
        private void OnProgressed(object sender, ProgressedEventArgs e)
        {
            Run.Dispatched(() => ProgressNumerator += 1);
        }

        /// <summary>
        /// Callable from background work; the text is applied on the UI thread.
        /// </summary>
        public void Status(string m)
        {
            Run.Dispatched(() => ProcessingStatus = m);
        }

        /// <summary>
        /// The second argument is the notification's display lifetime in milliseconds, so Notify(m,
        /// 5000) shows the message for five seconds.
        /// </summary>
        public void Notify(string m, int sleepMs = 3000)
        {
            NotificationsViewModel.Current.Add(new NotificationModel()
            {
                Text = m,
                Lifetime = TimeSpan.FromMilliseconds(sleepMs)
            });
        }

        /// <summary>
        /// Collects failed file names for the AddGroups summary. It also advances progress by one
        /// per event on the UI thread and refreshes the files flag and template status, so the
        /// commands update while files are still being added.
        /// </summary>
        private void OnImagesExtracted(object sender, ExtractDataEventArgs e)
        {
            if (e.FailedFileNames != null)
            {
                failedFiles.AddRange(e.FailedFileNames);
            }
            Run.Dispatched(() =>
            {
                ProgressNumerator += 1;
                UpdateReportRelated();
            });
        }

        /// <summary>
        /// AreFilesSelected follows the section count; zero sections disables report creation. The
        /// template check is then run again against the current report.
        /// </summary>
        private void UpdateReportRelated()
        {
            AreFilesSelected = Report.Sections.Count > 0;
            UpdateTemplateStatus(Report);
        }

        /// <summary>
        /// Returns true when the caller may go on: there is no report or no sections, the answer is
        /// No, or Yes is followed by a successful save. Cancel, closing the save dialog, or a
        /// failed save returns false, and a failed save also shows a notification.
        /// </summary>
        private bool PromptToSaveChanges()
        {
            if (Report != null && Report.Sections.Count > 0)
            {
                var result = MessageBox.Show(LT.T("Wizard_SaveSessionPrompt"), "VALVOBEX Report Wizard", MessageBoxButton.YesNoCancel);
                if (result == MessageBoxResult.Cancel)
                {
                    return false;
                }
                if (result == MessageBoxResult.Yes)
                {
                    var saveFilePath = BrowseHelpers.SaveDialog(LT.T("Wizard_DefaultReportSessionFileName"), new[] { SessionFileExtension });
                    if (saveFilePath == null)
                    {
                        return false;
                    }
                    var savedSession = SaveSessionPriv(saveFilePath);
                    if (!savedSession)
                    {
                        Notify(LT.T("Wizard_FailedToSaveReportSession"));
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// With no path, unsaved work is offered for saving and the user picks a session or .docx
        /// file; either step can abort with false. A locked file prompts again until it is free or
        /// the user cancels. Loading runs in the background, so true only means it started; the
        /// continuation clears IsProcessing when it ends.
        /// </summary>
        public bool LoadSession(string sessionPath = null)
        {
            if (sessionPath == null)
            {
                if (!PromptToSaveChanges())
                {
                    return false;
                }
                sessionPath = BrowseHelpers.BrowseForFile(LT.T("Wizard_DefaultReportSessionFileName"), new[] { SessionFileExtension, ".docx" });
                if (sessionPath == null)
                {
                    return false;
                }
            }

            while (IOHelpers.IsFileLocked(sessionPath, false))
            {
                var fileName = Path.GetFileName(sessionPath);
                var dialogResult = MessageBox.Show(string.Format(LT.T("Common_FileXInUse") , fileName) , 
                    LocText.GetString("Wizard_WindowTitle"), MessageBoxButton.OKCancel);
                if (dialogResult == MessageBoxResult.Cancel)
                {
                    return false;
                }
            }

            IsProcessing = true;
            ProgressNumerator = 0;
            Status($"{LocText.GetString("Wizard_Status_LoadingReportSession")}...");
            LoadSessionPriv(sessionPath, () => Run.Dispatched(() => IsProcessing = false));
            return true;
        }

        /// <summary>
        /// The extension picks the reader: ".rss" in any letter case opens a session package, and
        /// anything else a .docx container. A report without a name takes the file name, so "Site
        /// 4.docx" gives "Site 4". After ExtractAll, every image file is ensured on disk and a new
        /// generator is built; here it receives only the demo and unused-entries settings. The
        /// UI-thread step sets Report, resets the selection and then runs continueWith, which also
        /// runs on an exception.
        /// </summary>
        private void LoadSessionPriv(string sourcePath, Action continueWith = null)
        {
            Run.Background(() =>
            {
                try
                {
                    PackageContainerAlt container = null;
                    var ext = Path.GetExtension(sourcePath).ToLowerInvariant();
                    if (ext.Equals(SessionFileExtension))
                    {
                        container = new PackageContainerAlt(sourcePath);
                    }
                    else
                    {
                        container = new DocXContainer(sourcePath);
                    }

                    var reportState = ReportState.FromContainer(container);
                    if (reportState != null)
                    {
                        if (string.IsNullOrWhiteSpace(reportState.Name))
                        {
                            var fileName = Path.GetFileNameWithoutExtension(sourcePath);
                            if (string.IsNullOrWhiteSpace(fileName))
                            {
                                reportState.Name = FileHelpers.GenerateUniqueReportFriendlyName(Settings.ReportsFolder);
                            }
                            else
                            {
                                reportState.Name = fileName;
                            }
                        }
                        container.ExtractAll(null);
                        var imageStates = reportState.Sections.SelectMany(s => s.Groups.SelectMany(g => g.Images.SelectMany(i => i.GetFiles(true)))).ToList();

                        foreach (var imageState in imageStates)
                        {
                            container.EnsureOnDisk(imageState, false);
                        }
                        generator = new ReportGenerator(reportState);
                        generator.EngineSettings.IsDemo = IsDemoMode;
                        generator.EngineSettings.RemoveUnusedEntries = Settings.RemoveUnusedEntries;
                    }
                    Run.Dispatched(() =>
                        {
                            if (reportState == null)
                            {
                                Notify(LT.T("Wizard_FailedToLoadReportSession"));
                            }
                            else
                            {
                                Report = reportState;
                                UpdateReportRelated();
                                SelectedImageVM = null;
                                SelectedGroupVM = null;
                                SelectedReportSectionVM = null;
                            }
                            if (continueWith != null)
                            {
                                continueWith();
                            }
                        });
                }
                catch (Exception exception)
                {
                    Log.Exception(exception);
                    Notify(LT.T("Wizard_FailedToLoadReportSession") , 3000);
                    if (continueWith != null)
                    {
                        continueWith();
                    }
                }
            });
        }

        /// <summary>
        /// Writes the report state into its container, then stores the container at the target
        /// path. The result is the container's own success value; any exception is logged and
        /// reported as false.
        /// </summary>
        private bool SaveSessionPriv(string targetPath)
        {
            try
            {
                Report.Save();
                return Report.Container.Store(targetPath, null);
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
            return false;
        }

        /// <summary>
        /// Uses the same locked-file loop as loading. The save runs in the background, and a
        /// notification names the session (the file name without extension) whether it succeeded or
        /// failed.
        /// </summary>
        private void SaveSession()
        {
            string saveFilePath = BrowseHelpers.SaveDialog(LT.T("Wizard_DefaultReportSessionFileName"), new[] { SessionFileExtension });
            if (saveFilePath == null)
            {
                return;
            }
            while (IOHelpers.IsFileLocked(saveFilePath, false))
            {
                var fileName = Path.GetFileName(saveFilePath);
                var dialogResult = MessageBox.Show(string.Format(LocText.GetString("Wizard_Status_FileInUse"), fileName), LocText.GetString("Wizard_WindowTitle"), MessageBoxButton.OKCancel);
                if (dialogResult == MessageBoxResult.Cancel)
                {
                    return;
                }
            }
            IsProcessing = true;
            ProgressNumerator = 0;
            Status($"{LocText.GetString("Wizard_Status_SavingReportSession")}...");
            var sessionName = Path.GetFileNameWithoutExtension(saveFilePath);
            Run.Background(() =>
            {
                var result = SaveSessionPriv(saveFilePath);
                Notify(result ? string.Format(LT.T("Wizard_SavedReportSessionToX"), sessionName) : string.Format(LT.T("Wizard_FailedToSaveReportSessionToX"), sessionName), 3000);
                Run.Dispatched(() => IsProcessing = false);
            });
        }

        /// <summary>
        /// Builds the list in three merges: template properties, then default properties when
        /// enabled, then the report's own values. The report-name property is set to the current
        /// name and marked default, and every selection flag is cleared before the dialog opens.
        /// Only on OK are the report's properties replaced, with typed clones instead of the
        /// dialog's objects; the name is then read back.
        /// </summary>
        private void ReportProperties()
        {
            var vm = new FinalizePropertiesViewModel(Settings, false);
            var userPropertyModel = vm.Model;
            userPropertyModel.MergeProperties(Report.TemplateAnalysis.UserProperties, true, true);
            if (Settings.UseDefaultReportProperties)
            {
                userPropertyModel.MergeProperties(Settings.DefaultProperties, false, true);
            }
            userPropertyModel.MergeProperties(Report.UserProperties, false, false);
            var reportNameProperty = userPropertyModel.Properties.FirstOrDefault(x => string.Equals(ValvobexReportName, x.Label));
            if (reportNameProperty == null)
            {
                userPropertyModel.Properties.Add(new UserProperty { Label = ValvobexReportName, Content = Report.Name, IsDefault = true });
            }
            else
            {
                reportNameProperty.Content = Report.Name;
                reportNameProperty.IsDefault = true;
            }
            foreach (var property in userPropertyModel.Properties)
            {
                property.IsSelected = false;
            }
            vm.ResolveDialog();
            if (!vm.OkSelected)
            {
                return;
            }
            Report.UserProperties.Clear();
            Report.UserProperties.AddRange(userPropertyModel.Properties.Select(x => x.CloneTyped()));
            reportNameProperty = userPropertyModel.Properties.FirstOrDefault(x => string.Equals(ValvobexReportName, x.Label));
            if (reportNameProperty != null)
            {
                Report.Name = reportNameProperty.Content;
            }
        }

        /// <summary>
        /// Attached by CreateReport while the generator collects properties. The merge mirrors
        /// ReportProperties but with different flags, and the name property is not marked default.
        /// The name comes from PropertyReportName when set, else from Report.Name, and
        /// PropertyReportName is then emptied. With DoNotShowReportProperties the list goes back
        /// without a dialog. Otherwise the dialog runs on the UI thread: OK with at least one
        /// property updates e and the name, and anything but OK marks the run cancelled.
        /// </summary>
        private void OnUserPropertiesRequested(object sender, UserPropertiesRequestedEventArgs e)
        {
            if (HidePropertiesDialog)
            {
                return;
            }

            Log.Debug("User properties requested...");

            var vm = new FinalizePropertiesViewModel(Settings, true);
            var userPropertyModel = vm.Model;
            userPropertyModel.MergeProperties(e.UserProperties, true, false);
            if (Settings.UseDefaultReportProperties)
            {
                userPropertyModel.MergeProperties(Settings.DefaultProperties, false, false);
            }
            userPropertyModel.MergeProperties(Report.UserProperties, false, false);

            var reportName = string.IsNullOrEmpty(PropertyReportName) ? Report.Name : PropertyReportName;

            var reportNameProperty = userPropertyModel.Properties.FirstOrDefault(x => string.Equals(ValvobexReportName, x.Label));
            if (reportNameProperty == null)
            {
                userPropertyModel.Properties.Add(new UserProperty { Label = ValvobexReportName, Content = reportName });
            }
            else
            {
                reportNameProperty.Content = reportName;
            }
            PropertyReportName = string.Empty;

            foreach (var property in userPropertyModel.Properties)
            {
                property.IsSelected = false;
            }

            if (Settings.DoNotShowReportProperties)
            {
                e.UserProperties = userPropertyModel.Properties.ToList();
                SetReportName(userPropertyModel);
                return;
            }

            Run.BlockingDispatched(() =>
            {
                vm.ResolveDialog();
                if (vm.OkSelected && userPropertyModel.Properties.Count > 0)
                {
                    e.UserProperties = userPropertyModel.Properties.ToList();
                    SetReportName(userPropertyModel);
                }
                IsGenerateReportCancelled = !vm.OkSelected;
            });
        }

        /// <summary>
        /// When signed in, this acts as sign-out: after a Yes, it logs out, marks the settings
        /// signed out and shuts the application down. Otherwise it subscribes to LoginChanged and
        /// starts the login check. The handler unsubscribes itself, so each call handles one
        /// change.
        /// </summary>
        private void Login()
        {
            if (Settings.IsLoggedIn)
            {
                // The localized warning uses "\n" line breaks, which are replaced with
                // Environment.NewLine before display.
                const string carriageReturn = "\n";
                var messageUnClean = LocText.GetString("Login_LogoutWarning");
                var finalString = messageUnClean.Replace(carriageReturn, Environment.NewLine);
                var result = MessageBox.Show(finalString, IOHelpers.AppName, MessageBoxButton.YesNo);
                if (result != MessageBoxResult.Yes)
                {
                    return;
                }
                LoginManager.Logout();
                Settings.UserName = LocText.GetString("Login_SignedOut");
                Settings.IsLoggedIn = false;
                Application.Current.Shutdown();
                return;
            }
            LoginManager.LoginTheme = LoginThemes.Dark;
            LoginManager.LoginChanged += LoginManager_LoginChanged;
            LoginManager.Check();
        }

        /// <summary>
        /// The display name is first and last name joined and trimmed, so a missing last name
        /// leaves no trailing space. Signing out stores the localized signed-out text instead.
        /// </summary>
        private void LoginManager_LoginChanged(object sender, LoginChangedEventArgs e)
        {
            LoginManager.LoginChanged -= LoginManager_LoginChanged;
            Settings.UserName = e.IsLoggedIn ? (e.FirstName + " " + e.LastName).Trim() : LocText.GetString("Login_SignedOut");
            Settings.IsLoggedIn = e.IsLoggedIn;
        }

        /// <summary>
        /// Rebuilds the choices in order: an Auto entry, a Default entry with an empty name, then
        /// one entry per named repeatable section in template order; unnamed sections are skipped.
        /// Auto is then selected, which through SelectedTemplateDataSection turns on automatic
        /// selection in the report. With no report the list stays empty and the selection is null.
        /// </summary>
        private void UpdateDataSections()
        {
            TemplateDataSections.Clear();
            if (Report == null)
            {
                SelectedTemplateDataSection = null;
                return;
            }

            TemplateDataSections.Add(new DataSectionSelection { IsAuto = true, Title = LocText.GetString("Wizard_DataSection_Auto") });
            TemplateDataSections.Add(new DataSectionSelection { Name = string.Empty, Title = LocText.GetString("Wizard_DataSection_Default")});
            if (Report.TemplateAnalysis != null)
            {
                foreach (var tmplSection in Report.TemplateAnalysis.Sections.OfType<RepeatableSection>()
                    .Where(x => !string.IsNullOrWhiteSpace(x.Name)).ToList())
                {
                    TemplateDataSections.Add(new DataSectionSelection { Name = tmplSection.Name, Title = tmplSection.Name });
                }
            }

            SelectedTemplateDataSection = TemplateDataSections.First();
        }

        /// <summary>
        /// Filter for explorer file navigation: anything not started by the user passes. For user
        /// actions, sequence files are blocked, files that are neither images nor sequences
        /// navigate normally, and images open the editor instead. An image chosen by the user
        /// therefore returns false once the editor closes.
        /// </summary>
        private bool ShouldNavigateFile(IIOObject ioObj, SelectFilesViewModel.NavigationSource source)
        {
            if (source != SelectFilesViewModel.NavigationSource.User)
            {
                return true;
            }
            var filePath = ioObj.FullPath;
            var ext = Path.GetExtension(filePath).ToLowerInvariant();
            if (ExtensionHelpers.SequenceExtensions.Contains(ext))
            {
                return false;
            }
            if (!BrowseHelpers.GetImagesAndSequencesExtensions().Contains(ext))
            {
                return true;
            }
            EditExplorerImage(ioObj);
            return false;
        }

        /// <summary>
        /// Without a main window the dialog opens at its default size. Otherwise its size comes
        /// from GetPreferedEditorWindowSize, given the main window's current size and two fixed
        /// values.
        /// </summary>
        internal void ResolveEditorDialog(Atlas.Wpf.Common.Mvvm.Observable viewModel)
        {
            var mainWindow = Application.Current.MainWindow;
            if (mainWindow == null)
            {
                viewModel.ResolveDialog();
                return;
            }
            var size = ClientEditorViewModel.GetPreferedEditorWindowSize(mainWindow.ActualWidth, mainWindow.ActualHeight , 190 ,190);
            viewModel.ResolveDialog((int)size.Width, (int)size.Height);
        }

        /// <summary>
        /// After the editor closes, the explorer refreshes the files the editor saved, so new or
        /// changed images show up.
        /// </summary>
        internal void EditExplorerImage(IIOObject ioObj)
        {
            var vm = new ExplorerEditorViewModel(this);
            vm.LoadImageFromIOObject( ioObj);
            ResolveEditorDialog(vm);
            ExplorerVM.RefreshFiles(vm.SavedFilePaths);
        }

        /// <summary>
        /// Only images that have content can be edited; empty placeholders return here.
        /// </summary>
        internal void EditReportPreviewImage(ReportImageViewModel imageVM)
        {
            if (imageVM == null || !imageVM.HasImage)
            {
                return;
            }

            var vm = new ReportPreviewEditorViewModel(this);
            vm.LoadFromImageViewModel(imageVM);
            ResolveEditorDialog(vm);            
        }

        /// <summary>
        /// An image view model with content is replaced by its state Id, and an empty one gets the
        /// file added to its group. The editor view model is cleaned up right after the change.
        /// </summary>
        public void AddOrReplaceReportPreviewImage(ReportImageViewModel imageVM, string filePath = null)
        {
            var vm = new ReportPreviewEditorViewModel(this);
            if (imageVM.HasImage)
            {
                vm.ReplaceImageInReport(Report, imageVM.ImageState.Id, filePath);
            }
            else
            {
                vm.AddImageToReport(Report, imageVM.GroupVM.GroupState, filePath);
            }
            vm.Cleanup();
        }

        /// <summary>
        /// Removal goes through an editor view model by image Id and is followed by that view
        /// model's cleanup.
        /// </summary>
        internal void RemoveReportPreviewImage(ReportImageViewModel imageVM)
        {
            var vm = new ReportPreviewEditorViewModel(this);
            vm.RemoveImage(Report, imageVM.ImageState.Id);
            vm.Cleanup();
        }

        /// <summary>
        /// Unit choice kept across reports. Once areUnitsSet is true, CreateNewReportState stops
        /// reading the unit text from settings and reuses these values.
        /// </summary>
        private TemperatureUnit _tempUnit;
        private DistanceUnit _distUnit;
        private bool areUnitsSet;

        /// <summary>
        /// Stores the units and applies them, with the template-unit preference, to the current
        /// generator if there is one. Marking them set makes later reports use them.
        /// CreateNewReportState still takes PreferTemplateUnits from settings, not from this
        /// argument.
        /// </summary>
        public void SetTemperatureAndDistanceUnit(TemperatureUnit temperatureUnit, DistanceUnit distanceUnit, bool preferTemplateUnits = true)
        {
            _tempUnit = temperatureUnit;
            _distUnit = distanceUnit;
            if (generator != null)
            {
                generator.EngineSettings.DistanceUnit = distanceUnit;
                generator.EngineSettings.TemperatureUnit = temperatureUnit;
                generator.EngineSettings.PreferTemplateUnits = preferTemplateUnits;
            }
            areUnitsSet = true;
        }

        /// <summary>
        /// Copies the report-name property's content into Report.Name; if the list lacks that
        /// property, the name is unchanged.
        /// </summary>
        private void SetReportName(UserPropertiesModel m)
        {
            var reportNameProp = m.Properties.FirstOrDefault(x => string.Equals(ValvobexReportName, x.Label));
            if (reportNameProp != null)
            {
                Report.Name = reportNameProp.Content;
            }
        }

        /// <summary>
        /// After the import dialog returns a path, the explorer is forced to that folder under the
        /// matching predefined root. Network drives go under the network root; fixed and all other
        /// drive types go under the computer root. For example, "D:\Scans" becomes the computer
        /// root label, a backslash, then "D:\Scans".
        /// </summary>
        private void Import()
        {
            var vm = new ImportViewModel( this);
            vm.ResolveDialog();
            if (string.IsNullOrEmpty(vm.ImportedPath))
            {
                return;
            }
            var driveType = GetPathDriveType(vm.ImportedPath);
            var predefinedFolderType = string.Empty;
            switch (driveType)
            {
                case System.IO.DriveType.Fixed:
                    predefinedFolderType = LT.T("Explorer_PredefinedFolder_Computer");
                    break;
                case System.IO.DriveType.Network:
                    predefinedFolderType = LT.T("Explorer_PredefinedFolder_Network");
                    break;
                default:
                    predefinedFolderType = LT.T("Explorer_PredefinedFolder_Computer");
                    break;
            }
            predefinedFolderType = string.Format( "{0}\\{1}" , predefinedFolderType , vm.ImportedPath );
            ExplorerVM.Navigate(predefinedFolderType, SelectFilesViewModel.NavigationSource.Force);
        }

        /// <summary>
        /// An empty path gives Unknown, and a path starting with two backslashes gives Network.
        /// Otherwise the first drive whose root name prefixes the path, ignoring case, supplies the
        /// type, so "c:\data" matches "C:\". No match gives Unknown.
        /// </summary>
        private DriveType GetPathDriveType(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return DriveType.Unknown;
            }
            if (path.StartsWith(@"\\"))
            {
                return DriveType.Network;
            }
            var driveInfo = DriveInfo.GetDrives().FirstOrDefault(i => path.StartsWith(i.Name, StringComparison.OrdinalIgnoreCase));
            if (driveInfo == null)
            {
                return DriveType.Unknown;
            }
            return driveInfo.DriveType;
        }

        /// <summary>
        /// Refreshes the explorer each time the screen becomes active; the first activation also
        /// creates it.
        /// </summary>
        public override void NotifyActivated()
        {
            ExplorerVM.Refresh();
            base.NotifyActivated();
        }

        #endregion

        #region Commands

        /// <summary>
        /// Clears the report's files and recreates it on the same template. Its predicate also
        /// reads Report.Sections.Count, which is not among the listened properties; it is
        /// re-evaluated when AreFilesSelected, IsProcessing or Report change.
        /// </summary>
        private ICommand clearFilesCommand;
        public ICommand ClearFilesCommand
        {
            get
            {
                return clearFilesCommand ?? (
                    clearFilesCommand = new DelegateCommand(() => ClearSections(true, true)
                , () => AreFilesSelected && !IsProcessing && Report != null && Report.Sections.Count > 0)
                .ListenOn(this, x => x.AreFilesSelected)
                .ListenOn(this, x => x.IsProcessing)
                .ListenOn(this, x => x.Report));
            }
        }

        private ICommand createFlatReportCommand;
        /// <summary>
        /// The flat and normal report commands share one predicate. Flat changes only the progress
        /// total and the flag passed to the generator.
        /// </summary>
        public ICommand CreateFlatReportCommand
        {
            get
            {
                return createFlatReportCommand ?? (
                    createFlatReportCommand = new DelegateCommand(() => CreateReport(null, true)
                , () => AreFilesSelected && IsTemplateSelected && !IsProcessing && IsLicensed)
                .ListenOn(this, x => x.IsTemplateSelected)
                .ListenOn(this, x => x.AreFilesSelected)
                .ListenOn(this, x => x.IsProcessing)
                .ListenOn(this, x => x.IsLicensed));
            }
        }

        private ICommand createReportCommand;
        public ICommand CreateReportCommand
        {
            get
            {
                return createReportCommand ?? (
                    createReportCommand = new DelegateCommand(() => CreateReport()
                , () => AreFilesSelected && IsTemplateSelected && !IsProcessing && IsLicensed)
                .ListenOn(this, x => x.IsTemplateSelected)
                .ListenOn(this, x => x.AreFilesSelected)
                .ListenOn(this, x => x.IsProcessing)
                .ListenOn(this, x => x.IsLicensed));
            }
        }

        private ICommand selectFilesCommand;
        public ICommand SelectFilesCommand
        {
            get
            {
                return selectFilesCommand ?? (
                    selectFilesCommand = new DelegateCommand(SelectFiles
                    , () => IsTemplateSelected && !IsProcessing && IsLicensed)
                    .ListenOn(this, x => x.IsTemplateSelected)
                    .ListenOn(this, x => x.IsProcessing)
                    .ListenOn(this, x => x.IsLicensed));
            }
        }

        private ICommand selectTemplateScreenCommand;
        /// <summary>
        /// Steps back to the previous screen without clearing the report.
        /// </summary>
        public ICommand SelectTemplateScreenCommand
        {
            get
            {
                return selectTemplateScreenCommand ?? (
                    selectTemplateScreenCommand = new DelegateCommand(() => Previous()
                    , () => !IsProcessing)
                    .ListenOn(this, x => x.IsProcessing));
            }
        }

        private ICommand selectTemplateCommand;
        public ICommand SelectTemplateCommand
        {
            get
            {
                return selectTemplateCommand ?? (
                    selectTemplateCommand = new DelegateCommand(SelectTemplate, () => !IsProcessing)
                    .ListenOn(this, x => x.IsProcessing));
            }
        }

        private ICommand reportPropertiesCommand;
        /// <summary>
        /// Needs an analysed template, because ReportProperties reads
        /// Report.TemplateAnalysis.UserProperties.
        /// </summary>
        public ICommand ReportPropertiesCommand
        {
            get
            {
                return reportPropertiesCommand ?? (
                    reportPropertiesCommand = new DelegateCommand(ReportProperties, () => !IsProcessing && IsTemplateSelected)
                    .ListenOn(this, x => x.IsProcessing)
                    .ListenOn(this, x => x.IsTemplateSelected));
            }
        }

        /// <summary>
        /// Replaceable load behaviour. By default it calls LoadSession with no path, which offers
        /// to save and then browses; assigning another action changes what LoadSessionCommand runs.
        /// </summary>
        private Action loadSessionImplementation;

        public Action LoadSessionImplementation
        {
            get
            {
                if (loadSessionImplementation == null)
                {
                    loadSessionImplementation = () => LoadSession();
                }
                return loadSessionImplementation;
            }
            set { loadSessionImplementation = value; }
        }

        private ICommand loadSessionCommand;
        public ICommand LoadSessionCommand
        {
            get
            {
                return loadSessionCommand ?? (
                    loadSessionCommand = new DelegateCommand(() => LoadSessionImplementation()
                    , () => !IsProcessing && IsLicensed)
                    .ListenOn(this, x => x.IsProcessing)
                    .ListenOn(this, x => x.IsLicensed));
            }
        }

        private ICommand saveSessionCommand;
        public ICommand SaveSessionCommand
        {
            get
            {
                return saveSessionCommand ?? (
                    saveSessionCommand = new DelegateCommand(() => SaveSession()
                    , () => !IsProcessing && IsTemplateSelected && IsLicensed)
                    .ListenOn(this, x => x.IsProcessing)
                    .ListenOn(this, x => x.IsTemplateSelected)
                    .ListenOn(this, x => x.IsLicensed));
            }
        }

        private ICommand moveDownCommand;
        /// <summary>
        /// The predicate reads Report.Sections.Last(), so a report must exist with at least one
        /// section whenever a section is selected. The same holds for First() in MoveUpCommand.
        /// </summary>
        public ICommand MoveDownCommand
        {
            get
            {
                return moveDownCommand ?? (
                    moveDownCommand = new DelegateCommand(() => MoveSectionDown()
                , () => SelectedReportSectionVM != null && Report.Sections.Last() != SelectedReportSectionVM.SectionState)
                .ListenOn(this, x => x.SelectedReportSectionVM));
            }
        }

        private ICommand moveUpCommand;
        public ICommand MoveUpCommand
        {
            get
            {
                return moveUpCommand ?? (
                    moveUpCommand = new DelegateCommand(() => MoveSectionUp()
                , () => SelectedReportSectionVM != null && Report.Sections.First() != SelectedReportSectionVM.SectionState)
                .ListenOn(this, x => x.SelectedReportSectionVM));
            }
        }

        /// <summary>
        /// The selection commands take the clicked item as their parameter and have no enable
        /// condition.
        /// </summary>
        private ICommand selectReportSectionCommand;
        public ICommand SelectReportSectionCommand
        {
            get { return selectReportSectionCommand ?? (selectReportSectionCommand = new DelegateCommand<object>(SelectReportSection)); }
        }

        private ICommand selectGroupCommand;
        public ICommand SelectGroupCommand
        {
            get { return selectGroupCommand ?? (selectGroupCommand = new DelegateCommand<object>(SelectReportGroupVM)); }
        }

        private ICommand selectImageCommand;
        public ICommand SelectImageCommand
        {
            get { return selectImageCommand ?? (selectImageCommand = new DelegateCommand<object>(SelectImageVM)); }
        }

        private ICommand editImageCommand;
        /// <summary>
        /// Non-image parameters become null, and EditReportPreviewImage then returns without
        /// opening anything.
        /// </summary>
        public ICommand EditImageCommand
        {
            get { return editImageCommand ?? (editImageCommand = new DelegateCommand<object>(o => EditReportPreviewImage(o as ReportImageViewModel))); }
        }

        private ICommand removeSectionCommand;
        public ICommand RemoveSectionCommand
        {
            get
            {
                return removeSectionCommand ?? (
                    removeSectionCommand = new DelegateCommand(() => RemoveSection()
                    , () => SelectedReportSectionVM != null && IsLicensed)
                    .ListenOn(this, x => x.SelectedReportSectionVM)
                    .ListenOn(this, x => x.IsLicensed));
            }
        }

        /// <summary>
        /// On OK, SettingsUpdated listeners are told first. The dialog's unit selections are then
        /// cast to the engine unit types and applied through SetTemperatureAndDistanceUnit.
        /// </summary>
        private void ShowSettings()
        {
            var wizardSettings = new WizardSettingsViewModel(this).ResolveDialog();
            if (wizardSettings.OkSelected)
            {
                if (SettingsUpdated != null)
                {
                    SettingsUpdated(this, EventArgs.Empty);
                }
                SetTemperatureAndDistanceUnit((TemperatureUnit)wizardSettings.SelectedTemperatureUnit.Unit, (DistanceUnit)wizardSettings.SelectedDistanceUnit.Unit, wizardSettings.PreferTemplateUnits);
            }
        }

        private ICommand showSettingsCommand;
        public ICommand ShowSettingsCommand
        {
            get
            {
                return showSettingsCommand ?? (
                    showSettingsCommand = new DelegateCommand(() => ShowSettings()
                    , () => !IsProcessing)
                    .ListenOn(this, x => x.IsProcessing));
            }
        }

        private ICommand loginCommand;
        public ICommand LoginCommand
        {
            get
            {
                return loginCommand ?? (
                    loginCommand = new DelegateCommand(() => Login()
                    , () => !IsProcessing)
                    .ListenOn(this, x => x.IsProcessing));
            }
        }

        /// <summary>
        /// Raised after the settings dialog closes with OK, before the new units are applied.
        /// </summary>
        public event EventHandler SettingsUpdated;

        private ICommand reportPreviewContextMenuCommand;
        /// <summary>
        /// The preview context menus are enabled only while a valid template is selected.
        /// </summary>
        public ICommand ReportPreviewContextMenuCommand
        {
            get
            {
                return reportPreviewContextMenuCommand ?? (
                    reportPreviewContextMenuCommand = new DelegateCommand<object>(ReportGroupContextMenuRequested, x => IsTemplateSelected)
                    .ListenOn(this, x => x.IsTemplateSelected));
            }
        }

        private ICommand reportPreviewImageContextMenuCommand;
        public ICommand ReportPreviewImageContextMenuCommand
        {
            get
            {
                return reportPreviewImageContextMenuCommand ?? (
                    reportPreviewImageContextMenuCommand = new DelegateCommand<object>(ReportPreviewImageContextMenuRequested, x => IsTemplateSelected)
                    .ListenOn(this, x => x.IsTemplateSelected));
            }
        }

        private ICommand contextMenuCommand;
        /// <summary>
        /// Given to the explorer as its context command; the parameter may be null, a tree item, a
        /// list item or a list of items.
        /// </summary>
        public ICommand ContextMenuCommand
        {
            get { return contextMenuCommand ?? (contextMenuCommand = new DelegateCommand<object>(FileContextMenuRequested)); }
        }

        private ICommand importCommand;
        /// <summary>
        /// Import is available whenever no operation is running.
        /// </summary>
        public ICommand ImportCommand
        {
            get { return importCommand ?? (importCommand = new DelegateCommand(Import, () => !IsProcessing).ListenOn(this, x => x.IsProcessing)); }
        }

        #endregion
    }
}
