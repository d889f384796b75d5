using System;
using System.Collections.Generic;
using System.IO;

namespace Valvobex.Atlas.Image.Import
{
    /// <summary>
    /// Public entry point for finding camera drives, listing their files and importing them.
    /// </summary>
    public class CameraImport
    {
        /// <summary>
        /// Returns the drives of all found cameras and memory cards
        /// </summary>
        /// <returns>A list of connected cameras.</returns>
        public List<string> FindCameraLibraries()
        {
            var camInfoList = new List<string>();
            // Only drives recognised as an image store are returned. Drive names may be empty
            // strings if the drive info fails.
            var list = ExternalLibraryInfo.FindExternalLibraries();
            foreach (var extLibInfo in list)
            {
                camInfoList.Add(extLibInfo.DriveName);
            }
            return camInfoList;
        }

        /// <summary>
        /// GetImages is the method that is called to search for supported files.
        /// </summary>
        /// <returns>A list of found files.</returns>
        public List<FileInfo> GetImages(string path, Action<FileInfo[]> fileAction, Func<bool> isCancellationPending)
        {
            var cam = new ExternalCamera(path);
            return cam.Populate(fileAction, isCancellationPending);
        }

        /// <summary>
        /// StartImport is the method that is called to consider the import of external images to the local harddrive.
        /// </summary>
        /// <exception cref="System.IO.FileNotFoundException">Thrown when any error occured during import of files.</exception>
        /// <exception cref="System.IO.DirectoryNotFoundException">Thrown when any error occured during import of files</exception>
        /// <exception cref="System.ArgumentNullException">Thrown when any error occured during import of files</exception>
        /// <exception cref="Valvobex.Atlas.Image.Import.FileAlreadyImportedException">Thrown when any error occured during import of files</exception>
        public bool StartImport(List<FileInfo> pathsList, string DestPath, bool moveFiles, Func<bool> isCancellationPending, bool overwrite = false)
        {
            // Each call builds a new StartImport, so no rollback state carries over between
            // imports. Failures are rethrown as the exceptions documented above.
            var fileImport = new StartImport(pathsList, DestPath);
            return fileImport.Import(isCancellationPending, moveFiles, overwrite);
        }
    }
}
