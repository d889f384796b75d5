/*
 * Models a virtual explorer node that gathers real directories under one fixed category: cloud
 * sync folders, user folders plus ready local drives, mapped network drives, favorites, recent
 * folders, or favorites and recent together. PopulateChildren builds a candidate path list for the
 * category. It drops blank or missing paths, wraps each remaining one as a LocalFolder child of
 * this node, reports it through the callback, then marks the node populated and raises a change.
 * Categories that use favorites or recent lists subscribe to those collections. Changes to
 * favorites rebuild the children in place.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Valvobex.Reporting.Common.Fxplr.Io;
using Valvobex.Reporting.Common.Fxplr.Structures.Interfaces;
using Valvobex.Reporting.Common.Models;
using Microsoft.Win32;

#endregion

namespace Valvobex.Reporting.Common.Fxplr.LocalFiles
{
    public class PredefinedFolder : LocalFolder
    {
        /// <summary>
        /// Category fixed at construction; it selects the branch taken in PopulateChildren and is
        /// carried into Clone.
        /// </summary>
        private readonly PredefinedFolders type;
        /// <summary>
        /// Settings model whose favorite and recent folder collections are read during population
        /// and subscribed to for change events.
        /// </summary>
        private readonly ExplorerSettingsModel userFolders;
        /// <summary>
        /// Static, so one list is shared by every instance; IsUnauthorized compares against it
        /// case-insensitively.
        /// </summary>
        private static List<string> unauthorizedDirectories = new List<string>();
        /// <summary>
        /// Child cache that PopulateChildren clears and refills; Children returns this same list.
        /// </summary>
        private readonly List<IIOObject> children = new List<IIOObject>();

        /// <summary>
        /// The base receives null for both directory and parent because this node has no backing
        /// directory. The localized title serves as Name, FullPath and Id, so two nodes of the same
        /// category get the same Id.
        /// </summary>
        public PredefinedFolder(PredefinedFolders type, ExplorerSettingsModel userFolders, bool isRoot = false)
            : base(null, null, isRoot)
        {
            this.type = type;
            IsRoot = isRoot;
            this.userFolders = userFolders;
            Name = GetTitle(type);
            FullPath = Name;
            Id = FullPath;
        }

        public PredefinedFolders Type { get { return type; } }

        public static string GetTitle(PredefinedFolders predefinedFolder)
        {
            // The key is built from the enum value's name, e.g. Favorites gives
            // "Explorer_PredefinedFolder_Favorites".
            return Atlas.Wpf.Common.MarkupExtensions.Localization.LocText.GetString("Explorer_PredefinedFolder_" + predefinedFolder);
        }

        public override bool CanRead { get { return false; } }
        public override bool CanWrite { get { return false; } }

        /// <summary>
        /// A constant date is returned for both Created and Modified, since there is no directory
        /// to query.
        /// </summary>
        public override DateTime Created
        {
            get { return new DateTime(1986, 07, 04); }
        }

        public override DateTime Modified
        {
            get { return new DateTime(1986, 07, 04); }
        }

        public override bool Exists
        {
            get { return true; }
        }

        public override IIOObject Parent
        {
            // Always null, even when IsRoot is false, so this node sits at the top of whatever
            // tree holds it.
            get { return null; }
        }

        public override bool MayHaveChildren
        {
            get
            {
                return true;
            }
        }

        public override void PopulateChildren(Action<IHierarchical> childCreated, Action continueWith)
        {
            // Children are cleared first so each call rebuilds the list instead of appending
            // duplicates.
            IsPopulating = true;
            IsPopulated = false;
            children.Clear();
            var paths = new List<string>();
            switch (type)
            {
                case PredefinedFolders.Cloud:
                    paths.AddRange(new[]
                    {
                        OfflineCloudFolder.GetOfflineCloudPath(OfflineCloudFolders.OneDrive),
                        OfflineCloudFolder.GetOfflineCloudPath(OfflineCloudFolders.GoogleDrive),
                        OfflineCloudFolder.GetOfflineCloudPath(OfflineCloudFolders.DropBox),
                        OfflineCloudFolder.GetOfflineCloudPath(OfflineCloudFolders.BoxSync)
                    });
                    break;
                case PredefinedFolders.Computer:
                    paths.AddRange(new[]
                    {
                        Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                        Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                        Environment.GetFolderPath(Environment.SpecialFolder.MyPictures),
                        Environment.GetFolderPath(Environment.SpecialFolder.MyVideos),
                        Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders",
                        "{374DE290-123F-4565-9164-39C4925E467B}", String.Empty).ToString()
                    });
                    // Probes every letter from A to Z and keeps only ready, non-network drives, so
                    // an empty optical drive or a mapped share is skipped here.
                    for (char i = 'A'; i <= 'Z'; i++)
                    {
                        var driveName = new string(new[] { i, ':' });
                        var drive = new DriveInfo(driveName);
                        if (drive.IsReady && drive.DriveType != DriveType.Network)
                        {
                            paths.Add(drive.RootDirectory.FullName);
                        }
                    }
                    break;
                case PredefinedFolders.Network:
                    // Complement of the Computer probe: only ready drives of type Network are
                    // kept.
                    for (char i = 'A'; i <= 'Z'; i++)
                    {
                        var driveName = new string(new[] { i, ':' });
                        var drive = new DriveInfo(driveName);
                        if (drive.IsReady && drive.DriveType == DriveType.Network)
                        {
                            paths.Add(drive.RootDirectory.FullName);
                        }
                    }
                    break;
                case PredefinedFolders.Favorites:
                    foreach (var favFolder in userFolders.FavoriteFolders)
                    {
                        // Case-insensitive de-duplication, so "C:\Data" followed by "c:\data"
                        // yields only the first entry.
                        if (!paths.Any(x => string.Equals(favFolder, x, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            paths.Add(favFolder);
                        }
                    }
                    // Removing before adding keeps exactly one subscription across repeated
                    // populations; otherwise each favorites change would trigger several rebuilds.
                    userFolders.FavoriteFolders.CollectionChanged -= OnFavsChanged;
                    userFolders.FavoriteFolders.CollectionChanged += OnFavsChanged;
                    break;
                case PredefinedFolders.Recent:
                    foreach (var recentFolder in userFolders.RecentFolders)
                    {
                        if (!paths.Any(x => string.Equals(recentFolder, x, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            paths.Add(recentFolder);
                        }
                    }
                    userFolders.RecentFolders.CollectionChanged -= OnRecentChanged;
                    userFolders.RecentFolders.CollectionChanged += OnRecentChanged;
                    break;
                case PredefinedFolders.QuickAccess:
                    // Favorites are added as they are, without de-duplication; a recent entry is
                    // added only if no favorite or earlier entry matches it ignoring case.
                    paths.AddRange(userFolders.FavoriteFolders);
                    userFolders.FavoriteFolders.CollectionChanged -= OnFavsChanged;
                    userFolders.FavoriteFolders.CollectionChanged += OnFavsChanged;
                    foreach (var recentFolder in userFolders.RecentFolders)
                    {
                        if (!paths.Any(x => string.Equals(recentFolder, x, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            paths.Add(recentFolder);
                        }
                    }
                    userFolders.RecentFolders.CollectionChanged -= OnRecentChanged;
                    userFolders.RecentFolders.CollectionChanged += OnRecentChanged;
                    break;
            }

            foreach (var path in paths)
            {
                // Blank and nonexistent paths are skipped silently, so a cloud client with no
                // local folder produces no child.
                if (!String.IsNullOrWhiteSpace(path))
                {
                    var directory = new DirectoryInfo(path);

                    if (directory.Exists)
                    {
                        // Each child's parent is this virtual node, which links the real folder
                        // back into the category.
                        var folder = new LocalFolder(directory, this, false);

                        children.Add(folder);
                        // The callback is optional; rebuilds triggered by favorites changes pass
                        // null.
                        if (childCreated != null)
                        {
                            childCreated(folder);
                        }
                    }
                }
            }

            // Completion flags are set before the change notification and the continuation, so
            // both observe the finished state.
            IsPopulating = false;
            IsPopulated = true;
            this.RaiseChanged();
            if (continueWith != null)
            {
                continueWith();
            }
        }

        private void OnRecentChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        private void OnFavsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any favorites change runs a full synchronous rebuild with no callbacks and relies on
            // RaiseChanged to inform observers.
            PopulateChildren(null, null);
        }

        public override IEnumerable<IIOObject> Children
        {
            get { return children; }
        }

        public override object Clone()
        {
            // The clone shares the same settings instance but starts with an empty child list
            // until it is populated.
            return new PredefinedFolder(type, userFolders, IsRoot);
        }

        public static bool IsUnauthorized(string folderPath)
        {
            // Checks this class's static list first and falls back to LocalFolder's own check only
            // when there is no match.
            return unauthorizedDirectories.Any(x => String.Equals(folderPath, x, StringComparison.InvariantCultureIgnoreCase))
                   || LocalFolder.IsUnauthorized(folderPath);
        }

        public override bool PopulateAutomatically { get { return true; } }
    }
}
