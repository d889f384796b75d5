/*
 * Backs the context menu and the favorites menu for a set of file-system paths given at
 * construction, with each action exposed as an ICommand that pairs an execute method with a
 * can-execute check. Most checks look only at the first path, using File and Directory existence
 * plus LocalFolder.IsUnauthorized. The shared StateWizardViewModel supplies template state, the
 * explorer listing and tree, the favorites settings and CutPaths. Cut sets CutPaths and Copy
 * clears it, and Paste reads it to decide which clipboard sources to delete after copying them.
 * The clipboard file drop list carries paths from Copy or Cut to Paste, and most changing actions
 * end by refreshing the explorer.
 */
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.UI.Helpers;
using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Reporting.Common.Fxplr.Io;
using Valvobex.Reporting.Common.Fxplr.LocalFiles;
using Valvobex.Reporting.Common.Fxplr.Structures.Interfaces;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Valvobex.Reporting.Common.ViewModels {
    /// <summary>
    /// This class is part of explorer listing items f.ex. files. It also serves vm for both context and favs menu.
    /// </summary>
    public class FilesContextMenuViewModel : Valvobex.Atlas.Wpf.Common.Mvvm.Observable {

        /// <summary>
        /// Shared wizard state: template selection, explorer list and tree, settings holding
        /// favorites, and the CutPaths list that links Cut to Paste.
        /// </summary>
        private StateWizardViewModel vm;

        /// <summary>
        /// Selected paths. Most members call First() on this list, so they expect at least one
        /// entry.
        /// </summary>
        private List<string> paths;

        /// <summary>
        /// Cache for OpenWithEntries, filled on its first read.
        /// </summary>
        private ObservableCollection<OpenWithEntry> openWithEntries;

        public FilesContextMenuViewModel(StateWizardViewModel vm, string filePath)
            : this(vm, new string[] { filePath }) {
        }

        /// <summary>
        /// ToList takes a snapshot, so later changes to the caller's sequence do not reach this
        /// menu.
        /// </summary>
        public FilesContextMenuViewModel(StateWizardViewModel vm, IEnumerable<string> filePaths) {
            paths = filePaths.ToList();
            this.vm = vm;
        }

        #region Open With

        /// <summary>
        /// Built once from the first path. When that path is blank, missing or a folder, an empty
        /// collection is cached instead. The cache is never rebuilt, even if the file appears
        /// later.
        /// </summary>
        public ObservableCollection<OpenWithEntry> OpenWithEntries {
            get {
                if(openWithEntries==null) {
                    var path = paths.FirstOrDefault();
                    if(!string.IsNullOrWhiteSpace(path) && File.Exists(path)) {
                        openWithEntries = OpenWithEntry.For(path);
                    } else {
                        openWithEntries = new ObservableCollection<OpenWithEntry>();
                    }
                }
                return openWithEntries;
            }
        }

        #endregion Open With

        #region Control Checks

        /// <summary>
        /// True only for exactly one path that is an existing file. A folder path fails.
        /// </summary>
        protected bool IsSingleFileExisting() {
            if (paths.Count > 1) {
                return false;
            }

            var path = paths.First();
            if (!File.Exists(path) || Directory.Exists(path)) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// File or folder can exist.
        /// </summary>
        /// <returns></returns>
        protected bool IsSingleExisting() {
            // Like IsSingleFileExisting, but a folder also counts.
            if (paths.Count > 1) {
                return false;
            }
            var path = paths.First();
            if (!File.Exists(path) && !Directory.Exists(path)) {
                return false;
            }

            return true;
        }

        protected bool IsSingleNonLocked() {
            // Adds an IOHelpers.IsFileLocked check on the single path, passing false, after the
            // existence check.
            return IsSingleExisting() && !IOHelpers.IsFileLocked(paths.First(), false);
        }

        protected virtual bool CanWrite() {
            // Authorization of the first path is tested before the existence and lock checks.
            if (LocalFolder.IsUnauthorized(paths.First())) {
                return false;
            }

            return IsSingleNonLocked();
        }
        #endregion Control Checks

        #region Add

        /// <summary>
        /// Returns true on the first path that is an existing file with an extension listed in
        /// ExtensionHelpers.ImageExtensions, or an accessible folder with such a file directly
        /// inside it. The recursion passes only Directory.GetFiles results, so subfolders of a
        /// folder are never searched. Example: "C:\in" holding "a.PNG" gives ".png" after
        /// lowercasing, and adds only if ".png" is listed.
        /// </summary>
        private static bool CanAddPriv(IEnumerable<string> paths) {
            var add = false;
            foreach (var path in paths) {
                // Unauthorized folders fall into the file branch, where File.Exists is false, so
                // they never count.
                if (!LocalFolder.IsUnauthorized(path) && Directory.Exists(path)) {
                    try {
                        // IO and access errors while listing the folder are swallowed, and that
                        // folder then counts as having no images.
                        var check = CanAddPriv(Directory.GetFiles(path));
                        if (check) {
                            add = true;
                        }
                    } catch (IOException) {
                    } catch (UnauthorizedAccessException) {
                    }
                } else {
                    var extension = Path.GetExtension(path).ToLowerInvariant();
                    if (ExtensionHelpers.ImageExtensions.Contains(extension) && File.Exists(path)) {
                        add = true;
                    }
                }
                // Stops scanning at the first match, since one addable item is enough.
                if (add) {
                    break;
                }
            }
            return add;
        }

        protected virtual bool CanAdd() {
            // Also requires a template to be selected in the wizard.
            return vm.IsTemplateSelected && CanAddPriv(paths);
        }

        protected virtual void Add() {
            // Re-evaluates CanAdd, so a direct call does nothing when the command would be
            // disabled. All paths, folders included, then go to vm.AddFiles.
            if (!CanAdd()) {
                return;
            }
            vm.AddFiles(paths);
        }

        private ICommand addCommand;

        /// <summary>
        /// Each command is created on first read and kept in its field, so bindings always get the
        /// same instance.
        /// </summary>
        public ICommand AddCommand => addCommand ?? (addCommand = new DelegateCommand(Add, CanAdd));
        #endregion Add

        #region Edit

        /// <summary>
        /// Picks an action by the lowercased extension of the first existing path. Sequences are
        /// skipped, ".dotx" goes to the template editor, and other image extensions go to the
        /// explorer image editor.
        /// </summary>
        protected virtual void Edit() {
            var filePath = paths.FirstOrDefault();
            if (File.Exists(filePath)) {
                var extension = Path.GetExtension(filePath).ToLowerInvariant();

                // Runs before the combined images-and-sequences check, so a sequence extension
                // returns here even if that list also contains it.
                if (ExtensionHelpers.SequenceExtensions.Contains(extension)) {
                    return;
                }

                // The extension is already lowercased, so "A.DOTX" matches this ordinal comparison
                // too.
                if (string.Equals(extension, ".dotx")) {
                    TemplatesContextMenuViewModel.EditTemplate(filePath);
                    return;
                }

                if (BrowseHelpers.GetImagesAndSequencesExtensions().Contains(extension)) {
                    // The image editor takes the explorer's wrapped IIOObject, not a path. Entries
                    // are matched by full path ignoring case, and a file missing from the current
                    // listing is left unedited.
                    var selected = vm.ExplorerVM.ListEntries.Select(x => x.Wrapped as IIOObject).Where(x => x != null).Where(x => string.Equals(x.FullPath, filePath, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                    if (selected != null) {
                        vm.EditExplorerImage(selected);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors Edit's dispatch, so the command is enabled only for a single ".dotx" file or an
        /// image extension that is not a sequence.
        /// </summary>
        private bool IsSingleEditableFile() {
            if (IsSingleFileExisting()) {
                var extension = Path.GetExtension(paths.First()).ToLowerInvariant();
                return string.Equals(extension, ".dotx") ||
                    (BrowseHelpers.GetImagesAndSequencesExtensions().Contains(extension) && !ExtensionHelpers.SequenceExtensions.Contains(extension));
            }
            return false;
        }

        protected virtual bool CanEdit() {
            return IsSingleEditableFile();
        }

        private ICommand editCommand;

        public ICommand EditCommand => editCommand ?? (editCommand = new DelegateCommand(Edit, CanEdit));

        #endregion Edit

        /// <summary>
        /// Checks only the first path: it must be an existing folder that
        /// LocalFolder.IsUnauthorized does not flag.
        /// </summary>
        private bool IsAccessibleFolder() {
            return Directory.Exists(paths.First()) && !LocalFolder.IsUnauthorized(paths.First());
        }

        #region Preview

        protected virtual bool CanPreview() {
            return IsSingleFileExisting();
        }

        /// <summary>
        /// Does nothing here. Derived menus can override it, and CanPreview enables it for a single
        /// existing file.
        /// </summary>
        protected virtual void Preview() {
        }

        private ICommand previewCommand;

        public ICommand PreviewCommand => previewCommand ?? (previewCommand = new DelegateCommand(Preview, CanPreview));

        #endregion Preview
        #region Open

        protected virtual bool CanOpen() {
            return IsSingleFileExisting();
        }

        protected virtual void Open() {
            // Starts the first path through Process.Start. CanOpen limits this to a single
            // existing file.
            Process.Start(paths.First());
        }

        private ICommand openCommand;

        public ICommand OpenCommand => openCommand ?? (openCommand = new DelegateCommand(Open, CanOpen));

        /// <summary>
        /// The command parameter does not affect the check; only the single-file test decides.
        /// </summary>
        protected virtual bool CanOpenWith(object o) {
            return IsSingleFileExisting();
        }

        protected virtual void OpenWith(object o) {
            var filePath = paths.First();
            // Existence is checked again because the file may be gone between the check and the
            // call. The path is then passed to Win32Helpers.OpenAs2.
            if (File.Exists(filePath)) {
                Win32Helpers.OpenAs2(filePath);
            }
        }

        private ICommand openWithCommand;

        public ICommand OpenWithCommand => openWithCommand ?? (openWithCommand = new DelegateCommand<object>(OpenWith, CanOpenWith));

        /// <summary>
        /// A single existing file is always allowed. A single folder must be accessible and have a
        /// parent, so a drive root such as "C:\" has a null Parent and is refused.
        /// </summary>
        protected virtual bool CanOpenContainingFolder() {
            //only single item
            if (paths.Count > 1) {
                return false;
            }

            var path = paths.First();
            if (File.Exists(path)) {
                return true;
            }

            if (LocalFolder.IsUnauthorized(path) || !Directory.Exists(path)) {
                return false;
            }
            return !(new DirectoryInfo(path).Parent == null);
        }

        protected virtual void OpenContainingFolder() {
            var path = paths.First();
            if (File.Exists(path)) {
                // For a file, opens the folder that contains it.
                Process.Start((new FileInfo(path)).Directory.FullName);
                return;
            }
            if (!LocalFolder.IsUnauthorized(path) && Directory.Exists(path)) {
                // For a folder, opens its parent folder, e.g. "C:\Reports\Q" opens "C:\Reports".
                var parent = (new DirectoryInfo(path)).Parent;
                if (parent != null && !LocalFolder.IsUnauthorized(path)) {
                    Process.Start(parent.FullName);
                }
            }
        }

        private ICommand openContainingFolderCommand;

        public ICommand OpenContainingFolderCommand => openContainingFolderCommand ?? (openContainingFolderCommand = new DelegateCommand(OpenContainingFolder, CanOpenContainingFolder));

        #endregion Open

        #region Clipboard

        #region Paste

        /// <summary>
        /// The first path is the paste target and must be an accessible existing folder. The
        /// clipboard must also hold a file drop list.
        /// </summary>
        protected virtual bool CanPaste() {
            var folder = paths.FirstOrDefault();

            if (string.IsNullOrWhiteSpace(folder) || LocalFolder.IsUnauthorized(folder) || !Directory.Exists(folder)) {
                return false;
            }

            var has = Clipboard.ContainsFileDropList();
            if (!has) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies a file or a whole folder into targetFolder and returns true only if everything
        /// copied. A folder is recreated as targetFolder\name, and each child is copied into it
        /// recursively. Any exception is logged and makes the result false.
        /// </summary>
        private bool CopyPath(string sourcePath, string targetFolder) {
            if (LocalFolder.IsUnauthorized(targetFolder)) {
                return false;
            }
            if (Directory.Exists(sourcePath)) {
                var success = false;
                try {
                    Directory.CreateDirectory(targetFolder);

                    var sourceInfo = new DirectoryInfo(sourcePath);
                    var name = sourceInfo.Name;

                    var targetPath = Path.Combine(targetFolder, name);

                    Directory.CreateDirectory(targetPath);

                    var subStatus = true;

                    foreach (var dir in sourceInfo.GetDirectories()) {
                        // &= always evaluates the right side, so the remaining children are still
                        // copied after one fails.
                        subStatus &= CopyPath(dir.FullName, targetPath);
                    }
                    foreach (var file in sourceInfo.GetFiles()) {
                        subStatus &= CopyPath(file.FullName, targetPath);
                    }
                    success = subStatus;
                } catch (Exception exception) {
                    Log.Exception(exception);
                }
                return success;
            } else if (File.Exists(sourcePath)) {
                var name = Path.GetFileName(sourcePath);
                var targetPath = Path.Combine(targetFolder, name);
                var copyIndex = 1;
                // Avoids overwriting on a name clash. With "a.txt" taken, the first try is "a -
                // <localized copied text>.txt", because copyIndex 1 adds no number. The next try
                // is "a - <text> (2).txt", then (3), and so on.
                while (File.Exists(targetPath)) {
                    targetPath = Path.Combine(targetFolder, Path.GetFileNameWithoutExtension(sourcePath) + " - " + Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Explorer_File_Copied") + (copyIndex > 1 ? " (" + copyIndex + ")" : "") + Path.GetExtension(sourcePath));
                    copyIndex++;
                }
                var success = false;
                try {
                    Directory.CreateDirectory(targetFolder);
                    File.Copy(sourcePath, targetPath);
                    success = true;
                } catch (Exception exception) {
                    Log.Exception(exception);
                }
                return success;
            }

            // A source that is neither a file nor a folder counts as a failure.
            return false;
        }

        /// <summary>
        /// Use clipboard as basis, because multiple objects can be on it.
        /// </summary>
        protected virtual void Paste() {
            // Copies every clipboard source into the first path. Sources listed in vm.CutPaths are
            // deleted only after their copy succeeds, so a failed copy never loses the original.
            // The deletion goes through Delete, so the Shift state at paste time decides how each
            // source is removed.
            if (!CanPaste()) {
                return;
            }

            //Cut - Later Delete, Copy - Keep

            var path = paths.First();
            var failed = new StringCollection();

            // The sources are read once up front, because the clipboard is rewritten after the
            // loop.
            var sources = Clipboard.GetFileDropList().Cast<string>().ToList();

            foreach (var sourcePath in sources) {
                // we are cutting
                var cut = vm.CutPaths != null && vm.CutPaths.Contains(sourcePath);

                var success = CopyPath(sourcePath, path);
                if (!success) {
                    failed.Add(sourcePath);
                }
                if (success) {
                    if (cut) {
                        // Deletes only this one source. Deleting nothing would make Delete fall
                        // back to all menu paths.
                        var deleteSuccess = Delete(new[] { sourcePath }, false);
                        if (deleteSuccess) {
                            vm.CutPaths.Remove(sourcePath);
                        } else {
                            failed.Add(sourcePath);
                        }
                    }
                }
            }

            //In case not all were cut correctly
            if (failed.Count > 0 && vm.CutPaths != null && failed.Cast<string>().All(x => vm.CutPaths.Contains(x))) {
                // Reached when every failure is still a pending cut. For example, cutting [a, b]
                // where a moves and b fails leaves CutPaths as [b] and the clipboard as [b], so
                // the next paste retries b as a move.
                vm.CutPaths = failed.Cast<string>().ToList();
                Clipboard.SetFileDropList(failed);
            } else if (failed.Count > 0) {
                // Other failures go back on the clipboard without changing CutPaths.
                Clipboard.SetFileDropList(failed);
            } else {
                // With no failures the clipboard is emptied, so a second paste finds nothing, even
                // after a plain copy.
                Clipboard.Clear();
            }

            //Refresh tree

            vm.ExplorerVM.Refresh();
        }

        private ICommand pasteCommand;

        public ICommand PasteCommand => pasteCommand ?? (pasteCommand = new DelegateCommand(Paste, CanPaste));

        #endregion Paste

        #region Copy

        /// <summary>
        /// Refuses the folder currently selected in the tree. Authorization is checked only for the
        /// first path, and existence is not checked at all.
        /// </summary>
        protected virtual bool CanCopy() {
            if (IsCurrentFolder()) {
                return false;
            }

            if (LocalFolder.IsUnauthorized(paths.First())) {
                return false;
            }

            return true;
        }

        protected virtual void Copy() {
            // Puts every path on the clipboard, with no existence check.
            var files = new StringCollection();
            foreach (var path in paths) {
                files.Add(path);
            }
            vm.CutPaths = null;
            Clipboard.SetFileDropList(files);
        }

        private ICommand copyCommand;

        public ICommand CopyCommand => copyCommand ?? (copyCommand = new DelegateCommand(Copy, CanCopy));

        #endregion Copy

        #region Cut

        protected virtual bool CanCut() {
            // Requires both Copy's checks and Delete's, and Delete's check covers every path's
            // authorization.
            return !IsCurrentFolder() && CanCopy() && CanDelete();
        }

        /// <summary>
        /// True when the folder selected in the explorer tree is one of the paths. Copy, Cut,
        /// Rename and Delete use this to refuse acting on the folder being browsed.
        /// </summary>
        private bool IsCurrentFolder() {
            if (vm.ExplorerVM.TreeSelected == null) {
                return false;
            }

            var data = vm.ExplorerVM.TreeSelected.Wrapped as IIOObject;
            if (data != null && paths.Contains(data.FullPath)) {
                return true;
            }

            return false;
        }

        protected virtual void Cut() {
            // Validates every path before touching the clipboard. The first locked file or missing
            // path shows a warning and aborts the whole cut, so no partial cut is recorded.
            foreach (var path in paths) {
                var file = File.Exists(path);
                if (file) {
                    if (IOHelpers.IsFileLocked(path, false)) {
                        var msg = string.Format(Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Explorer_CannotCutXInUse"), Path.GetFileName(path));
                        NotificationsViewModel.Add(msg, NotificationType.Warning, null, 5);
                        return;
                    }
                } else if (!file && !Directory.Exists(path)) {
                    var msg = string.Format(Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Explorer_CannotCutXNotExisting"), Path.GetFileName(path));
                    NotificationsViewModel.Add(msg, NotificationType.Warning, null, 5);
                    return;
                }
            }

            var files = new StringCollection();
            foreach (var path in paths) {
                files.Add(path);
            }
            // CutPaths marks these paths for deletion on the next Paste. Copy clears it, so
            // a copied item stays in place.
            vm.CutPaths = paths.ToList();
            Clipboard.SetFileDropList(files);
        }

        private ICommand cutCommand;

        public ICommand CutCommand => cutCommand ?? (cutCommand = new DelegateCommand(Cut, CanCut));

        #endregion Cut

        #endregion Clipboard

        #region Renaming

        /// <summary>
        /// The current tree folder is excluded. Otherwise it needs an accessible folder as the
        /// first path, or a single existing file.
        /// </summary>
        protected virtual bool CanRename() {
            return !IsCurrentFolder() && (IsAccessibleFolder() || IsSingleFileExisting());
        }

        /// <summary>
        /// Asks for a new name prefilled with the current one and keeps it in the same parent
        /// directory. Errors are logged and shown as a warning notification.
        /// </summary>
        protected virtual void Rename() {
            var sourcePath = paths.FirstOrDefault();
            if (string.IsNullOrWhiteSpace(sourcePath)) {
                return;
            }

            if (File.Exists(sourcePath)) {
                var fileName = Path.GetFileName(sourcePath);

                var input = ObservableExtensions.ResolveDialog<InputViewModel>(new InputViewModel {
                    Title = Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Explorer_Rename_Title") ,
                    Message = Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Explorer_Rename_Message"),
                    Input = fileName,
                });
                if (!input.OkSelected) {
                    return;
                }

                try {
                    var directory = Path.GetDirectoryName(sourcePath);
                    var renamedPath = Path.Combine(directory, input.Input);

                    //case insensitive comparison
                    if (string.Equals(sourcePath, renamedPath, StringComparison.InvariantCultureIgnoreCase)) {
                        // A change in letter case only, e.g. "Report.docx" to "report.docx",
                        // counts as no change, so it returns without moving or refreshing.
                        return;
                    }

                    // File.Move throws if the target name already exists. The catch below logs
                    // that and shows the rename-failed notice.
                    File.Move(sourcePath, renamedPath);

                    vm.ExplorerVM.Refresh();
                } catch (Exception exception) {
                    Log.Exception(exception);
                    NotificationsViewModel.Add(Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Explorer_Rename_Failed"), NotificationType.Warning, Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Explorer_Rename_Title") , 5);
                }
            } else if (Directory.Exists(sourcePath)) {
                var info = new DirectoryInfo(sourcePath);
                var name = info.Name;

                var input = ObservableExtensions.ResolveDialog<InputViewModel>(new InputViewModel {
                    Title = Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Explorer_Rename_Title"),
                    Message = Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Explorer_Rename_Message"),
                    Input = name,
                });
                if (!input.OkSelected) {
                    return;
                }

                try {
                    var directory = Path.GetDirectoryName(sourcePath);
                    var renamedPath = Path.Combine(directory, input.Input);

                    //case insensitive comparison
                    if (!string.Equals(sourcePath, renamedPath, StringComparison.InvariantCultureIgnoreCase)) {
                        // Uses the same case-insensitive test as the file branch, but the refresh
                        // here runs even when nothing was moved.
                        Directory.Move(sourcePath, renamedPath);
                    }

                    vm.ExplorerVM.Refresh();
                } catch (Exception exception) {
                    Log.Exception(exception);
                    NotificationsViewModel.Add(Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Explorer_Rename_Failed"), NotificationType.Warning, Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Explorer_Rename_Title") , 5);
                }
            }
        }

        private ICommand renameCommand;

        public ICommand RenameCommand => renameCommand ?? (renameCommand = new DelegateCommand(Rename, CanRename));

        #endregion Renaming

        #region Deleting

        /// <summary>
        /// Null or empty input falls back to all menu paths. A single unauthorized path disables
        /// the whole delete.
        /// </summary>
        protected virtual bool CanDelete(string[] pathsToDelete = null) {
            if (IsCurrentFolder()) {
                return false;
            }

            if (pathsToDelete == null || pathsToDelete.Length == 0) {
                pathsToDelete = paths.ToArray();
            }

            if (pathsToDelete.Any(x => LocalFolder.IsUnauthorized(x))) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns if successfully deleted all.
        /// </summary>
        protected virtual bool Delete(string[] pathsToDelete = null, bool refresh = true) {
            // Holding either Shift key switches from Win32Helpers.MoveToRecycleBin to direct
            // deletion. The key state is read when Delete runs.
            var force = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);

            if (pathsToDelete == null || pathsToDelete.Length == 0) {
                pathsToDelete = paths.ToArray();
            }

            var failed = new List<string>();

            // Each path is tried on its own. A path that throws is logged and recorded, and the
            // loop goes on.
            foreach (var loopPath in pathsToDelete) {
                try {
                    if (!force) {
                        Win32Helpers.MoveToRecycleBin(loopPath);
                    } else if (File.Exists(loopPath)) {
                        File.Delete(loopPath);
                    } else if (!LocalFolder.IsUnauthorized(loopPath) && Directory.Exists(loopPath)) {
                        // In forced mode, an existing folder that LocalFolder.IsUnauthorized does
                        // not flag is passed to IOHelpers.ClearFolder with false.
                        IOHelpers.ClearFolder(loopPath, false);
                    }
                } catch (Exception exception) {
                    Log.Exception(exception);
                    failed.Add(loopPath);
                }
            }

            // One failure is reported by name; more failures are reported by count.
            if (failed.Count == 1) {
                NotificationsViewModel.Add(string.Format(Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Explorer_Delete_FailedToDeleteFileX"), failed.First()), NotificationType.Information, Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Explorer_Delete_Title")  , 5);
            } else if (failed.Count > 1) {
                NotificationsViewModel.Add(string.Format(Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Explorer_Delete_FailedToDeleteXFiles"), failed.Count), NotificationType.Information, Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Explorer_Delete_Title") , 5);
            }

            vm.ExplorerVM.Refresh();
            // True only when no path threw.
            return failed.Count == 0;
        }

        private ICommand deleteCommand;

        /// <summary>
        /// The lambdas drop Delete's bool result and call both methods without arguments, so the
        /// command always covers all menu paths.
        /// </summary>
        public ICommand DeleteCommand => deleteCommand ?? (deleteCommand = new DelegateCommand(() => { Delete(); }, () => CanDelete()));

        #endregion Deleting

        #region Create Zip

        /// <summary>
        /// Not virtual. It checks authorization of the first path only.
        /// </summary>
        protected bool CanCreateZip() {
            if (LocalFolder.IsUnauthorized(paths.First())) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does nothing here; derived menus can override it.
        /// </summary>
        protected virtual void CreateZip() {
        }

        private ICommand createZipCommand;

        public ICommand CreateZipCommand => createZipCommand ?? (createZipCommand = new DelegateCommand(CreateZip, CanCreateZip));

        #endregion Create Zip

        #region Favorites

        private ICommand favsCommand;

        public ICommand FavsCommand => favsCommand ?? (favsCommand = new DelegateCommand(FavoritesAddRemove, CanFavsAddRemove));

        /// <summary>
        /// Picks the remove or add caption by whether the favorites collection contains the first
        /// path.
        /// </summary>
        public string FavoritesTitle {
            get {
                var path = paths.First();
                if (vm.Settings.ExplorerSettings.FavoriteFolders.Contains(path)) {
                    return Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Explorer_RemoveFromFavorites");
                } else {
                    return Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Explorer_AddToFavorites");
                }
            }
        }

        /// <summary>
        /// Only an accessible existing folder can be added to or removed from favorites.
        /// </summary>
        protected virtual bool CanFavsAddRemove() {
            var path = paths.First();
            if (Directory.Exists(path) && !LocalFolder.IsUnauthorized(path)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Toggles the first path in the favorites. The lookup ignores case, so removal takes out
        /// the stored spelling. Removal notifies only if that folder still exists, and a folder is
        /// added only if it exists.
        /// </summary>
        protected virtual void FavoritesAddRemove() {
            var path = paths.First();
            var collection = vm.Settings.ExplorerSettings.FavoriteFolders;
            var existing = collection.Where(x => string.Equals(x, path, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

            if (!string.IsNullOrWhiteSpace(existing)) {
                collection.Remove(existing);

                var folderInfo = new DirectoryInfo(existing);
                if (folderInfo.Exists) {
                    NotificationsViewModel.Add(string.Format(Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Explorer_RemovedXFromFavorites"), folderInfo.Name), NotificationType.Information, null, 5);
                }
            } else {
                var info = new DirectoryInfo(path);
                if (info.Exists) {
                    collection.Add(path);
                    NotificationsViewModel.Add(string.Format(Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Explorer_AddedXToFavorites"), info.Name), NotificationType.Information, null, 5);
                }
            }
        }

        #endregion Favorites
    }
}
