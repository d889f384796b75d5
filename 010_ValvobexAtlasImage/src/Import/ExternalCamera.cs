using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Valvobex.Atlas.Image.Import
{
    /// <summary>
    /// Lists supported files under one root folder, optionally recursing through subfolders.
    /// </summary>
    internal class ExternalCamera
    {
        /// <summary>
        /// A new list is built on each get, so callers cannot change the shared set. Each extension
        /// costs a separate directory listing in GetFilesForDirectory.
        /// </summary>
        internal IEnumerable<string> SupportedExtensions
        {
            get
            {
                return new List<string>
                {
                    ".bmp",
                    ".fff",
                    ".bgm",
                    ".csq",
                    ".jpg",
                    ".mp4",
                    ".seq",
                    ".jpeg",
                    ".avi",
                    ".fcf",
                    ".img",
                    ".mpeg",
                    ".ppm",
                    ".dpx",
                    ".mpg",
                    ".gan",
                    ".crs",
                    ".pdf",
                    ".repx",
                    ".doc",
                    ".docx"
                };
            }
        }

        private readonly string _imageFolder = "";

        internal ExternalCamera(string imageFolder)
        {
            _imageFolder = imageFolder;
        }
        Func<bool> _cancellationPending;
        /// <summary>
        /// Stores the cancellation callback for ReadFiles and returns what was found even when the
        /// walk is cancelled early.
        /// </summary>
        internal List<FileInfo> Populate(Action<FileInfo[]> fileAction, Func<bool> isCancellationPending)
        {
            _cancellationPending = isCancellationPending;
            return ReadFiles(fileAction);
        }

        private List<FileInfo> ReadFiles(Action<FileInfo[]> fileAction)
        {
            return ForEachFile(_imageFolder, true, fileAction, _cancellationPending);
        }

        /// <summary>
        /// Reads all files for all <see paramref="fileExtensions"/> from the given directory. 
        /// The found files are returned
        /// </summary>
        /// <param name="path">The directory from which the files are being read.</param>
        /// <param name="recursive">Read files from all subdirectories.</param>
        /// <param name="fileExtensions">The extensions of the files which are being read.
        /// If null, every supported file is being read.</param>
        /// <param name="fileAction">The method which is called after all files in the given directory are read.</param>
        /// <param name="isCancellationPending"></param>
        /// <returns>The found files</returns>
        internal List<FileInfo> ForEachFile(string path, bool recursive, Action<FileInfo[]> fileAction, Func<bool> isCancellationPending, IEnumerable<string> fileExtensions = null)
        {
            var files = new List<FileInfo>();

            var dirInfo = new DirectoryInfo(path);

            // Index top-level files
            GetFilesForDirectory(dirInfo, files, fileExtensions);

            // Cancellation is checked only after each whole directory is scanned. On cancellation
            // fileAction is never called, but the partial list is still returned.
            if (recursive)
            {
                // Index files in all subdirectories
                var dirs = dirInfo.GetAccessableDirectories(SearchOption.AllDirectories);
                foreach (var dir in dirs)
                {
                    GetFilesForDirectory(dir, files, fileExtensions);

                    if (isCancellationPending != null && isCancellationPending.Invoke())
                    {
                        return files;
                    }
                }
            }
            if (isCancellationPending != null && isCancellationPending.Invoke())
            {
                return files;
            }
            // fileAction runs once, with a snapshot of everything found. It throws if fileAction
            // is null.
            fileAction.Invoke(files.ToArray());
            return files;
        }

        /// <summary>
        /// Get the files with the given extension from a directory.
        /// </summary>
        /// <param name="dir">The directory whose files will be returned.</param>
        /// <param name="fileInfos"></param>
        /// <param name="fileExtensions"></param>
        internal void GetFilesForDirectory(DirectoryInfo dir, List<FileInfo> fileInfos, IEnumerable<string> fileExtensions = null)
        {
            if (dir == null)
                return;
            if (!dir.Exists)
                return;
            if (fileExtensions == null)
                fileExtensions = SupportedExtensions;
            // Each extension is listed separately. Patterns that overlap, such as "*.jpg" and
            // "*.jpeg", can list the same file twice if both match it.
            foreach (var ext in fileExtensions)
            {
                try
                {
                    // add FileInfo objects
                    fileInfos.AddRange(dir.GetAccessableFiles("*" + ext, SearchOption.TopDirectoryOnly).ToList());
                }
                catch (UnauthorizedAccessException)
                {
                    //No read permission for directory
                }
            }
        }
    }
}
