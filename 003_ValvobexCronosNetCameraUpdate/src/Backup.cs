/*
 * Builds a restore package for a camera through a FIFEngine in five steps: it opens and runs the
 * update package, runs kitcrc.exe to write a CRC file over the engine's session save directory,
 * and builds and runs a temporary FIF that checks that CRC on the camera. It then packs the save
 * directory and a command script into the restore FIF. The engine runs asynchronously, so Execut
 * starts it and pumps messages until the ExecutionCompleted handler or Abort signals the shared
 * AutoResetEvent. Run checks the abort flag after every step, and Dispose detaches the handler
 * from the engine.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Ionic.Zip;
 
 
 
namespace Valvobex.Cronos.Net.CameraUpdate
{
    /// <summary>
    ///   Make a backup of the software in the camera.
    /// </summary>
    /// <remarks>
    ///   Creates an Fif that can be used to restore the camera back to the current state.
    /// </remarks>
    public class Backup : IDisposable
    {
        /// <summary>
        /// Signalled by FifEngineExecutionCompleted or by Abort, and waited on by Execut.
        /// </summary>
        private readonly AutoResetEvent _executeionCompleteAutoEvent = new AutoResetEvent(false);
        private readonly FIFEngine _fifEngine;
        /// <summary>
        /// Null means the engine has not reported completion yet, so a wait ended by Abort alone
        /// makes Execut return false.
        /// </summary>
        private bool? _executeionOk;
        private bool _abort;
 
 
        /// <summary>
        ///   Creates a new instance of the Backup engine.
        /// </summary>
        /// <param name="engine"> The FIF engine to use. </param>
        /// <param name="fifName"> The of the update FIF package. </param>
        /// <param name="resultingFIFRestorefile"> The name of the resulting restore FIF package. </param>
        public Backup(FIFEngine engine, string fifName, string resultingFIFRestorefile)
        {
            FifName = fifName;
            ResutlName = resultingFIFRestorefile;
            _fifEngine = engine;
            // Keeps this instance attached to the engine until Dispose removes the handler.
            _fifEngine.ExecutionCompleted += FifEngineExecutionCompleted;
        }
 
 
        /// <summary>
        ///   The name of the restore package.
        /// </summary>
        public string ResutlName { get; set; }
 
 
        /// <summary>
        ///   The Fif package to backup.
        /// </summary>
        public string FifName { get; set; }
 
 
        private static string BackupCrcFileName
        {
            get { return "backup.rev"; }
        }
 
 
        private string BackupCrcFilePath
        {
            get
            {
                // The CRC file is written into the session save directory, so it becomes part of
                // the directory packed by CreateBackupFif.
                return Path.Combine(_fifEngine.SessionSavePath, BackupCrcFileName);
            }
        }
 
 
        private string KitcrcAppFilePath
        {
            get
            {
                string codeBaseFileName = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBaseFileName);
                // CodeBase is a file URI; its path is unescaped (for example %20 becomes a space)
                // so that kitcrc.exe is looked up beside the executing assembly.
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.Combine(Path.GetDirectoryName(path), "kitcrc.exe");
            }
        }
 
 
        /// <summary>
        ///   Stops listening to the FIF engine.
        /// </summary>
        /// <see cref = "System.IDisposable.Dispose()" />
        public void Dispose()
        {
            if (_fifEngine != null)
            {
                _fifEngine.ExecutionCompleted -= FifEngineExecutionCompleted;
            }
        }
 
 
        /// <summary>
        ///   Starts the backup process.
        /// </summary>
        /// <returns> Returns false if it fails. </returns>
        public bool Run()
        {
            // Clears any abort left over from an earlier run so each call starts fresh.
            _abort = false;
            if (_fifEngine.Open(FifName) != ReturnCode.OK || _abort)
            {
                return false;
            }
 
 
            if (!Execut() || _abort)
            {
                return false;
            }
 
 
            if (!CreateCrc(BackupCrcFilePath, _fifEngine.SessionSavePath) || _abort)
            {
                return false;
            }
 
 
            if (!CheckCrcOnCamera() || _abort)
            {
                return false;
            }
 
 
            if (!CreateBackupFif() || _abort)
            {
                return false;
            }
 
 
            return true;
        }
 
 
        /// <summary>
        ///   Aborts the backup process.
        /// </summary>
        public void Abort()
        {
            // The event is set before the flag so that a waiting Execut loop wakes at once; Run
            // then sees _abort after that step returns.
            _executeionCompleteAutoEvent.Set();
            _abort = true;
        }
 
 
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
        private static void AddBackupCRCCheck(CameraCmdFile cmd, bool addBackupCrcFile)
        {
            // The script runs kitcrc -c on the camera. On failure it jumps to the CRC_FAILE label,
            // which issues $FAIL. On success it jumps past that label to end.
            cmd.AddComment(string.Format("---- CRC using {0} ----", BackupCrcFileName));
            if (addBackupCrcFile)
            {
                cmd.AddCommand(string.Format("addfile {0}", BackupCrcFileName));
            }
 
            cmd.AddCommand(string.Format(@"kitcrc -c \{0}", BackupCrcFileName));
            cmd.AddCommand("[*FAIL*][$GOTO CRC_FAILE]");
            cmd.AddCommand("$GOTO end");
            cmd.AddCommand("$LABEL CRC_FAILE");
            cmd.AddCommand("$FAIL \"CRC check on camera failed.\"");
            cmd.AddCommand("$LABEL end");
        }
 
 
        private bool CheckCrcOnCamera()
        {
            CameraCmdFile cmdFile = new CameraCmdFile();
            // True, because the temporary package must carry backup.rev for the camera to check
            // against.
            AddBackupCRCCheck(cmdFile, true);
            var @fileName = GenerateTempZipFileName();
            try
            {
                FIFFile fifFile = new FIFFile(fileName);
                fifFile.AddFile(cmdFile);
                fifFile.AddFile(BackupCrcFilePath, string.Empty);
                fifFile.Save();
                // Success needs both the open to return OK and the engine to report OK through
                // Execut.
                if (_fifEngine.Open(fileName) == ReturnCode.OK && Execut())
                {
                    return true;
                }
 
 
                return false;
            }
            finally
            {
                if (fileName != null)
                {
                    try
                    {
                        // A failed delete of the temporary package is ignored so that cleanup does
                        // not replace the check's result with an exception.
                        File.Delete(fileName);
                    }
                    catch
                    {
                    }
                }
            }
        }
 
 
        private bool CreateBackupFif()
        {
            CameraCmdFile cmdFile = new CameraCmdFile();
            cmdFile.AddCommand("$SHOW \"Do you want to apply this backup?\"");
            // Lists every file under the save directory by its path relative to it, including
            // backup.rev, so the CRC check below is added with false to avoid a second addfile.
            cmdFile.AddAllFiles(_fifEngine.SessionSavePath);
                // Add all files in Cronos to backup fif file
            AddBackupCRCCheck(cmdFile, false);
 
 
            FIFFile fif = new FIFFile(ResutlName);
            fif.AddDirectory(_fifEngine.SessionSavePath);
            fif.AddFile(cmdFile);
            fif.Save();
            // Returns true whenever Save completes; any exception from building the package
            // reaches the caller of Run.
            return true;
        }
 
 
        private static string RemoveTrailingPathDelimeter(string directory)
        {
            if (!String.IsNullOrEmpty(directory))
            {
                // Trailing separators are removed, for example "C:\s\" becomes "C:\s", so the
                // quoted argument does not end in a backslash that would escape the closing quote.
                return directory.TrimEnd(Path.DirectorySeparatorChar);
            }
 
 
            // Null and empty input both give an empty string.
            return String.Empty;
        }
 
 
        private bool CreateCrc(string fileName, string path)
        {
            // An old CRC file is removed so that the File.Exists test after kitcrc runs reflects
            // only this run; if it cannot be deleted the step fails.
            if (File.Exists(fileName))
            {
                try
                {
                    File.Delete(fileName);
                }
                catch (Exception)
                {
                    return false;
                }
            }
 
 
            ProcessStartInfo startinfo = new ProcessStartInfo(KitcrcAppFilePath);
            // With fileName "C:\s\backup.rev" and path "C:\s\" the arguments become -g
            // "C:\s\backup.rev" -n FIF_BACKUP -v 1.0.0 -R -U backup.rev "C:\s".
            startinfo.Arguments =
                string.Format(
                    "-g \"{0}\" -n FIF_BACKUP -v 1.0.0 -R -U {1} \"{2}\"", fileName, BackupCrcFileName,
                    RemoveTrailingPathDelimeter(path));
            startinfo.UseShellExecute = false;
            startinfo.WorkingDirectory = path;
            startinfo.RedirectStandardOutput = true;
            startinfo.RedirectStandardError = true;
            Process cmdProcess = Process.Start(startinfo);
            cmdProcess.BeginErrorReadLine();
 
 
            // Standard output is read to the end before WaitForExit, so a full pipe cannot block
            // the child process. Standard error is drained asynchronously and discarded.
            string output = cmdProcess.StandardOutput.ReadToEnd();
            cmdProcess.WaitForExit();
            // Success needs all three: exit code 0, output that does not begin with FAIL, and the
            // CRC file present afterwards.
            if (cmdProcess.ExitCode == 0)
            {
                if (output.StartsWith("FAIL"))
                {
                    return false;
                }
 
 
                if (File.Exists(fileName))
                {
                    return true;
                }
            }
 
 
            return false;
        }
 
 
        private bool Execut()
        {
            // The result and the event are reset before Execute so that a completion from the
            // previous step is not read as this one.
            _executeionOk = null;
            _executeionCompleteAutoEvent.Reset();
            MessageEvents.Start();
            _fifEngine.Execute();
            // Waits in 100 ms slices and calls MessageEvents.DoEvents between them until the
            // completion handler or Abort sets the event.
            while (!_executeionCompleteAutoEvent.WaitOne(TimeSpan.FromMilliseconds(100)))
            {
                MessageEvents.DoEvents();
            }
 
 
            if (_executeionOk.HasValue && _executeionOk.Value)
            {
                return true;
            }
 
 
            return false;
        }
 
 
        private void FifEngineExecutionCompleted(object sender, ExecutionCompletedEventArgs e)
        {
            // Only ReturnCode.OK counts as success; every other code records a failure.
            if (e.ExitCode == ReturnCode.OK)
            {
                _executeionOk = true;
            }
            else
            {
                _executeionOk = false;
            }
 
 
            _executeionCompleteAutoEvent.Set();
        }
 
 
        private String GenerateTempZipFileName()
        {
            // The name joins the current tick count, a random int and ".fif" in the temp folder;
            // for example ticks 500 and random 42 give "50042.fif".
            Random rnd = new Random();
            StringBuilder sb = new StringBuilder();
            sb.Append(DateTime.Now.Ticks);
            sb.Append(rnd.Next());
            sb.Append(".fif");
            return Path.Combine(Path.GetTempPath(), sb.ToString());
        }
    }
}
