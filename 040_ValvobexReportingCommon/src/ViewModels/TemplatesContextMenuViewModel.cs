/*
 * Provides the context-menu actions for template files and folders chosen in a
 * SelectTemplateViewModel: choose, edit in MS Word, open, open the containing folder, rename and
 * delete. The paths are captured once at construction. Delete works on all of them; every other
 * action uses only the first. Each ICommand is a DelegateCommand that is created on first access
 * and cached in a field. Edit, rename and delete are also bound to the view model's
 * IsUpdatingPreviews flag, which their Can methods check. Rename rebuilds the previews through the
 * view model, while delete removes matching previews from the categories directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Common.Extensions;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Reporting.Common.Fxplr.LocalFiles;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.Models;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Reporting.Common.Extensions;


namespace Valvobex.Reporting.Common.ViewModels
{
    public class TemplatesContextMenuViewModel : Observable
    {
        #region Private data

        /// <summary>
        /// Owning view model, which supplies the categories and previews, the current selection,
        /// OkCommand and the IsUpdatingPreviews flag.
        /// </summary>
        private SelectTemplateViewModel vm;

        /// <summary>
        /// Snapshot of the paths the menu acts on. Open and the containing-folder members call
        /// First(), so they need at least one entry.
        /// </summary>
        private List<string> paths;

        /// <summary>
        /// Caches the command returned by SelectCommand.
        /// </summary>
        private ICommand addCommand;

        private ICommand editCommand;

        private ICommand openCommand;

        private ICommand openContainingFolderCommand;

        private ICommand renameCommand;

        private ICommand deleteCommand;

        #endregion Private data

        #region Constructors

        /// <summary>
        /// Wraps the single path in a one-element array and delegates to the list constructor.
        /// </summary>
        public TemplatesContextMenuViewModel(SelectTemplateViewModel vm, string filePath) :
            this(vm, new[] { filePath })
        { }

        public TemplatesContextMenuViewModel(SelectTemplateViewModel vm, IEnumerable<string> filePaths)
        {
            // ToList enumerates the input once, so later changes to the caller's sequence do not
            // reach the commands.
            this.paths = filePaths.ToList();
            this.vm = vm;
        }

        #endregion Constructors

        #region Private methods

        /// <summary>
        /// Asks the view model to rebuild its previews so that a renamed file or folder shows under
        /// its new name.
        /// </summary>
        private void Refresh()
        {
            vm.UpdatePreviews();
        }

        #endregion Private methods

        #region SelectCommand

        /// <summary>
        /// Always enabled here; the method is virtual so a derived menu can restrict selection.
        /// </summary>
        protected virtual bool CanSelect()
        {
            return true;
        }

        protected virtual void Select()
        {
            if (!CanSelect())
            {
                return;
            }

            // Get the first selected path
            var singlePath = paths.FirstOrDefault();
            // Blank paths and paths that are not existing files, such as folders, end the action
            // quietly.
            if (string.IsNullOrWhiteSpace(singlePath) || !File.Exists(singlePath))
            {
                return;
            }

            // Searches every category for a preview whose DocumentPath matches ignoring case. At
            // the first match it sets the category, then the preview, and confirms through
            // OkCommand only if that command allows it. The return stops the search after the
            // first match.
            foreach (var category in vm.TemplateCategories)
            {
                foreach (var preview in category.Previews)
                {
                    if (!string.Equals(preview.DocumentPath, singlePath, StringComparison.InvariantCultureIgnoreCase))
                    {
                        continue;
                    }

                    vm.SelectedCategory = category;
                    vm.Selected = preview;

                    if (vm.OkCommand.CanExecute(null))
                    {
                        vm.OkCommand.Execute(null);
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// Built on first access, then the same instance is returned each time.
        /// </summary>
        public ICommand SelectCommand
        {
            get
            {
                return
                    addCommand ??
                    (addCommand = new DelegateCommand(Select, CanSelect));
            }
        }

        #endregion SelectCommand

        /// <summary>
        /// Open MS Word with this Template for editing.
        /// </summary>
        internal static void EditTemplate(string templatePath)
        {
            // Get the path to MS Word. If the user doesn't have MS Word, user can't edit template.
            string msWordPath = FileHelpers.FindMsWordPath();
            // Nothing starts unless both the template file and the Word executable exist. A
            // machine without Word therefore gets no action and no message.
            if (string.IsNullOrWhiteSpace(templatePath) ||
                !File.Exists(templatePath) ||
                string.IsNullOrWhiteSpace(msWordPath) ||
                !File.Exists(msWordPath))
            {
                return;
            }

            // The template path is wrapped in quotes so that a path with spaces reaches Word as
            // one argument; for example, C:\My Templates\a.dotx is passed as "C:\My
            // Templates\a.dotx".
            var psi = new ProcessStartInfo
            {
                Arguments = "\"" + templatePath + "\"",
                FileName = msWordPath,
                UseShellExecute = true
            };

            Process.Start(psi);
        }
        
        /// <summary>
        /// Opens only the first path, even when several are selected.
        /// </summary>
        protected virtual void Edit()
        {
            // Get the first selected path
            var singlePath = paths.FirstOrDefault();
            EditTemplate(singlePath);
        }

        /// <summary>
        /// Disabled while previews update, when the first path is not an existing file, or when
        /// that file is locked. File.Exists returns false for null, so an empty path list also
        /// disables the command.
        /// </summary>
        protected virtual bool CanEdit()
        {
            // Disable if previews are being updated
            if (vm.IsUpdatingPreviews)
            {
                return false;
            }

            // Get the first selected path
            var singlePath = paths.FirstOrDefault();
            if (!File.Exists(singlePath))
            {
                return false;
            }

            // Disable if file locked
            return !IOHelpers.IsFileLocked(singlePath);
        }

        /// <summary>
        /// The command is given the view model's IsUpdatingPreviews, the same flag CanEdit checks
        /// first.
        /// </summary>
        public ICommand EditCommand
        {
            get
            {
                return editCommand ?? 
                    (editCommand = new DelegateCommand(Edit, CanEdit).ListenOn(vm, x => x.IsUpdatingPreviews)); 
            }
        }


        #region OpenCommand

        protected virtual bool CanOpen()
        {
            return true;
        }

        protected virtual void Open()
        {
            // Passes the first path unchanged to Process.Start.
            Process.Start(paths.First());
        }

        public ICommand OpenCommand
        {
            get
            {
                return
                    openCommand ??
                    (openCommand = new DelegateCommand(Open, CanOpen));
            }
        }

        #endregion OpenCommand

        #region OpenContainingFolderCommand

        /// <summary>
        /// Disabled when several paths are selected. A file is always allowed. A folder must be
        /// authorized, must exist and must have a parent, so a drive root such as C:\ returns
        /// false.
        /// </summary>
        protected virtual bool CanOpenContainingFolder()
        {
            // Only applicable if a single file / folder selected
            if (paths.Count > 1)
            {
                return false;
            }

            // Only applicable if the parent is not null, in other words we want to
            // hide the menu item if the user right clicked on C:\
            var singlePath = paths.First();

            // If it's a file...
            if (File.Exists(singlePath))
            {
                // Always true
                return true;
            }

            if (LocalFolder.IsUnauthorized(singlePath) || !Directory.Exists(singlePath))
            {
                return false;
            }

            var di = new DirectoryInfo(singlePath);
            return di.Parent != null;
        }

        protected virtual void OpenContainingFolder()
        {
            var singlePath = paths.First();

            // If it's a file...
            if (File.Exists(singlePath))
            {
                // For a file, this opens the directory that contains it.
                Process.Start(new FileInfo(singlePath).Directory.FullName);
            }
            // Could be a folder too...
            else if (!LocalFolder.IsUnauthorized(singlePath) && Directory.Exists(singlePath))
            {
                // For a folder, this opens its parent. A root folder has no parent, so nothing
                // happens.
                var parent = new DirectoryInfo(singlePath).Parent;
                if (parent == null || LocalFolder.IsUnauthorized(singlePath))
                {
                    return;
                }

                Process.Start(parent.FullName);
            }
        }

        public ICommand OpenContainingFolderCommand
        {
            get
            {
                return
                    openContainingFolderCommand ??
                    (openContainingFolderCommand = new DelegateCommand(OpenContainingFolder, CanOpenContainingFolder));
            }
        }

        #endregion OpenContainingFolderCommand

        #region RenameCommand

        /// <summary>
        /// Enabled only for an existing, unlocked file at the first path, and never while previews
        /// are updating.
        /// </summary>
        protected virtual bool CanRename()
        {
            // Disable if previews are being updated
            if (vm.IsUpdatingPreviews)
            {
                return false;
            }

            // Get the first selected path, which must be an existing file
            var singlePath = paths.FirstOrDefault();
            if (string.IsNullOrWhiteSpace(singlePath) || !File.Exists(singlePath))
            {
                return false;
            }

            // Enable if file not locked
            if (!IOHelpers.IsFileLocked(singlePath))
            {
                return true;
            }

            return false;
        }

        protected virtual void Rename()
        {
            var path = paths.FirstOrDefault();
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }

            if (File.Exists(path))
            {
                var filename = Path.GetFileName(path);

                // The input dialog is pre-filled with the current file name; choosing anything
                // other than OK leaves the file untouched.
                var dialog = new InputViewModel
                {
                    Title = LocText.GetString("Explorer_Rename_Title"),
                    Message = LocText.GetString("Explorer_Rename_Message"),
                    Input = filename
                }.ResolveDialog();

                if (!dialog.OkSelected)
                {
                    return;
                }

                try
                {
                    var directory = Path.GetDirectoryName(path);
                    // The new name is combined with the original directory, so the file stays in
                    // the same folder. For example, C:\T\a.dotx with the input b.dotx becomes
                    // C:\T\b.dotx. A change of case only, such as a.dotx to A.dotx, compares equal
                    // and returns without a move or refresh.
                    var newPath = Path.Combine(directory, dialog.Input);
                    // Windows will be case-insensitive, so need to do this comparison
                    if (string.Equals(path, newPath, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return;
                    }

                    // Refresh runs only after the move succeeds. Any exception from building the
                    // path or moving the file is logged and reported as an Information
                    // notification.
                    File.Move(path, newPath);
                    Refresh();
                }
                catch (Exception ex)
                {
                    Log.Exception(ex);
                    NotificationsViewModel.Add(LocText.GetString("Explorer_Rename_Failed"), NotificationType.Information, LocText.GetString("Explorer_Rename_Title"));
                }
            }
            else if (Directory.Exists(path))
            {
                // The folder branch reuses the dialog flow with the directory's own name. Unlike
                // the file branch, it calls Refresh even when the name is unchanged, and it
                // reports failures as a Warning.
                var di = new DirectoryInfo(path);
                var directoryName = di.Name;
                var dialog = new InputViewModel
                {
                    Title = LocText.GetString("Explorer_Rename_Title"),
                    Message = LocText.GetString("Explorer_Rename_Message"),
                    Input = directoryName
                }.ResolveDialog();

                if (!dialog.OkSelected)
                {
                    return;
                }

                try
                {
                    var directory = Path.GetDirectoryName(path);
                    var newPath = Path.Combine(directory, dialog.Input);
                    // Windows will be case-insensitive, so need to do this comparison
                    if (!string.Equals(path, newPath, StringComparison.InvariantCultureIgnoreCase))
                    {
                        Directory.Move(path, newPath);
                    }

                    Refresh();
                }
                catch (Exception ex)
                {
                    Log.Exception(ex);
                    NotificationsViewModel.Add(LocText.GetString("Explorer_Rename_Failed"), NotificationType.Warning, LocText.GetString("Explorer_Rename_Title"));
                }
            }
        }

        public ICommand RenameCommand
        {
            get
            {
                return renameCommand ?? 
                    (renameCommand = new DelegateCommand(Rename, CanRename).ListenOn(vm, x => x.IsUpdatingPreviews));
            }
        }

        #endregion RenameCommand

        #region DeleteCommand

        /// <summary>
        /// A null or empty argument falls back to all selected paths. Any unauthorized path
        /// disables the command, and only the first path is checked for a lock.
        /// </summary>
        protected virtual bool CanDelete(string[] pathsToDelete = null)
        {
            // Disable if previews are being updated
            if (vm.IsUpdatingPreviews)
            {
                return false;
            }

            // DeleteCommand always calls this without arguments, so from the menu it checks the
            // whole selection.
            if (pathsToDelete == null || pathsToDelete.Length == 0)
            {
                pathsToDelete = paths.ToArray();
            }

            // Disable if path references a filesystem location inaccessible to local folder
            if (pathsToDelete.Any(x => LocalFolder.IsUnauthorized(x)))
            {
                return false;
            }

            // Enable if file not locked
            string filePath = pathsToDelete.FirstOrDefault();
            if (IOHelpers.IsFileLocked(filePath))
            {
                return false;
            }

            return true;
        }

        protected virtual bool Delete(string[] pathsToDelete = null)
        {
            // The Shift state is read when the command runs. With either Shift key held, items are
            // deleted permanently; otherwise they go to the recycle bin.
            bool deleteFromDisk = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);

            // If pathToDelete argument is not set..
            if (pathsToDelete == null || pathsToDelete.Length == 0)
            {
                // Set disk to delete to be all selected paths.
                pathsToDelete = this.paths.ToArray();
            }

            var failedToDelete = new List<string>();
            // Each path is tried on its own, so one failure is recorded and the loop carries on
            // with the rest.
            foreach (var pathDeleted in pathsToDelete)
            {
                try
                {
                    // If the user does not hold down the left hand or right hand shift key, delete the item using the API to 
                    // move it to the recycle bin.
                    if (!deleteFromDisk)
                    {
                        // Move the file or folder to the recyle bin.
                        Win32Helpers.MoveToRecycleBin(pathDeleted);
                    }
                    // If the SHIFT key is held down and the path is a file, delete the file.
                    else if (File.Exists(pathDeleted))
                    {
                        // Delete a File
                        File.Delete(pathDeleted);
                    }
                    // If not a file, and not unauthorized-location, and SHIFT key is held down, assume it is a directory, 
                    // and execute the file clean method to delete all items from the folder.
                    else if (!LocalFolder.IsUnauthorized(pathDeleted) && Directory.Exists(pathDeleted))
                    {
                        // Delete a Folder
                        IOHelpers.ClearFolder(pathDeleted);
                    }
                }
                catch (Exception ex)
                {
                    Log.Exception(ex);
                    failedToDelete.Add(pathDeleted);
                }
            }

            // A single failure is reported by name, and several failures by count, each as one
            // Information notification.
            if (failedToDelete.Count == 1)
            {
                NotificationsViewModel.Add(
                    string.Format(LocText.GetString("Explorer_Delete_FailedToDeleteFileX"), failedToDelete.First()),
                    NotificationType.Information,
                    LocText.GetString("Explorer_Delete_Title"));
            }
            else if (failedToDelete.Count > 1)
            {
                NotificationsViewModel.Add( 
                    string.Format(LocText.GetString("Explorer_Delete_FailedToDeleteXFiles"), failedToDelete.Count),
                    NotificationType.Information,
                    LocText.GetString("Explorer_Delete_Title"));
            }

            // Remove the previews of the deleted paths from the template categories
            foreach (var pathDeleted in pathsToDelete)
            {
                // In each category, only the first preview whose DocumentPath matches the path
                // ignoring case is removed from that category's Previews.
                foreach (var category in vm.TemplateCategories)
                {
                    var preview = category.Previews.Where(x => string.Equals(pathDeleted, x.DocumentPath, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                    if (preview != null)
                    {
                        category.Previews.Remove(preview);
                    }
                }
            }

            // Returns true only when no attempted path threw; DeleteCommand discards this result.
            return failedToDelete.Count == 0;
        }

        public ICommand DeleteCommand
        {
            get
            {
                // The lambdas adapt the methods, which take optional parameters and return bool,
                // to the parameterless delegates DelegateCommand takes, so the command always acts
                // on the full selection.
                return
                    deleteCommand ??
                    (deleteCommand = new DelegateCommand(() => Delete(), () => CanDelete()).ListenOn(vm, x => x.IsUpdatingPreviews));
            }
        }

        #endregion DeleteCommand


    }
}
