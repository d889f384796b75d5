/*
 * Transfers a list of files into one destination folder, either copying or moving each, and undoes
 * completed transfers when one fails. Import owns a list of rollback entries, and StartImportFiles
 * appends to it after each successful transfer. On any exception, Import walks that list to move
 * files back, delete copies and restore replaced targets, then rethrows a reworded exception.
 * Targets replaced under overwrite are parked in the temp folder and deleted only once the run
 * returns without an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Valvobex.Atlas.Image.Import
{
    /// <summary>
    /// Import process rolls back all files moves or copies in case of error.
    /// </summary>
    internal class StartImport
    {
        /// <summary>
        /// Starts false and only ValidateSubFolderName sets it, so on a fresh instance a null
        /// import path leaves it false and the import returns false.
        /// </summary>
        private bool IsSubFolderNameValid;
        private readonly List<FileInfo> _importFileInfos;
        private readonly string _importPath;

        internal StartImport(List<FileInfo> values, string folderName)
        {
            _importFileInfos = values;
            _importPath = folderName;
        }

        /// <summary>
        /// Only invalid path characters fail the check; a null value leaves the flag unchanged.
        /// </summary>
        internal void ValidateSubFolderName(string value)
        {
            if (value != null)
            {
                if (Path.GetInvalidPathChars().Any(invalidPathChar => value.Contains(invalidPathChar)))
                {
                    IsSubFolderNameValid = false;
                    return;
                }

                IsSubFolderNameValid = true;
            }
        }

        /// <summary>
        /// Every caught exception rolls back files already transferred before it is rethrown.
        /// </summary>
        internal bool Import(Func<bool> isCancellationPending, bool moveFiles, bool overwrite)
        {
            // StartImportFiles fills this as transfers complete, so a rollback undoes exactly the
            // files done before the failure.
            var rollbackInfo = new List<RollbackInfo>();
            bool imported;
            try
            {
                imported = StartImportFiles(true, isCancellationPending, moveFiles, overwrite, rollbackInfo);
            }
            catch (FileNotFoundException e)
            {
                HandleFileRollback(rollbackInfo);
                // StartImportFiles wraps the system exception with the bare file name as its
                // message. Here the inner message, the original system text, becomes the new
                // message, and the wrapper becomes the inner exception.
                throw new FileNotFoundException(e.InnerException != null ? e.InnerException.Message : e.Message, e);
            }
            catch (DirectoryNotFoundException e)
            {
                HandleFileRollback(rollbackInfo);
                throw new DirectoryNotFoundException(e.InnerException != null ? e.InnerException.Message : e.Message, e);
            }
            catch (FileAlreadyImportedException)
            {
                // Passed on unchanged, so the destination path stays in FileName.
                HandleFileRollback(rollbackInfo);
                throw;
            }
            catch (Exception e)
            {
                // Any other failure, such as UnauthorizedAccessException, surfaces as an
                // IOException.
                HandleFileRollback(rollbackInfo);
                if (e.InnerException != null)
                    throw new IOException(e.InnerException.Message, e);
                throw new IOException(e.Message, e);
            }
            // The files that an overwrite replaced are kept only while a rollback may need them.
            foreach (var info in rollbackInfo)
                if (info.BackupFilePath != null)
                    System.IO.File.Delete(info.BackupFilePath);
            // False means an invalid path or a cancellation. Files transferred before a
            // cancellation stay in place, and the targets they replaced were discarded just above.
            return imported;
        }

        internal bool StartImportFiles(bool isImportAll, Func<bool> isCancellationPending, bool moveFiles, bool overwrite, List<RollbackInfo> rollbackInfo)
        {
            ValidateSubFolderName(_importPath);

            if (!IsSubFolderNameValid)
                return false;

            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(_importPath))
                Directory.CreateDirectory(_importPath);

            foreach (var info in _importFileInfos)
            {

                // Checked before each file, so a cancel stops the loop between transfers without
                // rolling anything back.
                if (isCancellationPending != null && isCancellationPending.Invoke())
                    return false;
                var sourceFile = info.FullName;
                // The destination keeps the source's name, so two sources with the same name
                // collide, and the second one hits the exists checks below.
                var newFileName = info.Name;
                try
                {
                    var destFile = Path.Combine(_importPath, newFileName);

                    var importFileInfo = new FileInfo(destFile);
                    string backupFile = null;

                    if (!moveFiles)
                    {
                        if (!overwrite && importFileInfo.Exists)
                        {
                            throw new FileAlreadyImportedException(destFile, "");
                        }
                        else if (overwrite && importFileInfo.Exists)
                        {
                            // File.Copy cannot overwrite a read-only target, so the flag is
                            // cleared first.
                            importFileInfo.IsReadOnly = false;
                            // The replaced file is kept aside so that a rollback can put it back.
                            backupFile = Path.GetTempFileName();
                            // GetTempFileName has already created an empty file there, so this
                            // copy must pass overwrite as true.
                            System.IO.File.Copy(destFile, backupFile, true);
                        }
                        // With overwrite false, this still fails if the target appeared after the
                        // Exists check, surfacing as an IOException.
                        System.IO.File.Copy(sourceFile, destFile, overwrite);
                        var rollback = new RollbackInfo
                        {
                            Entity = info,
                            CameraFilePath = sourceFile,
                            PcFilePath = destFile,
                            BackupFilePath = backupFile
                        };
                        rollbackInfo.Add(rollback);
                    }
                    else if (moveFiles & overwrite)
                    {
                        if (importFileInfo.Exists)
                        {
                            if (importFileInfo.IsReadOnly)
                            {
                                importFileInfo.IsReadOnly = false;
                            }
                            // File.Move cannot overwrite, so the target is moved aside first, where
                            // a rollback can bring it back from.
                            backupFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                            System.IO.File.Move(destFile, backupFile);
                        }
                        // The source moves only after any old target is parked, and the rollback
                        // entry is added once this move succeeds.
                        System.IO.File.Move(sourceFile, destFile);

                        var rollback = new RollbackInfo
                        {
                            Entity = info,
                            CameraFilePath = sourceFile,
                            PcFilePath = destFile,
                            BackupFilePath = backupFile
                        };
                        rollbackInfo.Add(rollback);
                    }
                    else if (!importFileInfo.Exists)
                    {
                        // Reached only when moving without overwrite while the target is absent.
                        System.IO.File.Move(sourceFile, destFile);
                        var rollback = new RollbackInfo
                        {
                            Entity = info,
                            CameraFilePath = sourceFile,
                            PcFilePath = destFile
                        };
                        rollbackInfo.Add(rollback);
                    }
                    else if (!overwrite)
                    {
                        // Here moveFiles is true, overwrite is false and the target exists, so
                        // this branch always throws.
                        throw new FileAlreadyImportedException(destFile, "");
                    }
                }
                catch (FileNotFoundException e)
                {
                    // FileNotFoundException and DirectoryNotFoundException derive from
                    // IOException, so their catches must come first. Each rewrap puts the file
                    // name in the message and keeps the system exception as inner.
                    throw new FileNotFoundException(newFileName, e);
                }
                catch (DirectoryNotFoundException e)
                {
                    throw new DirectoryNotFoundException(newFileName, e);
                }
                catch (FileAlreadyImportedException)
                {
                    throw;
                }
                catch (IOException e)
                {
                    throw new IOException(newFileName, e);
                }
            }
            return true;
        }

        /// <summary>
        /// Rollback runs only when at least one transfer completed.
        /// </summary>
        private static void HandleFileRollback(List<RollbackInfo> rollbackInfo)
        {
            if (rollbackInfo == null)
                throw new ArgumentNullException("rollbackInfo");
            if (rollbackInfo.Count > 0)
            {
                Rollback(rollbackInfo);
            }
        }

        /// <summary>
        /// A moved file is moved back when the source slot is empty. A copied file whose source
        /// still exists is deleted from the destination. A file that an overwrite replaced is then put
        /// back. Errors for one entry are ignored so the rest are still tried.
        /// </summary>
        private static void Rollback(IEnumerable<RollbackInfo> rollbackInfo)
        {
            if (rollbackInfo == null)
                throw new ArgumentNullException("rollbackInfo");
            // Entries are undone in transfer order. A failure within one entry skips the rest of
            // that entry, including its backup restore, but not the later entries.
            foreach (var info in rollbackInfo)
            {
                try
                {
                    if (System.IO.File.Exists(info.PcFilePath))
                    {
                        // A missing source marks a moved file, which is moved back; otherwise the
                        // destination is a copy and is deleted.
                        if (!System.IO.File.Exists(info.CameraFilePath))
                        {
                            System.IO.File.Move(info.PcFilePath, info.CameraFilePath);
                        }
                        else
                        {
                            System.IO.File.Delete(info.PcFilePath);
                        }
                    }
                    // Runs after the destination slot was cleared, since File.Move fails when the
                    // target already exists.
                    if (info.BackupFilePath != null)
                        System.IO.File.Move(info.BackupFilePath, info.PcFilePath);
                }
                catch (UnauthorizedAccessException)
                {
                    //there's nothing to do, if cannot delete a file we wont delete it.
                }
                catch (DirectoryNotFoundException)
                {
                    //there's nothing to do, if cannot delete a file we wont delete it.
                }
                catch (IOException)
                {
                    //there's nothing to do, if cannot delete a file we wont delete it.
                }
            }
        }
    }
}
