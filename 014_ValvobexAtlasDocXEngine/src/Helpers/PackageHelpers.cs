using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Newtonsoft.Json;

namespace Valvobex.Atlas.DocXEngine.Helpers
{
    /// <summary>
    /// Helpers for working with the ZIP-based Word format.
    /// </summary>
    public static class PackageHelpers
    {
        /// <summary>
        /// Relationship, root path, extension and content type we use when we store (AddIn) our own data in the Word-file container.
        /// </summary>

        internal static string InjectionRelationship = @"http://valvobex.example/blob";
        /// <summary>
        /// Every private part is stored under this root folder of the package, with the extension
        /// below added to its name.
        /// </summary>
        internal static string InjectionRootPath = "/VALVOBEX/";
        internal static string InjectionFileExtension = ".BLOB";
        public static string InjectionContentType = "custom/VALVOBEX";

        /// <summary>
        /// State file extension / postfix.
        /// </summary>
        public const string ConstFileState = "FS";

        /// <summary>
        /// Check if the file is locked, and wait to see if it will get unlocked.
        /// </summary>
        /// <param name="logStart"></param>
        /// <param name="filePath"></param>
        /// <param name="onlyReading"></param>
        /// <returns></returns>
        public static bool CheckIfNotLocked(string logStart = null, string filePath = null, bool onlyReading = false)
        {
            // A missing file counts as not locked, so callers can go on and create it.
            if (!File.Exists(filePath))
            {
                return true; // We got a new file!
            }

            if (IOHelpers.IsFileLocked(filePath, onlyReading))
            {
                Log.Message(logStart + "The DocX file is locked. Waiting max. 30 seconds. (Path: " + filePath + ")");
                // Polls every 200 ms for at most 30 seconds, which is about 150 checks.
                DateTime t0 = DateTime.Now;
                while (DateTime.Now - t0 < TimeSpan.FromSeconds(30.0))
                {
                    Thread.Sleep(200);
                    if (!IOHelpers.IsFileLocked(filePath, onlyReading))
                    {
                        break;
                    }
                }
                // Checked again because the loop also ends on timeout, not only on unlock.
                if (IOHelpers.IsFileLocked(filePath, onlyReading))
                {
                    Log.Message(logStart + "The DocX file is still locked. Aborting. (Path: " + filePath + ")");
                    return false;
                }
                Log.Message(logStart + "The DocX file was unlocked :-) (Path: " + filePath + ")");
            }
            return true;
        }

        /// <summary>
        /// Check that the file exists, and if it is locked wait to see if it will get unlocked.
        /// </summary>
        /// <param name="logStart"></param>
        /// <param name="filePath"></param>
        /// <param name="onlyReading"></param>
        /// <returns></returns>
        public static bool CheckIfExistsAndNotLocked(string logStart = null, string filePath = null, bool onlyReading = false)
        {
            if (!File.Exists(filePath))
            {
                Log.Message(logStart + "The DocX file does not exist. (" + filePath + ")");
                return false;
            }

            return CheckIfNotLocked(logStart, filePath, onlyReading);
        }

        /// <summary>
        /// Builds the part URI from a bare name, for example "abc" becomes "/VALVOBEX/abc.BLOB".
        /// </summary>
        public static Uri CreatePartUri(string partFileName)
        {
            return new Uri(InjectionRootPath + partFileName + InjectionFileExtension, UriKind.Relative);
        }
        
        /// <summary>
        /// Check and get the complete URI of the part, based on the provided filename.
        /// </summary>
        /// <param name="package"></param>
        /// <param name="partFileName"></param>
        /// <param name="partUri"></param>
        /// <param name="logStart"></param>
        /// <param name="docxPath"></param>
        /// <returns></returns>
        static bool PartExists(Package package, string partFileName, out Uri partUri, string logStart = null, string docxPath = null)
        {
            // A name that does not make a valid part URI is logged and treated like a missing
            // part. On false, partUri is always null.
            try
            {
                partUri = CreatePartUri(partFileName);
                if (package.PartExists(partUri))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
            Log.Message(logStart + "No file in the container with name: " + partFileName + ", DocX path: " + docxPath);
            partUri = null;
            return false;
        }

        /// <summary>
        /// Extract private data to stream.
        /// </summary>
        /// <param name="package"></param>
        /// <param name="partUri"></param>
        /// <param name="targetStream"></param>
        /// <param name="logStart"></param>
        /// <param name="docxPath"></param>
        /// <returns></returns>
        static bool ExtractPriv(Package package, Uri partUri, Stream targetStream, string logStart = null, string docxPath = null)
        {
            try
            {
                // GetPart throws for a missing part; the catch turns that into false.
                PackagePart extractPart = package.GetPart(partUri);
                using (Stream s = extractPart.GetStream())
                {
                    // Writes at the target's current position and leaves it there; the caller
                    // rewinds if needed.
                    s.CopyTo(targetStream);
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                Log.Message(logStart + "Failed to extract file: " + partUri + ", DocX path: " + docxPath);
                return false;
            }
        }

        /// <summary>
        /// Extract one part (file) to stream.
        /// </summary>
        /// <param name="package"></param>
        /// <param name="partFileName"></param>
        /// <param name="targetStream"></param>
        /// <param name="logStart"></param>
        /// <param name="docxPath"></param>
        /// <returns></returns>
        public static bool ExtractOne(Package package, string partFileName, Stream targetStream, string logStart = null, string docxPath = null)
        {
            Uri partUri;
            if (!PartExists(package, partFileName, out partUri, logStart, docxPath))
            {
                return false;
            }
            return ExtractPriv(package, partUri, targetStream, logStart, docxPath);
        }

        /// <summary>
        /// Extract one part (file) to file.
        /// </summary>
        /// <param name="package"></param>
        /// <param name="partFileName"></param>
        /// <param name="targetFilePath"></param>
        /// <param name="logStart"></param>
        /// <param name="docxPath"></param>
        /// <returns></returns>
        public static bool ExtractOne(Package package, string partFileName, string targetFilePath, string logStart = null, string docxPath = null)
        {
            Uri partUri;
            if (!PartExists(package, partFileName, out partUri, logStart, docxPath))
            {
                return false;
            }
            // File.Create truncates an existing target. If extraction fails, the file stays,
            // possibly empty.
            using (FileStream targetStream = File.Create(targetFilePath))
            {
                return ExtractPriv(package, partUri, targetStream, logStart, docxPath);
            }
        }

        /// <summary>
        /// Compare two Uri objects and check if the paths are the same.
        /// </summary>
        /// <param name="u1"></param>
        /// <param name="u2"></param>
        /// <returns></returns>
        private static bool AreUriEqual(Uri u1, Uri u2)
        {
            // Relationship targets may or may not start or end with "/". Both ends are trimmed and
            // case is ignored, so "/VALVOBEX/a.BLOB" equals "VALVOBEX/a.BLOB".
            string u1str = u1.ToString();
            if (u1str.StartsWith("/")) u1str = u1str.Remove(0, 1);
            if (u1str.EndsWith("/")) u1str = u1str.Remove(u1str.Length - 1, 1);
            string u2str = u2.ToString();
            if (u2str.StartsWith("/")) u2str = u2str.Remove(0, 1);
            if (u2str.EndsWith("/")) u2str = u2str.Remove(u2str.Length - 1, 1);
            return string.Equals(u1str, u2str, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Delete an existing part.
        /// </summary>
        /// <param name="package"></param>
        /// <param name="partUri"></param>
        internal static void DeletePartPriv(Package package, Uri partUri)
        {
            // Only relationships of our own type are searched. The relationship is removed before
            // the part it points to.
            PackageRelationshipCollection parts = package.GetRelationshipsByType(InjectionRelationship);
            var existing = parts.Where<PackageRelationship>(x => { return AreUriEqual(x.TargetUri, partUri); }).FirstOrDefault<PackageRelationship>();
            if (existing != null)
            {
                package.DeleteRelationship(existing.Id);
            }
            if (package.PartExists(partUri))
            {
                package.DeletePart(partUri);
            }
        }

        /// <summary>
        /// Store part.
        /// </summary>
        /// <param name="package"></param>
        /// <param name="sourceStream"></param>
        /// <param name="targetFileName"></param>
        /// <param name="logStart"></param>
        /// <param name="docxPath"></param>
        /// <returns></returns>
        static bool StorePartPriv(Package package, Stream sourceStream, string targetFileName, string logStart = null, string docxPath = null)
        {
            try
            {
                Uri partUri = CreatePartUri(targetFileName);

                // CreatePart throws when the URI already exists. Deleting first also drops the old
                // relationship, so storing the same name twice leaves one relationship.
                DeletePartPriv(package, partUri);

                PackagePart part = package.CreatePart(partUri, InjectionContentType);

                using (Stream targetStream = part.GetStream())
                {
                    // Copies from the source stream's current position to its end.
                    sourceStream.CopyTo(targetStream);
                }

                package.CreateRelationship(partUri, TargetMode.Internal, InjectionRelationship);

                return true;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                Log.Message(logStart + "Failed to store file: " + targetFileName + ", DocX path: " + docxPath);
            }
            return false;
        }

        /// <summary>
        /// Store one file to the container.
        /// </summary>
        /// <param name="package"></param>
        /// <param name="sourceFilePath"></param>
        /// <param name="targetFileName"></param>
        /// <param name="logStart"></param>
        /// <param name="docxPath"></param>
        /// <returns></returns>
        public static bool StoreOne(Package package, string sourceFilePath, string targetFileName, string logStart = null, string docxPath = null)
        {
            try
            {
                using (FileStream sourceStream = File.OpenRead(sourceFilePath))
                {
                    // The return inside the using still closes the source file after storing.
                    return StorePartPriv(package, sourceStream, targetFileName, logStart, docxPath);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                Log.Message(logStart + "Failed to store file: " + targetFileName + ", DocX path: " + docxPath);
            }
            return false;
        }

        /// <summary>
        /// Store one stream to the container.
        /// </summary>
        /// <param name="package"></param>
        /// <param name="sourceStream"></param>
        /// <param name="targetFileName"></param>
        /// <param name="logStart"></param>
        /// <param name="docxPath"></param>
        /// <returns></returns>
        public static bool  StoreOne(Package package, Stream sourceStream, string targetFileName, string logStart = null, string docxPath = null)
        {
            return StorePartPriv(package, sourceStream, targetFileName, logStart, docxPath);
        }

        /// <summary>
        /// Delete one part (file).
        /// </summary>
        /// <param name="package"></param>
        /// <param name="fileName"></param>
        /// <param name="logStart"></param>
        /// <param name="docxPath"></param>
        /// <returns></returns>
        public static bool DeleteOne(Package package, string fileName, string logStart = null, string docxPath = null)
        {
            // Always returns true; deleting a part that is not there does nothing.
            Uri uri = CreatePartUri(fileName);
            DeletePartPriv(package, uri);
            return true;
        }

        /// <summary>
        /// Add file/image to the temp folder.
        /// </summary>
        /// <param name="tempFolder"></param>
        /// <param name="sourceFilePath"></param>
        /// <param name="newFileId"></param>
        /// <returns></returns>
        internal static FileState AddToFolder(string tempFolder, string sourceFilePath, string newFileId = null)
        {
           
            // Returns null for a blank path, when no file state can be built, or when writing
            // fails.
            if(string.IsNullOrWhiteSpace(sourceFilePath)) {
                return null;
            }
            
            var fileState = FileState.FromFile(sourceFilePath, false, newFileId);
            if(fileState == null) {
                return null;
            }

            bool saveOk = false;
            using(FileStream fs = File.OpenRead(sourceFilePath)) {
                saveOk = WriteToFolder(tempFolder, fileState, fs);
            }

            if (!saveOk) {
                    return null;
            }

            return fileState;
        }

        /// <summary>
        /// Write file state to the stream.
        /// </summary>
        /// <param name="file"></param>
        /// <param name="targetStream"></param>
        /// <returns></returns>
        public static bool WriteFileStateToStream(FileState file, Stream targetStream)
        {
            try
            {
                var serializer = JsonHelper.CreateSerializer();
                // The writer is not disposed, so the target stream stays open for the caller.
                // Flush is needed to push the buffered text into it.
                var writer = new StreamWriter(targetStream);
                serializer.Serialize(writer, file);
                writer.Flush();
                return true;
            }
            catch (Exception e)
            { 
                Log.Exception(e);
            }
                
            return false;
        }

        /// <summary>
        /// Write file and file state to folder.
        /// </summary>
        /// <param name="tempFolder"></param>
        /// <param name="file"></param>
        /// <param name="sourceStream"></param>
        /// <returns></returns>
        internal static bool WriteToFolder(string tempFolder, FileState file, Stream sourceStream)
        {
            
            // Create file paths.
            string statePath = Path.Combine(tempFolder, file.Id + "_" + PackageHelpers.ConstFileState );
            // The data file is named by Id and the state file by Id + "_FS", for example "x1" and
            // "x1_FS".
            string stateDataPath = Path.Combine(tempFolder, file.Id );
            // Set before serializing so the state file records where the data lives.
            file.DiskPath = stateDataPath;

            bool stateLocked = IOHelpers.IsFileLocked(statePath);
            if (!stateLocked) {   
                using (FileStream fs = new FileStream(statePath, FileMode.Create, FileAccess.ReadWrite))
                {
                    WriteFileStateToStream(file, fs);
                }
            } else {
                Log.Message("Error: Failed store file state information; original file path: " + file.OriginalPath);
            }

            bool dataLocked = IOHelpers.IsFileLocked(stateDataPath);
            if (!dataLocked) {
                using (FileStream fs = new FileStream(stateDataPath, FileMode.Create, FileAccess.ReadWrite))
                {
                    sourceStream.CopyTo(fs);
                }

                // Times are applied after the data is written, because writing updates the last
                // write time.
                ApplyFileTimes(file, statePath);
                ApplyFileTimes(file, stateDataPath);
                
            } else {
                Log.Message("Error: Failed store file data; original file path: " + file.OriginalPath);
            }

            // Returns false when a locked file was skipped; the skip is also logged.
            return !stateLocked && !dataLocked;
        }

        /// <summary>
        /// Setting the times of the file.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="filePath"></param>
        internal static void ApplyFileTimes(FileState source, string filePath)
        {
            File.SetCreationTimeUtc(filePath, source.CreationTimeUtc);
            File.SetLastAccessTimeUtc(filePath, source.LastAccessTimeUtc);
            File.SetLastWriteTimeUtc(filePath, source.LastWriteTimeUtc);
        }

    }
}
