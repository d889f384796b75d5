using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using Valvobex.Atlas.Image.Import;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Common.Extensions;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using Valvobex.Atlas.Wpf.Common.Threading;
using Valvobex.Atlas.Wpf.UI.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Valvobex.Reporting.Common.Fxplr.Io;
using Valvobex.Reporting.Common.Fxplr.LocalFiles;
using Valvobex.Reporting.Common.Fxplr.Structures.Implementations;
using Valvobex.Reporting.Common.Fxplr.Structures.Interfaces;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.Models;

namespace Valvobex.Reporting.Common.ViewModels
{
    public class ImportViewModel : BaseDialogViewModel
    {
        private readonly StateWizardViewModel wizardViewModel;
        private readonly CameraImport ci = new CameraImport();

        static Thread mainUiThread = null;

        private bool isProcessing;
        private string processingMessage;
        private bool isProgressBeingUpdated;
        private double progress;
        private readonly System.Timers.Timer cameraFolderTimer = new System.Timers.Timer(800);
        private int cameraCheckRunning;

        public ImportViewModel(StateWizardViewModel wizardViewModel)
        {
            this.wizardViewModel = wizardViewModel;
            WorkFolders = new ObservableCollection<WorkFolderViewModel>();

            UpdateCameraState();

            cameraFolderTimer.Elapsed += OnCameraFolderTimerEvent;
            cameraFolderTimer.Start();

            // This is set after UpdateCameraState has already run in the constructor. During that
            // first call mainUiThread is still null, or belongs to an earlier instance because the
            // field is static, so ClearWorkFolders goes through the dispatcher even when already
            // on the UI thread.
            mainUiThread = Thread.CurrentThread;
        }

        /// <summary>
        /// The viewmodel of the report wizard
        /// </summary>
        public StateWizardViewModel WizardViewModel
        {
            get { return wizardViewModel; }
        }

        /// <summary>
        /// Updates the state on the basis of changes in the connected cameras - drives refreshes etc.,
        /// </summary>
        private void UpdateCameraState()
        {
            UpdateStatus(LocText.GetString("Import_LookingForFilesToImport"));
            IsProcessing = true;
            if (IsRunningOnMainUiThread())
            {
                ClearWorkFolders();
            }
            else
            {
                // WorkFolders is bound to the UI and must be changed on the dispatcher thread.
                // Timer ticks arrive off that thread, so the clear is marshalled with a blocking
                // Invoke and finishes before repopulating starts.
                Application.Current.Dispatcher.Invoke(new Action(ClearWorkFolders));
            }

            // Building the folder scans for camera libraries at once. CameraLibs is replaced
            // before population starts, so the timer checks the new set of libraries.
            ImportFolder importRootFolder = new ImportFolder(ci, true);
            CameraLibs = importRootFolder.CameraLibs;

            Run.Background(() =>
                {
                    importRootFolder.PopulateChildren(child =>
                        {
                            IOListItemViewModel<IIOObject> vm = IOViewModel.ForList((IIOObject)child);

                            if (vm == null)
                            {
                                return;
                            }

                            Action addVM = () =>
                                {
                                    string parentDirPath = Path.GetDirectoryName(vm.IOObject.FullPath);
                                    string folderName = string.IsNullOrEmpty(parentDirPath) ? "" : Path.GetFileName(parentDirPath);

                                    // Items are grouped by the full path of their parent
                                    // directory, so two cameras with a folder of the same name
                                    // get separate WorkFolderViewModels. SingleOrDefault relies
                                    // on there never being two folders with the same FullPath.
                                    // Because this runs on the dispatcher, the lookup and the Add
                                    // never interleave.
                                    WorkFolderViewModel folder = WorkFolders.SingleOrDefault(d => d.FullPath == parentDirPath);
                                    if (folder != null)
                                    {
                                        folder.AddItem(vm);
                                        return;
                                    }

                                    WorkFolderViewModel workFolder = new WorkFolderViewModel(folderName, parentDirPath, null);
                                    workFolder.IsSelectedChanged += WorkFolder_IsSelectedChanged;
                                    workFolder.AddItem(vm);
                                    WorkFolders.Add(workFolder);
                                };
                            // PopulateChildren calls back from the background thread for each file
                            // found. Each view model is added on the dispatcher so the collection
                            // is only ever changed on the UI thread.
                            Run.Dispatched(addVM);
                        },
                        () =>
                            {
                                // This is queued through the same dispatcher after the per-file
                                // additions, so busy is cleared only once all of them have been
                                // queued.
                                Run.Dispatched(() => IsProcessing = false);
                            });
                });
        }

        private void ClearWorkFolders()
        {
            foreach (WorkFolderViewModel wf in WorkFolders)
            {
                wf.Items.Clear();
            }
            WorkFolders.Clear();
            // This is raised by hand with a null sender so the selection counts and
            // SelectedWorkFolder refresh after the list empties.
            WorkFolder_IsSelectedChanged(this, null);
        }

        /// <summary>
        /// Updates the processing message
        /// </summary>
        /// <param name="message">Message to show</param>
        private void UpdateStatus(string message)
        {
            Run.Dispatched(() =>
                {
                    ProcessingMessage = message;
                });
        }
        /// <summary>
        /// Gets or sets whether the viewmodel is processing information or not.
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
                OnPropertyChanged(() => IsProcessing);
            }
        }

        /// <summary>
        /// Gets or sets the message to show if busy.
        /// </summary>
        public string ProcessingMessage
        {
            get { return processingMessage; }
            set
            {
                if (string.Equals(processingMessage, value))
                {
                    return;
                }
                processingMessage = value;
                OnPropertyChanged(() => ProcessingMessage);
            }
        }

        /// <summary>
        /// Gets or sets whether the progress bar is busy updating itself.
        /// </summary>
        public bool IsProgressBeingUpdated
        {
            get { return isProgressBeingUpdated; }
            set
            {
                if (isProgressBeingUpdated == value)
                {
                    return;
                }
                isProgressBeingUpdated = value;
                OnPropertyChanged(() => IsProgressBeingUpdated);
            }
        }

        /// <summary>
        /// Gets or sets the progress of the updater.
        /// </summary>
        public double Progress
        {
            get { return progress; }
            set
            {
                // float.Epsilon as a double is the smallest positive float, so in practice only
                // values that are equal or nearly equal are skipped.
                const double epsilon = float.Epsilon;
                if (Math.Abs(progress - value) < epsilon)
                {
                    return;
                }
                progress = value;
                OnPropertyChanged(() => Progress);
            }
        }

        /// <summary>
        /// Gets or sets the work folders that could be imported, each containing
        /// IOObjects that are candidates for being images on the camera
        /// </summary>
        public ObservableCollection<WorkFolderViewModel> WorkFolders { get; private set; }

        public int SelectedWorkFoldersCount
        {
            get { return WorkFolders.Count(f => f.IsSelected); }
        }

        public WorkFolderViewModel SelectedWorkFolder
        {
            get
            {
                // This returns a folder only when exactly one is selected. With none or several it
                // returns null, which Import treats as "no single-item choice".
                if (SelectedWorkFoldersCount == 1)
                {
                    return WorkFolders.Where(f => f.IsSelected).FirstOrDefault();
                }

                return null;
            }
        }

        public int SelectedItemsCount
        {
            get
            {
                // If any single item is selected, only those items count. Otherwise every item in
                // the selected folders counts.
                if (AllWorkFolderItems.Any(i => i.IsSelected))
                {
                    return AllWorkFolderItems.Count(i => i.IsSelected);
                }

                return WorkFolders.Where(f => f.IsSelected).Sum(f => f.Items.Count);
            }
        }

        public IEnumerable<IListItemViewModel> AllWorkFolderItems
        {
            get
            {
                return WorkFolders.SelectMany(wf => wf.Items);
            }
        }

        /// <summary>
        /// The number of true selected items. This differs from SelectedItemsCount in that if no item was selected the folder is 
        /// selected and returns the number of items in the folder(s). SelectedItemsCount is used to get the number of items from 
        /// the current viewmodel or the folderviewmodel. TrueSelectedItemsCount is used to calculate the percentage.
        /// </summary>
        public int TrueSelectedItemsCount
        {
            get
            {
                return AllWorkFolderItems.Count(i => i.IsSelected);
            }
        }

        /// <summary>
        /// Notifies that the selection dependent counts have changed
        /// </summary>
        public void UpdateSelectionCount()
        {
            UpdateItemSelectionDependentProperties();
        }

        /// <summary>
        /// The output folder where images are stored
        /// </summary>
        public string ImportedPath
        {
            get;
            private set;
        }

        /// <summary>
        /// The full paths of all camera libs found.
        /// </summary>
        public List<string> CameraLibs { get; private set; }

        public static bool IsRunningOnMainUiThread()
        {
            if (Thread.CurrentThread == mainUiThread)
            {
                return true;
            }
            return false;
        }

        protected override void Cancel()
        {
            // The timer is stopped before closing so no tick starts a rescan after the dialog is
            // gone.
            cameraFolderTimer.Stop();
            base.Cancel();
        }

        private ICommand refreshCommand;
        /// <summary>
        /// The command for refreshing the import camera folder
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                return refreshCommand ?? (refreshCommand = new DelegateCommand(() => Refresh(),
                                                                               () => !IsProcessing)
                                                               .ListenOn(this, x => x.IsProcessing));
            }
        }

        private void Refresh()
        {
            UpdateCameraState();
        }

        private ICommand importAllCommand;
        /// <summary>
        /// Gets the command for when the import button is clicked
        /// </summary>
        public ICommand ImportAllCommand
        {
            get
            {
                return importAllCommand ?? (importAllCommand = new DelegateCommand(() => Import(),
                                                                                () => !IsProcessing)
                                                               .ListenOn(this, x => x.IsProcessing));
            }
        }

        private ICommand importSelectedCommand;
        /// <summary>
        /// Gets the command for when the import button is clicked
        /// </summary>
        public ICommand ImportSelectedCommand
        {
            get
            {
                return importSelectedCommand ?? (importSelectedCommand = new DelegateCommand(() => Import(false),
                                                                                () => !IsProcessing)
                                                               .ListenOn(this, x => x.IsProcessing));
            }
        }

        private void Import(bool importAllFolders = true)
        {
            List<WorkFolderViewModel> workFoldersToImport = new List<WorkFolderViewModel>();
            bool singleItemsChoosen = false;
            if (importAllFolders)
            {
                workFoldersToImport = WorkFolders.ToList();
                SelectAllItemsInWorkFolders(workFoldersToImport);
            }
            else
            {
                // check for single item selection
                if (SelectedWorkFolder != null && SelectedWorkFolder.Items.Any(i => i.IsSelected))
                {
                    workFoldersToImport.Add(SelectedWorkFolder);
                    singleItemsChoosen = true;
                }
                else
                {
                    workFoldersToImport.AddRange(WorkFolders.Where(f => f.IsSelected));
                    SelectAllItemsInWorkFolders(workFoldersToImport);
                }
            }

            if (workFoldersToImport.Count == 0)
            {
                return;
            }

            UpdateStatus(LocText.GetString("Import_CreatingOutputDirectory"));

            // select the import folder, inititialize dialog with currently selected folder
            string currentFolder = string.Empty;
            IIOObject ioDirectory = wizardViewModel.ExplorerVM.TreeSelected.Wrapped as IIOObject;
            if (ioDirectory != null)
            {
                currentFolder = ioDirectory.FullPath;
            }
            string targetFolder = BrowseHelpers.BrowseForFolder(LocText.GetString("Import_SelectImportFolder"), currentFolder);
            // BrowseForFolder returns null when the dialog is dismissed.
            if (targetFolder == null) // user cancelled
            {
                return;
            }

            try
            {
                if (!Directory.Exists(targetFolder))
                {
                    Directory.CreateDirectory(targetFolder);
                }
            }
            catch (Exception exception)
            {
                Valvobex.Atlas.DocXEngine.Maintenance.Log.Exception(exception);
                NotificationsViewModel.Add(LocText.GetString("Import_FailedToCreateOutputDirectory"), NotificationType.Warning);
                return;
            }
            ImportedPath = targetFolder;

            Progress = 0;
            IsProgressBeingUpdated = true;

            IsProcessing = true;
            Run.Background(() =>
            {
                UpdateStatus(LocText.GetString("Import_ImportingFiles"));

                int progressItem = 0;
                // The settings are read once per run, so changes made during an import take effect
                // only on the next one.
                bool deleteOriginFiles = WizardViewModel.Settings.DeleteImagesAfterImport;
                bool overwriteExistingImages = WizardViewModel.Settings.OverwriteExistingImages;

                // go through all workfolders
                int totalItems = workFoldersToImport.Sum(wf => wf.Items.Count);
                foreach (WorkFolderViewModel wf in workFoldersToImport)
                {
                    // When single items were chosen from one folder they go straight into the
                    // target folder. Otherwise each work folder gets a subfolder named after it,
                    // and an empty Name resolves to the target folder itself.
                    string pointBasedFolder = singleItemsChoosen ? "" : wf.Name;
                    string outFolder = Path.Combine(targetFolder, pointBasedFolder);
                    List<FileInfo> fileInfos = new List<FileInfo>();
                    List<IListItemViewModel> listOfItemsToRemove = new List<IListItemViewModel>();
                    try
                    {
                        if (!Directory.Exists(outFolder))
                        {
                            Directory.CreateDirectory(outFolder);
                        }
                    }
                    catch (Exception exception)
                    {
                        Valvobex.Atlas.DocXEngine.Maintenance.Log.Exception(exception);
                        NotificationsViewModel.Add(LocText.GetString("Import_FailedToCreateOutputDirectory"), NotificationType.Warning);
                        // The busy state is reset before leaving the background work so the
                        // commands are enabled again.
                        Run.Dispatched(() =>
                        {
                            IsProgressBeingUpdated = false;
                            IsProcessing = false;
                        });
                        return;
                    }
                    // build fileinfos object for import
                    foreach (IListItemViewModel item in wf.Items.Where(item => item.IsSelected))
                    {
                        string path = Path.Combine(wf.FullPath, item.Name);
                        fileInfos.Add(new FileInfo(path));
                        if (deleteOriginFiles)
                        {
                            listOfItemsToRemove.Add(item);
                        }
                    }
                    if (ci != null)
                    {
                        // Import cannot be cancelled from this dialog, so the predicate always
                        // returns false.
                        Func<bool> cancel = () => false; // No cancel functionality in the Import Dialog.

                        try
                        {
                            ci.StartImport(fileInfos, outFolder, deleteOriginFiles, cancel, overwriteExistingImages);
                            // The counter advances only when StartImport returns. A folder that
                            // throws adds nothing, so progress stays behind for the rest of the
                            // run.
                            progressItem += fileInfos.Count;
                        }
                        catch (FileAlreadyImportedException exception)
                        {
                            Valvobex.Atlas.DocXEngine.Maintenance.Log.Exception(exception);
                            NotificationsViewModel.Add(LocText.GetString("Import_FilesAlreadyImported"), NotificationType.Warning);
                            Valvobex.Atlas.DocXEngine.Maintenance.Log.Message(LocText.GetString("Import_FilesAlreadyImported"));
                            Valvobex.Atlas.DocXEngine.Maintenance.Log.Message(string.Format(LocText.GetString("Import_FailedToImportFileX"), exception.FileName));
                            // After a failed import no items are taken out of the list, even when
                            // deletion was requested. The originals may still be on the camera.
                            listOfItemsToRemove.Clear();
                        }
                        catch (Exception exception)
                        {
                            Valvobex.Atlas.DocXEngine.Maintenance.Log.Exception(exception);
                            NotificationsViewModel.Add(LocText.GetString("Import_FailedToImportFile"), NotificationType.Warning);
                            Valvobex.Atlas.DocXEngine.Maintenance.Log.Message(LocText.GetString("Import_FailedToImportFile"));
                            listOfItemsToRemove.Clear();
                        }
                    }

                    if (listOfItemsToRemove.Count > 0)
                    {
                        // we have to remove the items from the listview
                        Action removeItems = () =>
                        {
                            foreach (IListItemViewModel item in listOfItemsToRemove)
                            {
                                if (wf == null)
                                {
                                    continue;
                                }
                                wf.RemoveItem(item);
                            }
                            UpdateSelectionCount();
                        };
                        // The wait is blocking, so each folder's items are gone from the list
                        // before the next folder is handled and before the final state reset is
                        // queued.
                        Run.BlockingDispatched(removeItems);
                    }

                    // Progress is the fraction of items from finished folders against all items in
                    // the folders being imported, for example 30 of 120 gives 0.25. It counts
                    // every item in a folder, not only the selected ones, so with single items it
                    // may never reach 1. If every folder being imported is empty, totalItems is 0
                    // and the result is NaN.
                    double newProgress = (double)progressItem / totalItems;
                    Run.Dispatched(() =>
                    {
                        Progress = newProgress;
                    });
                }

                Run.Dispatched(() =>
                {
                    IsProgressBeingUpdated = false;
                    IsProcessing = false;

                    // Only "import all" closes the dialog. A selective import keeps it open so
                    // more can be picked.
                    if (importAllFolders)
                    {
                        Cancel();
                    }
                });
            });
        }

        private void SelectAllItemsInWorkFolders(IEnumerable<WorkFolderViewModel> workFolders)
        {
            var items = workFolders.SelectMany(wf => wf.Items);
            foreach (IListItemViewModel item in items)
            {
                item.IsSelected = true;
            }
        }

        private void WorkFolder_IsSelectedChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("SelectedWorkFoldersCount");
            // when selectionchanged in one folder it resets others
            foreach (WorkFolderViewModel wfvm in WorkFolders)
            {
                wfvm.ResetSelection();
            }
            OnPropertyChanged("SelectedWorkFolder");
            UpdateItemSelectionDependentProperties();
        }

        public void UpdateItemSelectionDependentProperties()
        {
            OnPropertyChanged("SelectedItemsCount");
            OnPropertyChanged("TrueSelectedItemsCount");
        }

        private void OnCameraFolderTimerEvent(object sender, ElapsedEventArgs e)
        {
            // A missing camera lib triggers one full rescan, and no rescan starts while another
            // check or scan is still running. This handler runs on a timer thread, not the UI thread.
            if (Interlocked.CompareExchange(ref cameraCheckRunning, 1, 0) != 0)
            {
                return;
            }
            try
            {
                List<string> cameraLibs = CameraLibs;
                if (!IsProcessing && cameraLibs != null && cameraLibs.Any(cameraLibFolder => !Directory.Exists(cameraLibFolder)))
                {
                    UpdateCameraState();
                }
            }
            finally
            {
                Interlocked.Exchange(ref cameraCheckRunning, 0);
            }
        }
    }


    /// <summary>
    /// ImportFolder specializes LocalFolder in a way where the images found on cameras are children.
    /// </summary>
    public class ImportFolder : LocalFolder
    {
        //
        // Caches the files that this import folder holds.
        // The cache is refilled when PopulateChildren() is called.
        //
        private readonly List<IIOObject> children = new List<IIOObject>();
        /// <summary>
        /// This is kept only so Clone can rebuild an equivalent folder.
        /// </summary>
        private readonly bool isRoot;
        private readonly CameraImport cameraImport;

        /// <summary>
        /// Construct an ImportFolder that handles import stuff.
        /// </summary>
        /// <param name="cameraImport">
        /// The camera import used to find camera libraries and images.
        /// </param>
        /// <param name="isRoot">
        /// True if this is the root folder.
        /// </param>
        public ImportFolder(CameraImport cameraImport, bool isRoot = false)
            : base(null, null, isRoot)
        {
            this.cameraImport = cameraImport;

            Name = LocText.GetString("Import_ImportFolderTitle");
            Id = "CameraImport";
            this.isRoot = isRoot;

            CameraLibs = this.cameraImport.FindCameraLibraries();
        }

        /// <summary>
        /// Gets the full paths of all camera libs found.
        /// </summary>
        public List<string> CameraLibs { get; private set; }

        /// <summary>
        /// Force population of items of this IOObject. This will send a notification when child population is complete.
        /// </summary>
        public override void PopulateChildren(Action<IHierarchical> childCreated, Action continueWith)
        {
            // Flags and the cache are reset first so readers see an empty, populating folder while
            // the scan runs. This method blocks until every camera lib has been scanned, so
            // callers run it in the background.
            IsPopulating = true;
            IsPopulated = false;
            children.Clear();

            bool shouldCancel = false;
            Func<bool> cancel = () => shouldCancel;

            // Get files from all the import libs.
            Action<FileInfo[]> addFiles = delegate(FileInfo[] files)
                {
                    foreach (FileInfo file in files)
                    {
                        LocalFile lf = new LocalFile(file, this);
                        children.Add(lf);

                        // Send notification that a child has been created.
                        if (childCreated != null)
                        {
                            childCreated(lf);
                        }
                    }
                };

            // Camera libs are scanned in order and files are reported as each batch arrives. The
            // cancel predicate is never set, so scans always run to the end.
            foreach (string camera in CameraLibs)
            {
                cameraImport.GetImages(camera, addFiles, cancel);
            }

            IsPopulating = false;
            IsPopulated = true;

            // Notify that all children has been populated.
            RaiseChanged();

            if (continueWith != null)
            {
                continueWith();
            }
        }

        /// <summary>
        /// Gets the direct child items of this import folder.
        /// </summary>
        public override IEnumerable<IIOObject> Children
        {
            get
            {
                return children;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Work Folder exists (will always exist).
        /// </summary>
        public override bool Exists
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the IOObject that is the parent of this Work Folder object (will always be null).
        /// </summary>
        public override IIOObject Parent
        {
            get { return null; }
        }

        /// <summary>
        /// Gets a value indicating whether this Work Folder object may have children (can always have children).
        /// </summary>
        public override bool MayHaveChildren
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether this Work Folder object is populated automatically (always).
        /// </summary>
        public override bool PopulateAutomatically
        {
            get { return true; }
        }

        /// <summary>
        /// Clones the ImportFolder node.
        /// </summary>
        /// <returns>ImportFolder clone of this ImportFolder</returns>
        public override object Clone()
        {
            // The clone scans again for camera libraries in its constructor and starts with an
            // empty children cache.
            return new ImportFolder(cameraImport, isRoot);
        }
    }
}
