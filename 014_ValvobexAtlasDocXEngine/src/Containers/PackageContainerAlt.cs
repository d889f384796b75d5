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
    /// <summary>
    /// Package container for files. This container can hold any number of files
    /// and persist them in an OPC file. All files are stored inside by their ID,
    /// and the state of each file is stored into a corresponding part in the
    /// package. Files are worked on in a temp folder and written to the package on storing.
    /// </summary>
    public class PackageContainerAlt : IPackageContainer
    {
        #region attributes
        /// <summary>
        /// The path where this package resides.
        /// </summary>
        protected string PackagePath;

        /// <summary>
        /// This container's ID.
        /// </summary>
        private string id = IdHelpers.GenerateNewGuid();

        /// <summary>
        /// The files extracted into the temp folder.
        /// </summary>
        private List<string> extractedFiles = new List<string>();

        /// <summary>
        /// This container's report state.
        /// </summary>
        private ReportState reportState;

        /// <summary>
        /// Set once by CheckReady, after which tempFolder is the working folder for every read and
        /// write.
        /// </summary>
        private bool isReady = false;
        protected string tempFolder;
        #endregion

        public string Id
        {
            get
            {
                return id;
            }
        }

        #region constructor
        public PackageContainerAlt(string packagePath = null)
        {
            PackagePath = packagePath;
        }
        #endregion

        /// <summary>
        /// Loads the state from the package on first use, and creates and attaches a new one only
        /// when none is found and createIfNotExists is true.
        /// </summary>
        public ReportState GetReportState(bool createIfNotExists = true)
        {
            if (reportState == null)
            {
                // We have to check if one exists in the package already.
                reportState = ReportState.FromContainer(this);
            }
            // With createIfNotExists false, a missing state yields null and nothing is created or
            // cached.
            if (!createIfNotExists && reportState == null)
            {
                return null;
            }
            if (reportState == null)
            {
                reportState = new ReportState() { Id = this.Id, LastChangeUtc = DateTime.UtcNow };
                reportState.ApplyContainer(this);
            }
            return reportState;
        }

        /// <summary>
        /// Sets fileState.DiskPath to an existing file, extracting from the package or copying from
        /// the temp folder only when needed; forceWrite re-extracts even if the temp copy exists.
        /// </summary>
        public void EnsureOnDisk(FileState fileState, bool forceWrite = false)
        {
            if (!String.IsNullOrWhiteSpace(fileState.DiskPath) && File.Exists(fileState.DiskPath))
            {
                return; // It is all good!
            }
            // The data file in the temp folder is named by the bare ID, with no extension.
            string shITHasToBeAnImage = Path.Combine(tempFolder, fileState.Id);
            if (!File.Exists(shITHasToBeAnImage) || forceWrite)
            {
                // Extract it from ourself if we must (We don't want to extract everything, for memory reasons.)
                bool success = ExtractOne(fileState.Id, null);
                if (!success)
                {
                    // We couldn't extract it from the package, so let's copy it to the temp folder from our own state.
                    var targetPath = CopyToFile(fileState.Id);
                    fileState.DiskPath = targetPath;
                    return;
                }
                // At this point, we're good. Let's just set it accordingly.
                fileState.DiskPath = shITHasToBeAnImage;
                return;
            }
            fileState.DiskPath = shITHasToBeAnImage;
            // Otherwise, all is well.
        }

        /// <summary>
        /// Uses one folder per container ID under the reporting data path, so containers do not
        /// share temp files.
        /// </summary>
        protected virtual string CreateTempFolder()
        {
            string reportingDataPath = IOHelpers.GetReportingDataPath();
            string finalTempFolder = Path.Combine(reportingDataPath, Constants.VALVOBEXReportStateSubFolder, Id);
            Directory.CreateDirectory(finalTempFolder);
            return finalTempFolder;
        }

        /// <summary>
        /// Clears the package part, which removes all files from it.
        /// </summary>
        /// <returns>Whether the clearing succeeded.</returns>
        public virtual bool Clear()
        {
            // Opens the package itself rather than the temp folder, so files already extracted
            // stay on disk; only parts of the injection content type are deleted.
            Package package = Package.Open(PackagePath, FileMode.Open, FileAccess.ReadWrite);
            List<PackagePart> allPartsToDestroy = (from x in package.GetParts() where x.ContentType == PackageHelpers.InjectionContentType select x).ToList();
            foreach(PackagePart part in allPartsToDestroy)
            {
                PackageHelpers.DeletePartPriv(package, part.Uri);
            }
            package.Flush();
            package.Close();
            return true;
        }

        /// <summary>
        /// A state part is named with an "_FS" suffix, so "ABC_FS" and "ABC" both match ID "ABC";
        /// matching ignores case.
        /// </summary>
        protected static bool MatchesFileId(Uri uri, string fileId)
        {
            string uriString = uri.ToString();
            string uriWithoutExtension = Path.GetFileNameWithoutExtension(uriString);
            if (uriWithoutExtension.EndsWith("_FS"))
            {
                // Drops three characters, the underscore and "FS".
                uriWithoutExtension = uriWithoutExtension.Substring(0, uriWithoutExtension.Length - 1 - "FS".Length);
            }
            return string.Equals(uriWithoutExtension, fileId, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Extracts all injected files into the temp folders.
        /// </summary>
        /// <returns>Status.</returns>
        public virtual bool ExtractAll(string actualPackagePath = null)
        {
            if (string.IsNullOrWhiteSpace(actualPackagePath))
            {
                actualPackagePath = PackagePath;
            }
            // With no package path there is nothing to extract, and this counts as success.
            if (string.IsNullOrWhiteSpace(actualPackagePath))
            {
                return true;
            }
            string msg = $"{ (typeof(PackageContainer).Name) }: ExtractAll: ";
            if (!PackageHelpers.CheckIfExistsAndNotLocked(msg, actualPackagePath, false))
            {
                return false;
            }
            if (!CheckReady())
            {
                return false;
            }
            Package package = Package.Open(actualPackagePath, FileMode.Open, FileAccess.Read);
            // Every injected part is written to the temp folder, overwriting any file with the
            // same name.
            List<PackagePart> allPartsToExtract = (from x in package.GetParts() where x.ContentType == PackageHelpers.InjectionContentType select x).ToList();
            foreach (var part in allPartsToExtract)
            {
                string justTheName = Path.GetFileNameWithoutExtension(part.Uri.ToString());
                string targetPath = Path.Combine(tempFolder, justTheName);
                using (var partStream = part.GetStream())
                {
                    using (var targetStream = new FileStream(targetPath, FileMode.Create, FileAccess.ReadWrite))
                    {
                        partStream.CopyTo(targetStream);
                        extractedFiles.Add(targetPath);
                    }
                }
            }
            package.Close();
            return true;
        }

        /// <summary>
        /// Extracts a single, supposedly injected file into the temp folders.
        /// The response code indicates whether or not this truly happened.
        /// </summary>
        /// <returns>Response code.</returns>
        protected virtual bool ExtractOne(string fileId, string actualPackagePath = null)
        {
            if (string.IsNullOrWhiteSpace(actualPackagePath))
            {
                actualPackagePath = PackagePath;
            }
            // As in ExtractAll, no package path counts as success, so callers then look for the
            // file in the temp folder.
            if (string.IsNullOrWhiteSpace(actualPackagePath))
            {
                return true;
            }
            string msg = $"{ (typeof(PackageContainerAlt).Name) }: ExtractOne: ";
            if (!PackageHelpers.CheckIfExistsAndNotLocked(msg, actualPackagePath, true))
            {
                return false;
            }
            // Let's open the package.
            using (var stream = new FileStream(actualPackagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                Package package = Package.Open(stream, FileMode.Open, FileAccess.Read);
                var injectedParts = package.GetParts().Where(x => x.ContentType == PackageHelpers.InjectionContentType);
                // Can match both the data part and the "_FS" state part of one ID; no match still
                // returns true.
                List<PackagePart> allPartsToExtract = injectedParts.Where(x => MatchesFileId(x.Uri, fileId)).ToList();
                foreach (var part in allPartsToExtract)
                {
                    string justTheName = Path.GetFileNameWithoutExtension(part.Uri.ToString());
                    string targetPath = Path.Combine(tempFolder, justTheName);
                    using (var partStream = part.GetStream())
                    {
                        using (var targetStream = new FileStream(targetPath, FileMode.Create, FileAccess.ReadWrite))
                        {
                            partStream.CopyTo(targetStream);
                            extractedFiles.Add(targetPath);
                        }
                    }
                }
                package.Close();
            }
            return true;
        }

        /// <summary>
        /// Creates the temp folder lazily on first use; later calls reuse it.
        /// </summary>
        protected bool CheckReady()
        {
            if (isReady)
            {
                return true;
            }
            tempFolder = CreateTempFolder();
            isReady = true;
            return isReady;
        }

        public virtual string CopyToFile(string fileId, string targetPath = null)
        {
            if (!CheckReady())
            {
                return null;
            }
            if (targetPath == null)
            {
                // This local shadows the field, so the default target lies in a separate
                // "Container" temp folder, not the working folder.
                string tempFolder = IOHelpers.GetTempFolder("Container", Id);
                targetPath = Path.Combine(tempFolder, fileId);
            }
            FileState fileState = null;
            // The target file is created before the state is known, so a missing ID leaves an
            // empty file behind and returns null.
            using (var stream = new FileStream(targetPath, FileMode.Create, FileAccess.ReadWrite))
            {
                fileState = this.Read(fileId, stream);
                if (fileState == null)
                {
                    return null;
                }
            }
            if (fileState != null)
            {
                // Copies the stored file times onto the written copy.
                PackageHelpers.ApplyFileTimes(fileState, targetPath);
            }
            return targetPath;
        }

        /// <summary>
        /// Reads a file and its state from this container into a stream and returns that file's state.
        /// </summary>
        /// <param name="fileId">The ID of the file in this container.</param>
        /// <param name="targetStream">The stream to write the file's data into, or NULL if no data should be written.</param>
        /// <returns>That file's state, or NULL if no such file exists.</returns>
        public virtual FileState Read(string fileId, Stream targetStream = null)
        {
            if (!CheckReady())
            {
                return null;
            }
            // The state sits beside the data as "<id>_FS"; when it is absent, the package is tried
            // first.
            string stateSourcePath = Path.Combine(tempFolder, fileId + "_FS");
            if (!File.Exists(stateSourcePath))
            {
                // Try extracting it.
                bool isGoodAttempt = ExtractOne(fileId);
                if (!isGoodAttempt || !File.Exists(stateSourcePath))
                {
                    return null; // It just doesn't exist.
                }
            }
            // Now extract the file state.
            FileState fileState = null;
            JsonSerializer serializer = JsonHelper.CreateSerializer();
            using (StreamReader reader = new StreamReader(stateSourcePath))
            {
                fileState = (FileState)serializer.Deserialize(reader, typeof(FileState));
            }
            // When the data file is missing, the state is still returned and the stream stays
            // unwritten.
            if (targetStream != null)
            {
                // Also read the data.
                string dataSource = Path.Combine(tempFolder, fileId);
                if (File.Exists(dataSource))
                {
                    using (var streamIn = File.OpenRead(dataSource))
                    {
                        streamIn.CopyTo(targetStream);
                    }
                }
            }
            return fileState;
        }

        /// <summary>
        /// Adds a file from disk, with a new state, to this container.
        /// </summary>
        /// <param name="sourceFilePath">The path of the file to add.</param>
        /// <param name="newFileId">The ID to give the file, or NULL to create one.</param>
        /// <returns>The new file's state, or NULL if adding failed.</returns>
        public FileState Add(string sourceFilePath, string newFileId = null)
        {
            if (string.IsNullOrWhiteSpace(sourceFilePath))
            {
                return null;
            }
            FileState fileState = FileState.FromFile(sourceFilePath, false, newFileId);
            if (fileState == null)
            {
                return null;
            }
            // The parent is set before the event is raised, so handlers see the owning container.
            fileState.ParentContainer = this;
            {
                CreatingFileState?.Invoke(this, new FileStateCreatingEventArgs() { FileState = fileState });
            }

            bool result = false;
            // The data is written only to the temp folder; it reaches the package on Store.
            using (var stream = new FileStream(sourceFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                result = Write(fileState, stream);
            }
            if (!result)
            {
                return null;
            }
            return fileState;
        }

        public event EventHandler<FileStateCreatingEventArgs> CreatingFileState;

        public FileState Add(FileInfo fileInfo, Stream sourceStream, string newFileId = null)
        {
            if (fileInfo == null || sourceStream == null)
            {
                return null;
            }
            FileState fileState = FileState.FromFileInfo(fileInfo, newFileId);
            if (fileState == null)
            {
                return null;
            }
            fileState.ParentContainer = this;
            {
                CreatingFileState?.Invoke(this, new FileStateCreatingEventArgs() { FileState = fileState });
            }
            bool result = Write(fileState, sourceStream);
            if (!result)
            {
                return null;
            }
            return fileState;
        }

        /// <summary>
        /// Writes a file and its state from a stream into this container.
        /// </summary>
        /// <param name="file">The file state to revise.</param>
        /// <param name="sourceStream">The stream to read the file's data from, or NULL if no data should be read.</param>
        /// <returns>Whether writing was successful.</returns>
        public virtual bool Write(FileState file, Stream sourceStream)
        {
            if (!CheckReady() || file == null || sourceStream == null)
            {
                return false;
            }
            return PackageHelpers.WriteToFolder(tempFolder, file, sourceStream);
        }

        /// <summary>
        /// Deletes from the temp folder only; each deletion is logged on failure without stopping
        /// the other, and the result is always true.
        /// </summary>
        public virtual bool Remove(FileState file)
        {
            // We have to remove its file state and its contents.
            try
            {
                string fileStatePath = Path.Combine(tempFolder, file.Id + "_FS");
                if (File.Exists(fileStatePath))
                {
                    File.Delete(fileStatePath);
                }
                if (extractedFiles.Contains(fileStatePath))
                {
                    extractedFiles.Remove(fileStatePath);
                }
            }
            catch (Exception ex)
            {
                Valvobex.Atlas.DocXEngine.Maintenance.Log.Exception(ex);
            }
            try
            {
                string fileContentsPath = Path.Combine(tempFolder, file.Id);
                if (File.Exists(fileContentsPath))
                {
                    File.Delete(fileContentsPath);
                }
                if (extractedFiles.Contains(fileContentsPath))
                {
                    extractedFiles.Remove(fileContentsPath);
                }
            }
            catch (Exception ex)
            {
                Valvobex.Atlas.DocXEngine.Maintenance.Log.Exception(ex);
            }
            return true;
        }

        class FilesPair
        {
            public string Id { get; set; }
            public string StatePath { get; set; }
            public string ContentsPath { get; set; }
        }

        public virtual bool Store(string targetPackagePath = null, Action progressReport = null)
        {
            if (!CheckReady())
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(targetPackagePath))
            {
                targetPackagePath = PackagePath;
            }
            if (!string.IsNullOrWhiteSpace(targetPackagePath) && string.IsNullOrWhiteSpace(PackagePath))
            {
                PackagePath = targetPackagePath;
            }
            string msg = $"{ (typeof(PackageContainerAlt).Name) }: Commit: ";
            if (!PackageHelpers.CheckIfNotLocked(msg, targetPackagePath))
            {
                return false;
            }
            // First, create all file parts.
            Dictionary<string /* ID */, FilesPair> filePairs = new Dictionary<string, FilesPair>();
            foreach (var file in Directory.GetFiles(tempFolder))
            {
                string justTheName = Path.GetFileNameWithoutExtension(file);
                // Assumes every temp file name starts with a 32-character ID; a shorter name makes
                // Substring throw.
                string id = justTheName.Substring(0, 32);
                FilesPair pair = null;
                if (!filePairs.TryGetValue(id, out pair))
                {
                    pair = new FilesPair() { Id = id };
                    filePairs[id] = pair;
                }
                // A name longer than the ID and containing "FS" is taken as the state file;
                // anything else is the data.
                if (justTheName.Length > 32 && justTheName.Contains("FS"))
                {
                    pair.StatePath = file;
                }
                else
                {
                    pair.ContentsPath = file;
                }
            }
            {
                int progress = 0;
                int index = 0;
                int maxProgress = filePairs.Values.Count;
                // OpenOrCreate creates the package when it does not exist yet.
                Package targetPackage = Package.Open(targetPackagePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                foreach (var pair in filePairs.Values)
                {
                    var uri = PackageHelpers.CreatePartUri(pair.Id);
                    bool success = false;
                    // A missing or failed half is logged and skipped, and Store still returns
                    // true.
                    if (!string.IsNullOrWhiteSpace(pair.StatePath))
                    {
                        success = PackageHelpers.StoreOne(targetPackage, pair.StatePath, pair.Id + "_FS", msg, targetPackagePath);
                    }
                    if (!success)
                    {
                        Valvobex.Atlas.DocXEngine.Maintenance.Log.Message($"{msg}Failed to store state for file with ID: {pair.Id}");
                    }
                    bool contentsStored = false;
                    if (!string.IsNullOrWhiteSpace(pair.ContentsPath))
                    {
                        contentsStored = PackageHelpers.StoreOne(targetPackage, pair.ContentsPath, pair.Id, msg, targetPackagePath);
                    }
                    if (!contentsStored)
                    {
                        Valvobex.Atlas.DocXEngine.Maintenance.Log.Message($"{msg}Failed to store data for file with ID: {pair.Id}");
                    }
                    // Advance the progress bar.
                    ProgressHelpers.Advance(ref progress, index, maxProgress, progressReport);
                    index++;
                }
                targetPackage.Close();
                return true;
            }
        }

        /// <summary>
        /// Cleans up.
        /// </summary>
        public virtual void Cleanup()
        {
            // Deletes the temp folder's contents, including files never stored.
            IOHelpers.ClearFolder(tempFolder);
        }
    }
}
