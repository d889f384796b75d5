/*
 * Manages a package by extracting its injected parts into a per-instance temporary folder, working
 * on those files, and writing them back into the package on Store. Each file appears in the folder
 * as a contents file named by its id plus a JSON FileState named <id>_FS. CheckReady creates the
 * folder and extracts lazily on first use, and Read, Write, CopyToFile and Store go through it.
 * Cleanup empties the folder and makes the next call extract again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Newtonsoft.Json;

namespace Valvobex.Atlas.DocXEngine.Containers
{
    public class PackageContainer : IPackageContainer
    {
        /// <summary>
        /// A new GUID per instance; it also names the temp folder and the default CopyToFile
        /// folder, so instances do not share files.
        /// </summary>
        private readonly string id = IdHelpers.GenerateNewGuid();
        protected string packagePath;
        private ReportState reportState;
        /// <summary>
        /// True only after ExtractAll has succeeded through CheckReady, and reset by Cleanup.
        /// </summary>
        private bool isReady;               
        protected string tempFolder;

        public PackageContainer(string packagePath = null)
        {
            this.packagePath = packagePath;
        }
        
        public string Id
        {
            get { return id; }
        }
        
        /// <summary>
        /// Caches the state in reportState. It is first looked up with ReportState.FromContainer;
        /// only when that yields nothing and createIfNotExists is true is a new state made, stamped
        /// with this container's Id and the current UTC time. With createIfNotExists false and no
        /// state found, null is returned and the lookup is repeated on the next call.
        /// </summary>
        public ReportState GetReportState(bool createIfNotExists = true)
        {
            if (reportState == null)
            {
                reportState = ReportState.FromContainer(this);
            }

            if (!createIfNotExists && reportState == null)
            {
                return null;
            }

            if (reportState == null)
            {
                reportState = new ReportState
                {
                    Id = Id,
                    LastChangeUtc = DateTime.UtcNow
                };

                reportState.ApplyContainer(this);
            }

            return reportState;
        }

        /// <summary>
        /// Makes sure fileState.DiskPath names an existing file. An existing DiskPath is kept;
        /// otherwise the extracted contents file in the temp folder is used, unless it is missing
        /// or forceWrite is set, in which case the contents are copied out through CopyToFile and
        /// DiskPath becomes null if that copy returns null.
        /// </summary>
        public void EnsureOnDisk(FileState fileState, bool forceWrite = false)
        {
            var diskPath = fileState.DiskPath;

            if (!String.IsNullOrWhiteSpace(diskPath) && File.Exists(diskPath))
            {
                return;
            }

            var tempFilePath = Path.Combine(tempFolder, fileState.Id);

            if (!File.Exists(tempFilePath) || forceWrite)
            {
                var copiedPath = CopyToFile(fileState.Id);
                fileState.DiskPath = copiedPath;
            }
            else
            {
                fileState.DiskPath = tempFilePath;
            }
        }

        /// <summary>
        /// Creates ReportStates/&lt;Id&gt; under the reporting data path; CreateDirectory also
        /// succeeds when the folder exists, so a retry after a failed extraction reuses it.
        /// </summary>
        protected virtual string CreateTempFolder()
        {
            var dataPath = IOHelpers.GetReportingDataPath();
            var tempFolder = Path.Combine(dataPath, "ReportStates", Id);
            Directory.CreateDirectory(tempFolder);

            return tempFolder;
        }

        /// <summary>
        /// Deletes injected parts directly in the package file, leaving the temp folder as it is;
        /// the package must open for read and write.
        /// </summary>
        public virtual bool Clear()
        {
            var package = global::System.IO.Packaging.Package.Open(packagePath, FileMode.Open, FileAccess.ReadWrite);

            var partList = package.GetParts().Where(x => x.ContentType == PackageHelpers.InjectionContentType).ToList();

            foreach (var part in partList)
            {
                PackageHelpers.DeletePartPriv(package, part.Uri);
            }

            package.Close();

            return true;
        }
        
        protected virtual bool ExtractAll(string actualPackagePath = null)
        {
            if (String.IsNullOrWhiteSpace(actualPackagePath))
            {
                actualPackagePath = packagePath;
            }

            if (String.IsNullOrWhiteSpace(actualPackagePath))
            {
                return true;
            }

            string errorPrefix = typeof (PackageContainer).Name + ": ExtractAll: ";

            // A missing or locked package makes extraction fail, which leaves the container not
            // ready.
            if (!PackageHelpers.CheckIfExistsAndNotLocked(errorPrefix, actualPackagePath, false))
            {
                return false;
            }

            var package = global::System.IO.Packaging.Package.Open(actualPackagePath, FileMode.Open, FileAccess.Read);

            // Only parts with the injection content type are extracted; other parts of the package
            // are ignored.
            var partList = package.GetParts().Where(x => x.ContentType == PackageHelpers.InjectionContentType).ToList();

            foreach (var part in partList)
            {
                // Path.GetFileNameWithoutExtension drops the folders of the part URI and any
                // extension, and the rest becomes the temp file name.
                var sPath = Path.GetFileNameWithoutExtension(part.Uri.ToString());
                var targetPath = Path.Combine(tempFolder, sPath);

                using (var stream = part.GetStream())
                {
                    using (var fileStream = new FileStream(targetPath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                    {
                        stream.CopyTo(fileStream);
                    }
                }
            }

            package.Close();

            return true;
        }


        /// <summary>
        /// Creates the temp folder and extracts the package on the first call, then answers from
        /// isReady. A failed extraction leaves isReady false, so the next call tries again.
        /// </summary>
        protected bool CheckReady()
        {
            if (isReady)
            {
                return true;
            }

            tempFolder = CreateTempFolder();
            isReady = ExtractAll();

            return isReady;
        }

        /// <summary>
        /// Writes one file's contents to targetPath via the virtual Read, so a derived Read decides
        /// where the bytes come from. Without targetPath the file goes to a per-container temp
        /// folder named after Id. Returns the path, or null when not ready or the file is unknown.
        /// </summary>
        public virtual string CopyToFile(string fileId, string targetPath = null)
        {
            if (!CheckReady())
            {
                return null;
            }

            if (targetPath == null)
            {
                var containerFolder = IOHelpers.GetTempFolder("Container", Id);
                targetPath = Path.Combine(containerFolder, fileId);
            }

            FileState fileState = null;

            using (var stream = new FileStream(targetPath, FileMode.Create, FileAccess.ReadWrite))
            {
                fileState = Read(fileId, stream);

                if (fileState == null)
                {
                    return null;
                }
            }

            // Applied after the using block has closed the stream, so no buffered write lands
            // after the times are set.
            if (fileState != null)
            {
                PackageHelpers.ApplyFileTimes(fileState, targetPath);
            }

            return targetPath;
        }

        /// <summary>
        /// Returns the FileState parsed from &lt;id&gt;_FS, or null if that file is absent.
        /// Contents are copied to targetStream only when a stream is given and the contents file
        /// exists; a missing contents file still returns the state with nothing written.
        /// </summary>
        public virtual FileState Read(string fileId, Stream targetStream = null)
        {
            if (!CheckReady())
            {
                return null;
            }
            
            var fileStatePath = Path.Combine(tempFolder, fileId + "_FS");
            
            if (!File.Exists(fileStatePath))
            {
                return null;
            }

            FileState result = null;

            var serializer = JsonHelper.CreateSerializer();

            using (var fsReader = new StreamReader(fileStatePath))
            {
                result = (FileState) serializer.Deserialize(fsReader, typeof (FileState));
            }

            if (targetStream != null)
            {                
                var contentsPath = Path.Combine(tempFolder, fileId);

                if (File.Exists(contentsPath))
                {
                    using (var input = File.OpenRead(contentsPath))
                    {
                        input.CopyTo(targetStream);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a FileState from a file on disk, attaches it to this container and stores it
        /// through the virtual Write; returns null if the path is blank, the state can't be built
        /// or the write fails.
        /// </summary>
        public FileState Add(string sourceFilePath, string newFileId = null)
        {
            if (String.IsNullOrWhiteSpace(sourceFilePath))
            {
                return null;
            }

            var fileState = FileState.FromFile(sourceFilePath, false, newFileId);

            if (fileState == null)
            {
                return null;
            }
            
            fileState.ParentContainer = this;

            bool added = false;

            using (var stream = File.OpenRead(sourceFilePath))
            {
                added = Write(fileState, stream);
            }

            if (!added)
            {
                return null;
            }

            return fileState;
        }

        public FileState Add(FileInfo fileInfo, Stream sourceStream, string newFileId = null)
        {
            if (fileInfo == null || sourceStream == null)
            {
                return null;
            }

            var fileState = FileState.FromFileInfo(fileInfo, newFileId);

            if (fileState == null)
            {
                return null;
            }

            fileState.ParentContainer = this;

            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            var delegateCreatingFileState = CreatingFileState;

            if (delegateCreatingFileState != null)
            {
                // Handlers see the FileState before Write, so any changes they make to it are what
                // gets written.
                delegateCreatingFileState(this, new FileStateCreatingEventArgs()
                {
                    FileState = fileState
                });
            }

            bool added = Write(fileState, sourceStream);

            if (!added)
            {
                return null;
            }

            return fileState;
        }

        // ReSharper disable once MemberCanBeProtected.Global
        public event EventHandler<FileStateCreatingEventArgs> CreatingFileState;


        /// <summary>
        /// Needs readiness and non-null arguments; the layout written in the folder is left to
        /// PackageHelpers.WriteToFolder.
        /// </summary>
        public virtual bool Write(FileState file, Stream sourceStream)
        {
            if (!CheckReady())
            {
                return false;
            }

            if (file == null || sourceStream == null)
            {
                return false;
            }

            return PackageHelpers.WriteToFolder(tempFolder, file, sourceStream);
        }

        /// <summary>
        /// Deletes the state and contents files of one id from the temp folder, each in its own try
        /// so a failure with one still attempts the other. Errors are only logged and the result is
        /// always true.
        /// </summary>
        public virtual bool Remove(FileState file)
        {                   
            // delete file state

            try
            {
                var fileStatePath = Path.Combine(tempFolder, file.Id + "_FS");

                if (File.Exists(fileStatePath))
                {
                    File.Delete(fileStatePath);
                }
            }
            catch (Exception exception)
            {
                Log.Exception(exception, null);
            }

            // delete data

            try
            {
                var contentsPath = Path.Combine(tempFolder, file.Id);

                if (File.Exists(contentsPath))
                {
                    File.Delete(contentsPath);
                }
            }
            catch (Exception exception)
            {
                Log.Exception(exception, null);
            }

            return true;
        }

        /// <summary>
        /// Writes every file in the temp folder back into the package at targetPackagePath, or
        /// packagePath when none is given. A container created without a path adopts the first
        /// target as its own. Files are grouped into pairs by id and each pair becomes two parts;
        /// the first pair that fails to store ends the call with false.
        /// </summary>
        public virtual bool Store(string targetPackagePath = null, Action progressReport = null)
        {
            if (!CheckReady())
            {
                return false;
            }

            if (String.IsNullOrWhiteSpace(targetPackagePath))
            {
                targetPackagePath = packagePath;
            }

            if (!String.IsNullOrWhiteSpace(targetPackagePath) && String.IsNullOrWhiteSpace(packagePath))
            {
                packagePath = targetPackagePath;
            }

            string errorPrefix = typeof (PackageContainer).Name + ": Commit: ";

            if (!PackageHelpers.CheckIfNotLocked(errorPrefix, targetPackagePath, false))
            {
                return false;
            }

            var filesMap = new Dictionary<string, FilesPair>();

            // The name without a trailing "_FS" is the shared id that pairs "<id>" with "<id>_FS".
            var tempPaths = Directory.GetFiles(tempFolder);

            foreach (var tempPath in tempPaths)
            {
                var tempFileNameExtension = Path.GetFileNameWithoutExtension(tempPath);
                var isStateFile = tempFileNameExtension.EndsWith("_FS", StringComparison.Ordinal);
                // For abc_FS the length minus 3 gives abc, the same key as the contents file abc.
                var tempFileName = isStateFile ? tempFileNameExtension.Substring(0, tempFileNameExtension.Length - 3) : tempFileNameExtension;

                FilesPair filesPair = null;

                if (!filesMap.TryGetValue(tempFileName, out filesPair))
                {
                    filesPair = new FilesPair
                    {
                        Id = tempFileName
                    };

                    filesMap[tempFileName] = filesPair;
                }

                // Only names ending in "_FS" count as state;
                // everything else is taken as contents.
                if (isStateFile)
                {
                    filesPair.StatePath = tempPath;
                }
                else
                {
                    filesPair.ContentsPath = tempPath;
                }
            }

            int progress = 0;

            int progressOffset = 0;

            // Progress counts pairs, not files, so abc and abc_FS together advance it by one step.
            int progressMax = filesMap.Values.Count;

            using (var package = global::System.IO.Packaging.Package.Open(targetPackagePath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                foreach (var filesPair in filesMap.Values)
                {
                    var partUri = PackageHelpers.CreatePartUri(filesPair.Id);

                    bool stateStored = PackageHelpers.StoreOne(package, filesPair.StatePath, filesPair.Id + "_FS", errorPrefix, targetPackagePath);

                    bool contentsStored = PackageHelpers.StoreOne(package, filesPair.ContentsPath, filesPair.Id, errorPrefix, targetPackagePath);

                    if (!stateStored || !contentsStored)
                    {
                        // Returning here leaves the using block to dispose the package; pairs
                        // stored before the failure are not undone.
                        return false;
                    }

                    ProgressHelpers.Advance(ref progress, progressOffset, progressMax, progressReport);

                    progressOffset++;
                }

                // Close the package
                package.Close();
            }

            return true;
        }

        /// <summary>
        /// Empties the temp folder and clears isReady, so the next CheckReady extracts the package
        /// afresh and changes not yet stored are lost.
        /// </summary>
        public virtual void Cleanup()
        {
            IOHelpers.ClearFolder(tempFolder, false);
            isReady = false;
        }

        // local helper class
        private class FilesPair
        {
            public string Id { get; set; }

            /// <summary>
            /// Null when the folder holds only the contents file for this id; ContentsPath is
            /// likewise null when only the state file exists.
            /// </summary>
            public string StatePath { get; set; }

            public string ContentsPath { get; set; }
        }
    }
}
