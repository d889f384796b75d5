/*
 * Scans fixed and removable drives for an image library and wraps each hit as a drive-backed
 * description. A drive qualifies through a valvobex.db file in its root, or through a
 * VALVOBEXCurr.dir marker file in the root or in one of its top-level subdirectories; the database
 * form takes precedence. For a database library, the image folder is looked up beside the
 * database, first by marker and then by a DCIM or Images folder. The drive name, label, readiness
 * and write state all come from whichever path was stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Valvobex.Atlas.Image.Import
{
    /// <summary>
    /// Describes one drive that holds either a valvobex.db database or an image folder marked by
    /// VALVOBEXCurr.dir.
    /// </summary>
    internal class ExternalLibraryInfo : IExternalLibraryInfo
    {
        private const string DatabaseFileName = "valvobex.db";
        private const string CurrentDirFileName = "VALVOBEXCurr.dir";

        /// <summary>
        /// Returns null when the directory holds no library or an IOException occurs; other
        /// exceptions propagate. A database hit yields a database entry, and a marker hit yields an
        /// entry whose folder serves as both image root and TcfFolder.
        /// </summary>
        internal static ExternalLibraryInfo CreateExternalLibraryInfo(DirectoryInfo dirInfo)
        {
            try
            {
                string dbFullPath, imageDir;
                if (IsValvobexImageStore(dirInfo, out dbFullPath, out imageDir))
                {
                    if (dbFullPath != null)
                        return new ExternalLibraryInfo(dbFullPath, "");

                    if (imageDir != null)
                        return new ExternalLibraryInfo("", imageDir);
                }
            }
            catch (IOException)
            {
                // Ignore invalid directory information.
            }
            return null;
        }

        /// <summary>
        /// Gives the directory holding path, anchored at its drive root. For "E:\DCIM\x.jpg",
        /// GetDirectoryName gives "E:\DCIM", which is rooted, so Path.Combine returns it unchanged.
        /// For a drive root "E:\", GetDirectoryName is null, the empty fallback keeps the root, and
        /// the result is "E:\" itself.
        /// </summary>
        internal static DirectoryInfo GetParentDir(string path)
        {
            var driveInfo = new DriveInfo(path);
            return new DirectoryInfo(Path.Combine(driveInfo.RootDirectory.Name, Path.GetDirectoryName(path) ?? ""));
        }

        /// <summary>
        /// Looks only at the top level and matches DCIM or Images regardless of case. Sorting by
        /// lower-cased name makes DCIM win when both exist. Returns "" rather than null when
        /// nothing is found or the listing fails.
        /// </summary>
        private static string GetImageRootDirByName(DirectoryInfo dirInfo)
        {
            try
            {
                // search for folders DCIM or Images
                var dir = dirInfo.GetDirectories("*", SearchOption.TopDirectoryOnly)
                                 .Where(dir1 => (dir1.Name.ToLowerInvariant() == "dcim" || dir1.Name.ToLowerInvariant() == "images"))
                                 .OrderBy(dir1 => dir1.Name.ToLowerInvariant())
                                 .FirstOrDefault();
                if (dir != null)
                {
                    return dir.FullName;
                }

                return "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Tries the marker-based lookup first and the name-based one second. Because the second
        /// returns "" instead of null, the result is never null.
        /// </summary>
        private string GetImageRootDirWithDatabase(DirectoryInfo dir)
        {
            // ReSharper disable once SuggestVarOrType_SimpleTypes
            string result = GetImageRootDir(dir);

            if (result == null)
            {
                result = GetImageRootDirByName(dir);
            }

            return result;
        }

        /// <summary>
        /// With a database path, imageRootFolder is ignored and the image root is searched for in
        /// the database's own folder. Otherwise the given folder serves as both image root and
        /// TcfFolder.
        /// </summary>
        private ExternalLibraryInfo(string databasePath, string imageRootFolder = null)
        {
            DatabasePath = databasePath;
            IsDatabase = !string.IsNullOrEmpty(DatabasePath);
            if (IsDatabase)
            {
                ImageRootFolder = GetImageRootDirWithDatabase(GetParentDir(databasePath));
                TcfFolder = "";
            }
            else
            {
                ImageRootFolder = imageRootFolder;
                TcfFolder = imageRootFolder;
            }
        }

        public bool IsDatabase { get; private set; }

        public string DatabasePath { get; private set; }

        public string ImageRootFolder { get; private set; }

        public string TcfFolder { get; private set; }

        /// <summary>
        /// Every drive-based property goes through here. An empty or null stored path makes the
        /// DriveInfo constructor throw, which DriveName, Description and IsValid turn into "" or
        /// false.
        /// </summary>
        private DriveInfo GetDriveInfo()
        {
            if (IsDatabase)
            {
                return new DriveInfo(DatabasePath);
            }
            return new DriveInfo(ImageRootFolder);
        }

        public string DriveName
        {
            get
            {
                try
                {
                    return GetDriveInfo().Name;
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        public string Description
        {
            get
            {
                try
                {
                    var driveInfo = GetDriveInfo();
                    // Example: the label "CAM" on drive "E:\" reads "CAM(E:\)".
                    return driveInfo.VolumeLabel + "(" + driveInfo.Name + ")";
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        public bool IsValid
        {
            get
            {
                try
                {
                    // IsReady is false for a drive with no medium inserted.
                    return GetDriveInfo().IsReady;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Holds the cached result of the write probe and stays null until IsLocked is first read.
        /// </summary>
        Nullable<bool> _isLocked;
        public bool IsLocked
        {
            get
            {
                // The probe creates and deletes a file in the drive root, so it runs once per
                // instance; later changes to the medium go unseen.
                if (!_isLocked.HasValue)
                {
                    var driveInfo = GetDriveInfo();
                    _isLocked = !PathUtils.CanWriteInFolder(driveInfo.RootDirectory);
                }
                return _isLocked.Value;
            }
        }

        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Finds and returns all connected cameras.
        /// </summary>
        internal static IEnumerable<ExternalLibraryInfo> FindExternalLibraries()
        {
            // DriveType orders Removable before Fixed, so removable drives are listed ahead of
            // fixed disks. ToList runs the drive scan once, here.
            var list = DriveInfo.GetDrives()
                                 .Where(d => d.DriveType == DriveType.Fixed || d.DriveType == DriveType.Removable)
                                 .OrderBy(d => d.DriveType)
                                 .Select(drive => CreateExternalLibraryInfo(drive.RootDirectory))
                                 .Where(importSource => importSource != null)
                                 .ToList();
            return list;
        }

        /// <summary>
        /// Returns if the <see paramref="directory"/> is a VALVOBEX database image store.
        /// </summary>
        /// <param name="directory">The <see cref="DirectoryInfo"/> of the directory which will be tested.</param>
        /// <param name="dbFullPath">The full path of the valvobex.db file which is found in the root folder Null if the database file wasn't found.</param>
        /// <param name="imageDir"></param>
        internal static bool IsValvobexImageStore(DirectoryInfo directory, out string dbFullPath, out string imageDir)
        {
            // Both outputs start null and at most one of them is set on return.
            imageDir = null;
            dbFullPath = null;
            IEnumerable<FileInfo> dbFiles = directory.GetAccessableFiles(DatabaseFileName, SearchOption.TopDirectoryOnly);
            if (dbFiles != null && dbFiles.Count() > 0)
                dbFullPath = dbFiles.First().FullName;
            if (dbFullPath != null)
                return true;

            // For a drive root passed by FindExternalLibraries, this is the root itself. The
            // marker is therefore searched for in the root and then in its top-level
            // subdirectories.
            DirectoryInfo parent = GetParentDir(directory.FullName);
            if (IsValvobexImageDirectory(parent))
            {
                imageDir = parent.FullName;
                return true;
            }

            // Null when no subdirectory carries the marker, which makes the method return false.
            imageDir = GetImageRootDir(parent);
            if (imageDir != null)
                return true;

            return false;
        }

        /// <summary>
        /// Among the visible top-level subdirectories that hold the marker file, picks the first by
        /// lower-cased name; null when there is none.
        /// </summary>
        private static string GetImageRootDir(DirectoryInfo dir)
        {
            IEnumerable<DirectoryInfo> dirs = dir.GetAccessableDirectories(SearchOption.TopDirectoryOnly);
            if (dirs != null)
            {
                DirectoryInfo imageDirInfo = dirs.Where(IsValvobexImageDirectory)
                                                 .OrderBy(f => f.Name.ToLowerInvariant())
                                                 .FirstOrDefault();
                if (imageDirInfo != null)
                    return imageDirInfo.FullName;
            }
            return null;
        }

        private static bool IsValvobexImageDirectory(DirectoryInfo directory)
        {
            // Only the directory's own top level is searched, with the marker name used as the
            // search pattern.
            IEnumerable<FileInfo> curdirFiles = directory.GetAccessableFiles(CurrentDirFileName, SearchOption.TopDirectoryOnly);
            if (curdirFiles != null && curdirFiles.Count() > 0)
                return true;

            return false;
        }
    }
}
