/*
 * Backs a two-pane file explorer. PopulateRoot fills the tree with four predefined folders.
 * Choosing a folder in the tree, Navigate resolving an Id, OpenEntry entering a sub-folder and
 * Refresh all end in Open, which repopulates that folder, rebuilds the flat list from its children
 * and raises Navigated with the source of the request. Find walks the tree from RootEntries,
 * populating and expanding folders along the Id, so PopulateRoot must run first. IOViewModel wraps
 * file-system objects as list or tree items, and WorkFolderViewModel groups list items per folder
 * for selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.Common.Threading;
using Valvobex.Reporting.Common.Fxplr.Io;
using Valvobex.Reporting.Common.Fxplr.LocalFiles;
using Valvobex.Reporting.Common.Fxplr.Structures.Interfaces;
using Valvobex.Reporting.Common.Models;

namespace Valvobex.Reporting.Common.ViewModels
{
    public class NavigatedEventArgs : EventArgs
    {
        /// <summary>
        /// IOObject is null when PopulateRoot announces that no folder is shown, so Id and FullPath
        /// then read as null too.
        /// </summary>
        public NavigatedEventArgs(IIOObject ioObject, SelectFilesViewModel.NavigationSource source)
        {
            IOObject = ioObject;
            Source = source;
        }

        public IIOObject IOObject { get; private set; }

        public SelectFilesViewModel.NavigationSource Source { get; private set; }

        public string Id
        {
            get { return IOObject?.Id; }
        }

        public string FullPath
        {
            get { return IOObject?.FullPath; }
        }
    }

    /// <summary>
    /// The file explorer: a tree of the predefined folders (favorites, recent, computer, network)
    /// and the list of the selected folder's entries. Items are found by Id, the path of titles
    /// from the root.
    /// </summary>
    public class SelectFilesViewModel : Observable
    {
        /// <summary>
        /// Passed through to Navigated and ShouldNavigateFile. The tree's own selection and
        /// OpenEntry's default use User, Refresh uses Force, and PopulateRoot's announcement uses
        /// NotDefined.
        /// </summary>
        public enum NavigationSource
        {
            NotDefined,
            User,
            Force
        }

        private readonly ExplorerSettingsModel userFolders;
        private ITreeItemViewModel treeSelected;
        private IListItemViewModel listSelected;
        private bool isPopulatingEntries;
        private string pendingNavigation;

        public SelectFilesViewModel(ExplorerSettingsModel userFolders)
        {
            this.userFolders = userFolders;
        }

        public ObservableCollection<ITreeItemViewModel> RootEntries { get; } = new ObservableCollection<ITreeItemViewModel>();

        public ObservableCollection<IListItemViewModel> ListEntries { get; } = new ObservableCollection<IListItemViewModel>();

        public ICommand ContextCommand { get; set; }

        /// <summary>
        /// Asked before a file is opened; false keeps the explorer from opening it.
        /// </summary>
        public Func<IIOObject, NavigationSource, bool> ShouldNavigateFile { get; set; }

        public Action<List<string>> AddFilesAction { get; set; }

        public event EventHandler<NavigatedEventArgs> Navigated;

        /// <summary>
        /// The folder shown; setting it (the user's choice in the tree) lists its entries.
        /// </summary>
        public ITreeItemViewModel TreeSelected
        {
            get { return treeSelected; }
            set
            {
                if (treeSelected == value)
                {
                    return;
                }

                treeSelected = value;
                OnPropertyChanged(() => TreeSelected);
                // Clearing the selection leaves ListEntries as they were.
                if (value != null)
                {
                    Open(value, NavigationSource.User);
                }
            }
        }

        public IListItemViewModel ListSelected
        {
            get { return listSelected; }
            set
            {
                listSelected = value;
                OnPropertyChanged(() => ListSelected);
            }
        }

        public bool IsPopulatingEntries
        {
            get { return isPopulatingEntries; }
            set
            {
                isPopulatingEntries = value;
                OnPropertyChanged(() => IsPopulatingEntries);
            }
        }

        /// <summary>
        /// Opens a list entry: a folder is navigated to, a file opened unless ShouldNavigateFile refuses.
        /// </summary>
        public void OpenEntry(IListItemViewModel entry, NavigationSource source = NavigationSource.User)
        {
            // A null entry, or one not wrapping an IIOObject, is ignored.
            var ioObject = entry?.Wrapped as IIOObject;
            if (ioObject == null)
            {
                return;
            }

            if (ioObject is IFolder)
            {
                // Going through Navigate expands the tree down to the folder and selects it there.
                // If its Id cannot be found, nothing changes.
                Navigate(ioObject.Id, source);
                return;
            }

            // With no ShouldNavigateFile set, every file is started; the path is handed to
            // Process.Start as is.
            if (ShouldNavigateFile == null || ShouldNavigateFile(ioObject, source))
            {
                Process.Start(ioObject.FullPath);
            }
        }

        public void AddSelectedFiles()
        {
            // Only ticked entries that wrap an IFile count, so ticked folders are dropped.
            // AddFilesAction is not called when none remain.
            var files = ListEntries.Where(x => x.IsSelected).Select(x => x.Wrapped).OfType<IFile>().Select(x => x.FullPath).ToList();
            if (files.Count > 0)
            {
                AddFilesAction?.Invoke(files);
            }
        }

        public void PopulateRoot()
        {
            // Rebuilding from scratch discards the earlier root items along with their expansion
            // and whatever Find populated under them.
            RootEntries.Clear();
            foreach (var type in new[] { PredefinedFolders.Favorites, PredefinedFolders.Recent, PredefinedFolders.Computer, PredefinedFolders.Network })
            {
                RootEntries.Add(IOViewModel.ForTree(new PredefinedFolder(type, userFolders, true)));
            }

            // A null object tells listeners that nothing is shown yet.
            Navigated?.Invoke(this, new NavigatedEventArgs(null, NavigationSource.NotDefined));
        }

        /// <summary>
        /// Walks the tree along the Id (titles from the root, separated by '\' or '/'), populating
        /// folders on the way, and shows the folder found. continueWith gets whether it was found.
        /// </summary>
        public void Navigate(string id, NavigationSource source, Action<bool> continueWith = null)
        {
            pendingNavigation = id;
            // Find may populate and expand folders on the way even when it ends up returning null.
            var item = Find(id);
            if (item != null)
            {
                Select(item, source);
            }

            // continueWith runs before Navigate returns, with false when the Id was blank or did
            // not resolve.
            continueWith?.Invoke(item != null);
        }

        public void ClearNavigation()
        {
            pendingNavigation = null;
        }

        /// <summary>
        /// Lists the shown folder again.
        /// </summary>
        public void Refresh()
        {
            if (treeSelected != null)
            {
                Open(treeSelected, NavigationSource.Force);
            }
        }

        /// <summary>
        /// Lists the shown folder again when it holds one of the files.
        /// </summary>
        public void RefreshFiles(IEnumerable<string> filePaths)
        {
            var folder = (treeSelected?.Wrapped as IIOObject)?.FullPath;
            // Nothing happens without paths or when the shown folder has no path.
            if (filePaths == null || string.IsNullOrEmpty(folder))
            {
                return;
            }

            // Example: with the shown folder 'C:\Data\' and a path 'C:\Data\a.jpg',
            // GetDirectoryName gives 'C:\Data'. That equals the folder with its trailing separator
            // trimmed (case is ignored), so the list is rebuilt. A file in 'C:\Data\Sub' does not
            // match.
            if (filePaths.Any(x => string.Equals(Path.GetDirectoryName(x), folder.TrimEnd(Path.DirectorySeparatorChar), StringComparison.InvariantCultureIgnoreCase)))
            {
                Refresh();
            }
        }

        public void Unloading()
        {
            // Dropping every subscriber and the pending Id means nothing is called back once the
            // view unloads.
            Navigated = null;
            pendingNavigation = null;
        }

        private ITreeItemViewModel Find(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return null;
            }

            // Example: the Id 'Computer/C:/Data/' becomes 'Computer\C:\Data'. At each level the
            // first item whose Id is a whole-segment prefix of it is taken: first 'Computer', then
            // 'Computer\C:', then the exact match.
            var target = Normalize(id);
            IEnumerable<ITreeItemViewModel> level = RootEntries;
            while (level != null)
            {
                // Only the first match per level is followed; no other branch is tried when it
                // leads nowhere.
                var next = level.FirstOrDefault(x => IsOnPath(Normalize(x.Id), target));
                if (next == null)
                {
                    return null;
                }

                // Matching ignores case, so 'computer\c:' finds 'Computer\C:'.
                if (string.Equals(Normalize(next.Id), target, StringComparison.InvariantCultureIgnoreCase))
                {
                    return next;
                }

                // Only folders not yet populated are loaded here, so an existing listing is
                // reused.
                if (!next.IsPopulated)
                {
                    next.PopulateChildren(null, null);
                }

                // Expanding each folder on the path makes the tree show the route to the target.
                next.IsExpanded = true;
                // OfType keeps only the tree items from Children, so the search descends through
                // sub-folders and never through files.
                level = next.Children.OfType<ITreeItemViewModel>();
            }

            return null;
        }

        private static string Normalize(string id)
        {
            // A null Id becomes empty, which IsOnPath then refuses.
            return (id ?? string.Empty).Replace('/', '\\').TrimEnd('\\');
        }

        private static bool IsOnPath(string candidate, string target)
        {
            // Example: candidate 'Data' and target 'DataOld\x' fail, because the character after
            // 'Data' is 'O', not '\'. Candidate 'Data' with target 'Data\x' passes. An empty
            // candidate would prefix everything, so it is rejected.
            return candidate.Length > 0
                   && target.StartsWith(candidate, StringComparison.InvariantCultureIgnoreCase)
                   && (target.Length == candidate.Length || target[candidate.Length] == '\\');
        }

        private void Select(ITreeItemViewModel item, NavigationSource source)
        {
            // The field is set directly rather than through TreeSelected so that the given source
            // reaches Open instead of User. Raising the change lets the tree binding catch up, and
            // the setter's equality check then keeps it from listing the folder a second time.
            treeSelected = item;
            item.IsSelected = true;
            OnPropertyChanged(() => TreeSelected);
            Open(item, source);
        }

        private void Open(ITreeItemViewModel item, NavigationSource source)
        {
            // Wrapped may not be an IIOObject, in which case Navigated carries null.
            var ioObject = item.Wrapped as IIOObject;
            IsPopulatingEntries = true;
            ListEntries.Clear();
            // The folder is populated on every call, not only the first, so Refresh and
            // re-selection show its current contents.
            item.PopulateChildren(null, null);
            // ListEntries was cleared first, so nothing from the previous folder remains. Only
            // children that are IWrapped and whose Wrapped is an IIOObject, such as the sub-folder
            // tree items, are unwrapped and given fresh list items.
            foreach (var child in item.Children.OfType<IWrapped>().Select(x => x.Wrapped).OfType<IIOObject>())
            {
                ListEntries.Add(IOViewModel.ForList(child));
            }

            // IsPopulatingEntries is true only while this rebuild runs, and Navigated is raised
            // after it.
            IsPopulatingEntries = false;
            Navigated?.Invoke(this, new NavigatedEventArgs(ioObject, source));
        }
    }

    /// <summary>
    /// Both factories return null for a null object instead of throwing.
    /// </summary>
    public static class IOViewModel
    {
        public static IOListItemViewModel<IIOObject> ForList(IIOObject ioObject)
        {
            return ioObject == null ? null : new IOListItemViewModel<IIOObject>(ioObject);
        }

        public static IOTreeItemViewModel ForTree(IIOObject ioObject)
        {
            return ioObject == null ? null : new IOTreeItemViewModel(ioObject);
        }
    }

    /// <summary>
    /// An explorer entry wrapping a file or folder.
    /// </summary>
    public class IOListItemViewModel<T> : Observable, IListItemViewModel where T : class, IIOObject
    {
        private bool isSelected;
        private bool isVisible = true;

        public IOListItemViewModel(T ioObject)
        {
            IOObject = ioObject;
            // Any Changed event from the wrapped object re-raises PropertyChanged with an empty
            // name, which WPF bindings treat as all properties changed.
            ioObject.Changed += (s, e) => Update();
        }

        public T IOObject { get; private set; }

        public object Wrapped
        {
            get { return IOObject; }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                OnPropertyChanged(() => IsSelected);
            }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                OnPropertyChanged(() => IsVisible);
            }
        }

        public string Id
        {
            get { return IOObject.Id; }
        }

        public string Name
        {
            get { return IOObject.Name; }
        }

        public string Title
        {
            get { return IOObject.Title; }
        }

        public IHierarchical Parent
        {
            get { return IOObject.Parent; }
        }

        public bool IsPopulated
        {
            get { return IOObject.IsPopulated; }
        }

        public bool IsPopulating
        {
            get { return IOObject.IsPopulating; }
        }

        public bool MayHaveChildren
        {
            get { return IOObject.MayHaveChildren; }
        }

        public virtual IEnumerable<IHierarchical> Children
        {
            get { return IOObject.Children; }
        }

        public PreviewInformation PreviewInformation
        {
            // A new PreviewInformation is created on each read for a file; a folder has none.
            get { return IOObject is IFile ? new PreviewInformation { FilePath = IOObject.FullPath } : null; }
        }

        public virtual void PopulateChildren(Action<IHierarchical> childCreated, Action continueWith)
        {
            IOObject.PopulateChildren(childCreated, continueWith);
        }

        public virtual object Clone()
        {
            // Only the wrapped object is cloned; the copy starts unselected and visible.
            return new IOListItemViewModel<T>((T)IOObject.Clone());
        }

        public void Update()
        {
            OnPropertyChanged(string.Empty);
        }
    }

    /// <summary>
    /// A folder of the explorer tree; its children are the sub-folders' tree items.
    /// </summary>
    public class IOTreeItemViewModel : IOListItemViewModel<IIOObject>, ITreeItemViewModel
    {
        /// <summary>
        /// Holds tree items for sub-folders only.
        /// </summary>
        private readonly ObservableCollection<ITreeItemViewModel> children = new ObservableCollection<ITreeItemViewModel>();
        private bool isExpanded;
        private ITreeItemViewModel parent;

        public IOTreeItemViewModel(IIOObject ioObject)
            : base(ioObject)
        {
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                OnPropertyChanged(() => IsExpanded);
            }
        }

        public ObservableCollection<ITreeItemViewModel> TreeChildren
        {
            get { return children; }
        }

        public override IEnumerable<IHierarchical> Children
        {
            // Sub-folders are reported as their tree items, first, followed by the wrapped
            // object's children that are not folders.
            get { return children.Cast<IHierarchical>().Concat(IOObject.Children.Where(x => !(x is IFolder))); }
        }

        public ITreeItemViewModel TreeParent
        {
            get { return parent; }
        }

        public void AssignParent(ITreeItemViewModel parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Populates the folder and wraps its sub-folders as tree items.
        /// </summary>
        public override void PopulateChildren(Action<IHierarchical> childCreated, Action continueWith)
        {
            // Cleared first so repopulating does not duplicate sub-folders. Each call makes new
            // tree items, so the expansion of sub-folders from earlier calls is lost.
            children.Clear();
            // continueWith is held back from the wrapped object and invoked only after the tree
            // items are built, so the caller sees the finished children.
            IOObject.PopulateChildren(childCreated, null);
            foreach (var folder in IOObject.Children.OfType<IFolder>())
            {
                var item = IOViewModel.ForTree(folder);
                // Gives each new item its TreeParent link back to this folder.
                item.AssignParent(this);
                children.Add(item);
            }

            continueWith?.Invoke();
        }

        public override object Clone()
        {
            return new IOTreeItemViewModel((IIOObject)IOObject.Clone());
        }
    }

    /// <summary>
    /// Files found on a camera, grouped by the folder they sit in, for the import dialog.
    /// </summary>
    public class WorkFolderViewModel : Observable
    {
        private bool isSelected;

        public WorkFolderViewModel(string name, string fullPath, IIOObject folder)
        {
            Name = name;
            FullPath = fullPath;
            Folder = folder;
        }

        public string Name { get; private set; }

        public string FullPath { get; private set; }

        public IIOObject Folder { get; private set; }

        public ObservableCollection<IListItemViewModel> Items { get; } = new ObservableCollection<IListItemViewModel>();

        public event EventHandler IsSelectedChanged;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // IsSelectedChanged fires only on a real change, not when the same value is set
                // again.
                if (isSelected == value)
                {
                    return;
                }

                isSelected = value;
                OnPropertyChanged(() => IsSelected);
                IsSelectedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void AddItem(IListItemViewModel item)
        {
            Items.Add(item);
        }

        public void RemoveItem(IListItemViewModel item)
        {
            Items.Remove(item);
        }

        /// <summary>
        /// The items of a folder not selected are deselected.
        /// </summary>
        public void ResetSelection()
        {
            if (IsSelected)
            {
                return;
            }

            foreach (var item in Items)
            {
                item.IsSelected = false;
            }
        }
    }
}
