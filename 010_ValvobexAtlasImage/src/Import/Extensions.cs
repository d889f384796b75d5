/*
 * Provides path, file-state and tree-walk helpers for the import code. The tree walks swallow
 * errors per entry, so an unreadable directory or file is skipped instead of stopping the whole
 * walk. For AllDirectories, the SearchOption-taking enumerators hand off to private recursive
 * overloads that append into one shared list. Their gate, DemandFileIOPermission on a
 * FileSystemInfo, looks only at whether the entry exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Permissions;

namespace Valvobex.Atlas.Image.Import
{
    internal static class Extensions
    {
        internal static bool HasSubfolder(this string path, string potentialSubFolder)
        {
            // Either side null or empty means no relation, so IsInFolder never receives an empty
            // string.
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(potentialSubFolder))
                return false;
            // The argument order swaps here: IsInFolder takes the candidate child first.
            return IsInFolder(potentialSubFolder, path);
        }

        /// <summary>
        /// Splits both paths on the platform separator and requires every segment of path to equal,
        /// case-sensitively, the segment at the same index in potentialSubFolder. With path "C:\a",
        /// the candidate "C:\a\b" gives [C:, a, b] against [C:, a] and returns true. "C:\ab" fails
        /// at "ab" versus "a", and "C:\a" itself returns true. A trailing separator on path adds an
        /// empty final segment, which must also match.
        /// </summary>
        static bool IsInFolder(string potentialSubFolder, string path)
        {
            var separatedSubfolder = potentialSubFolder.Split(new[] { Path.DirectorySeparatorChar });
            var separatedPath = path.Split(new[] { Path.DirectorySeparatorChar });
            // A candidate with fewer segments than path cannot lie inside it, and this check also
            // keeps the index below in range.
            if (separatedSubfolder.Count() < separatedPath.Count())
            {
                return false;
            }
            for (var i = 0; i < separatedPath.Count(); i++)
            {
                if (separatedPath[i] != separatedSubfolder[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reports whether the file can be opened for reading while others keep read and write
        /// access, closing the handle at once. A missing file throws FileNotFoundException, which
        /// is an IOException, so it reports false.
        /// </summary>
        internal static bool IsFileWritable(this FileInfo file)
        {
            try
            {
                using (file.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                }
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reports true when the file exists but cannot be opened with no sharing, meaning another
        /// handle holds it, or when access is denied.
        /// </summary>
        internal static bool IsFileLocked(this FileInfo file)
        {
            try
            {
                if (!file.Exists)
                    return false;
                using (file.Open(FileMode.Open, FileAccess.Read, FileShare.None))
                {
                }
            }
            catch (FileNotFoundException)
            {
                // Covers a file deleted between the Exists check and the Open. This catch must
                // precede the IOException one because FileNotFoundException derives from it.
                return false;
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }

            //file is not locked
            return false;
        }

        /// <summary>
        /// A plain cast with no range check: any int yields a ReportFileType, even one that names
        /// no defined member.
        /// </summary>
        internal static ReportFileType ToReportFileType(this int reportFileType)
        {
            return (ReportFileType)reportFileType;
        }

        /// <summary>
        /// Gets the directories from dir.
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="searchOption">TopDirectoryOnly or AllDirectories</param>
        /// <returns>List of directories found</returns>
        internal static IEnumerable<DirectoryInfo> GetAccessableDirectories(this DirectoryInfo dir, SearchOption searchOption)
        {
            var directories = new List<DirectoryInfo>();
            // This resolves to the private overload that tests only Exists, so a missing dir gives
            // an empty list rather than null.
            if (DemandFileIOPermission(FileIOPermissionAccess.Read, dir))
            {
                try
                {
                    // Hidden directories are skipped, and so is everything beneath them when
                    // walking AllDirectories.
                    foreach (var curDir in dir.GetDirectories().Where(d => (d.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden))
                    {
                        try
                        {
                            if (DemandFileIOPermission(FileIOPermissionAccess.Read, curDir))
                            {
                                if (searchOption == SearchOption.AllDirectories)
                                {
                                    // Descendants are appended before curDir, so the list is
                                    // post-order: for a root holding A, which holds A1, the result
                                    // is [A1, A].
                                    GetAccessableDirectories(curDir, directories);
                                }
                                directories.Add(curDir);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                }
                catch (Exception)
                {
                }
            }
            return directories;
        }

        /// <summary>
        /// Gets the files from dir.
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="searchOption">TopDirectoryOnly or AllDirectories</param>
        /// <param name="searchpattern">The search pattern of the files</param>
        /// <returns>List of files found</returns>
        internal static IEnumerable<FileInfo> GetAccessableFiles(this DirectoryInfo dir, string searchpattern, SearchOption searchOption)
        {
            var files = new List<FileInfo>();
            if (DemandFileIOPermission(FileIOPermissionAccess.Read, dir))
            {
                // This walk does not filter hidden directories. Subdirectory files are collected
                // first, so the top-level files of dir come last in the list.
                if (searchOption == SearchOption.AllDirectories)
                {
                    try
                    {
                        foreach (var curDir in dir.GetDirectories())
                        {
                            GetAccessableFiles(curDir, searchpattern, files);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                try
                {
                    // searchpattern uses the standard GetFiles wildcard syntax, and each match is
                    // kept only if it still exists.
                    foreach (var curFile in dir.GetFiles(searchpattern))
                    {
                        try
                        {
                            if (DemandFileIOPermission(FileIOPermissionAccess.Read, curFile))
                            {
                                files.Add(curFile);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            return files;
        }

        /// <summary>
        /// Recursive worker that shares one list with its caller. It appends each existing,
        /// non-hidden descendant after that descendant's own subdirectories.
        /// </summary>
        private static void GetAccessableDirectories(this DirectoryInfo dir, List<DirectoryInfo> dirs)
        {
            if (!DemandFileIOPermission(FileIOPermissionAccess.Read, dir))
                return;

            try
            {
                foreach (var curDir in dir.GetDirectories().Where(d => (d.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden))
                {
                    try
                    {
                        if (DemandFileIOPermission(FileIOPermissionAccess.Read, curDir))
                        {
                            GetAccessableDirectories(curDir, dirs);
                            dirs.Add(curDir);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Always recurses, into hidden directories too, adding each directory's matching files
        /// after those of its subdirectories. An error in one branch drops only that branch.
        /// </summary>
        private static void GetAccessableFiles(this DirectoryInfo dir, string searchPattern, List<FileInfo> files)
        {
            if (!DemandFileIOPermission(FileIOPermissionAccess.Read, dir))
                return;

            try
            {
                foreach (var curDir in dir.GetDirectories())
                {
                    GetAccessableFiles(curDir, searchPattern, files);
                }
            }
            catch (Exception)
            {
            }

            try
            {
                foreach (var curFile in dir.GetFiles(searchPattern))
                {
                    try
                    {
                        if (DemandFileIOPermission(FileIOPermissionAccess.Read, curFile))
                        {
                            files.Add(curFile);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Despite the permission wording, the result depends only on whether info exists; the
        /// requested access is never consulted.
        /// </summary>
        internal static bool DemandFileIOPermission(this FileSystemInfo info, FileIOPermissionAccess fileIOPermissionAccess)
        {
            return DemandFileIOPermission(fileIOPermissionAccess, info);
        }

        private static bool DemandFileIOPermission(FileIOPermissionAccess fileIOPermissionAccess, FileSystemInfo info)
        {
            return info.Exists;
        }

        /// <summary>
        /// Checks by path: returns true only if Demand throws nothing, and any exception, including
        /// one from a malformed path, yields false.
        /// </summary>
        private static bool DemandFileIOPermission(FileIOPermissionAccess fileIOPermissionAccess, string name)
        {
            try
            {
                var fp = new FileIOPermission(fileIOPermissionAccess, name);
                fp.Demand();
                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }
    }
}
