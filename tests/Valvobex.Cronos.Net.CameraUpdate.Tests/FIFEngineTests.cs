/*
 * Runs FIFEngine against camera folders. The engine looks under FIFENGINE_CAMERAS for a folder
 * named after ConnectionString and treats it as the camera, so file changes in that folder show
 * what a package did. Each test builds a .fif package with Package and opens it, then starts an
 * asynchronous operation through Run, which blocks until ExecutionCompleted delivers the return
 * code. Prompts, progress, command index, operations and log lines arrive as events that the tests
 * capture and check after the run. Backup tests hand the engine to Backup, which writes a restore
 * package that is later opened and executed like any other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ionic.Zip;
using Xunit;

namespace Valvobex.Cronos.Net.CameraUpdate.Tests
{
    // The FIFEngine stand-in keeps cameras as folders under FIFENGINE_CAMERAS (process-wide), so
    // these tests run in one class, one after the other.
    public class FIFEngineTests : IDisposable
    {
        private const string Camera = "127.0.0.2";
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "fiftests-" + Guid.NewGuid().ToString("N"));
        private readonly string _camera;
        private readonly FIFEngine _engine;
        private readonly List<string> _log = new List<string>();

        public FIFEngineTests()
        {
            // Set before the engine is built; each camera is a folder under this path named by its
            // connection string, as _camera shows.
            Environment.SetEnvironmentVariable("FIFENGINE_CAMERAS", Path.Combine(_dir, "cameras"));
            _camera = Path.Combine(_dir, "cameras", Camera);
            Directory.CreateDirectory(Path.Combine(_camera, "conf"));
            // Baseline content: tests that expect nothing to be installed assert that this text is
            // still there afterwards.
            File.WriteAllText(Path.Combine(_camera, "conf", "settings.ini"), "gain=1");
            // The second argument is the silence limit that UnresponsiveDevice reports as Timeout,
            // as the 200 case in the last test shows; 600000 keeps it from firing here.
            _engine = new FIFEngine(new[] { "test" }, 600000);
            // Additions are locked because the engine may raise log lines from the thread that
            // runs the package while the test thread reads the list.
            _engine.LogEvent += (s, e) => { lock (_log) _log.Add(e.Message); };
            _engine.ConnectionString = Camera;
        }

        public void Dispose()
        {
            _engine.Dispose();
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Puts a comment line and then the commands into the command file. Each payload file is
        /// written under name-payload with the text "new " plus its relative path and stored in the
        /// archive under that path's folder. Open later lists the comment as "#test package" and
        /// the command file as Camera.cmd.
        /// </summary>
        private string Package(string name, string[] commands, params string[] payload)
        {
            string root = Path.Combine(_dir, name + "-payload");
            var cmd = new CameraCmdFile();
            cmd.AddComment("test package");
            foreach (string c in commands)
                cmd.AddCommand(c);
            string fif = Path.Combine(_dir, name + ".fif");
            var file = new FIFFile(fif);
            file.AddFile(cmd);
            foreach (string p in payload)
            {
                string source = Path.Combine(root, p);
                Directory.CreateDirectory(Path.GetDirectoryName(source));
                File.WriteAllText(source, "new " + p);
                file.AddFile(source, Path.GetDirectoryName(p));
            }
            file.Save();
            return fif;
        }

        private ReturnCode Run(Action start)
        {
            var done = new ManualResetEvent(false);
            ReturnCode code = ReturnCode.OK;
            // Subscribed before start() so a completion raised at once is not missed; the event is
            // set only after code is written, so the read after the wait sees the exit code.
            EventHandler<ExecutionCompletedEventArgs> handler = (s, e) => { code = e.ExitCode; done.Set(); };
            _engine.ExecutionCompleted += handler;
            start();
            Assert.True(done.WaitOne(10000), "no ExecutionCompleted");
            _engine.ExecutionCompleted -= handler;
            return code;
        }

        [Fact]
        public void Open_ShowsCommandsAndFiles()
        {
            string fif = Package("update", new[] { "addfile conf/settings.ini" }, "conf/settings.ini");

            Assert.Equal(ReturnCode.OK, _engine.Open(fif));
            Assert.Equal(OpenStatus.ARCHIVE_OPEN, _engine.OpenStatus);
            Assert.Equal(new[] { "#test package", "addfile conf/settings.ini" }, _engine.FIFCommands);
            // Sorted because the order of files in the archive is not part of the check.
            Assert.Equal(new[] { "Camera.cmd", "conf/settings.ini" }, _engine.FIFFileFiles.OrderBy(f => f));
            Assert.Equal(fif, _engine.FIFCommandFileName);
        }

        [Theory]
        [InlineData("", OpenStatus.UNKNOWN)]
        [InlineData("missing.fif", OpenStatus.ARCHIVE_FAILED_OPEN)]
        [InlineData("text.fif", OpenStatus.ARCHIVE_FORMAT_ERROR)]
        [InlineData("nocmd.fif", OpenStatus.ARCHIVE_WRONG_MIME)]
        public void Open_BadPackage_GivesItsStatus(string name, OpenStatus expected)
        {
            // Both bad packages are written for every case: text.fif is not a zip at all, and
            // nocmd.fif is a valid zip with no command file.
            File.WriteAllText(Path.Combine(_dir, "text.fif"), "not a zip");
            using (var zip = new ZipFile(Path.Combine(_dir, "nocmd.fif")))
            {
                zip.AddEntry("readme.txt", "x");
                zip.Save();
            }

            // An empty name is passed unchanged rather than joined to the folder, which yields
            // UNKNOWN instead of ARCHIVE_FAILED_OPEN.
            Assert.NotEqual(ReturnCode.OK, _engine.Open(name.Length == 0 ? name : Path.Combine(_dir, name)));
            Assert.Equal(expected, _engine.OpenStatus);
        }

        [Fact]
        public void Execute_RunsPackageOnCamera_WithPromptProgressAndLog()
        {
            _engine.Open(Package("update", new[] { "$SHOW \"Install?\"", "addfile conf/settings.ini" }, "conf/settings.ini"));
            string prompt = null;
            var operations = new List<string>();
            ProgressEventArgs lastProgress = null;
            CommandIndexChangedEventArgs lastIndex = null;
            // Answering 6 lets the run go on past $SHOW; the next test shows that 7 aborts it.
            _engine.EngineEvent += (s, e) => { prompt = e.Message; e.RetVal = 6; };
            _engine.CurrentOperation += (s, e) => operations.Add(e.CurrentOperation + " " + string.Join(" ", e.Paramter));
            _engine.ProgressEvent += (s, e) => lastProgress = e;
            _engine.CommandIndexChangedEvent += (s, e) => lastIndex = e;

            Assert.Equal(ReturnCode.OK, Run(_engine.Execute));

            Assert.Equal("Install?", prompt);
            Assert.Equal("new conf/settings.ini", File.ReadAllText(Path.Combine(_camera, "conf", "settings.ini")));
            // The log echoes the executed command with a "> " prefix.
            Assert.Contains("> addfile conf/settings.ini", _log);
            Assert.Equal(new[] { "MCPUCmdOperationAddFile conf/settings.ini" }, operations);
            Assert.Equal(lastProgress.Max, lastProgress.Current);
            // Three entries are counted (the comment line, $SHOW and addfile), so the index ends
            // at 3 of 3; only addfile reports a CurrentOperation.
            Assert.Equal(3, lastIndex.Current);
            Assert.Equal(3, lastIndex.Max);
            Assert.Equal(States.READY_STATE, _engine.CurrentState);
        }

        [Fact]
        public void Execute_PromptAnsweredNo_StopsBeforeTheRest()
        {
            _engine.Open(Package("update", new[] { "$SHOW \"Install?\"", "addfile conf/settings.ini" }, "conf/settings.ini"));
            _engine.EngineEvent += (s, e) => e.RetVal = 7;

            Assert.Equal(ReturnCode.ABORTED, Run(_engine.Execute));
            Assert.Equal("gain=1", File.ReadAllText(Path.Combine(_camera, "conf", "settings.ini")));
        }

        [Theory]
        [InlineData("addfile conf/none.ini", ReturnCode.FAILED)]
        [InlineData("bogus", ReturnCode.FAILED)]
        public void Execute_FailingCommand_EndsRunFailed(string command, ReturnCode expected)
        {
            // The failing command comes first, and the unchanged settings file proves that the
            // addfile after it never ran.
            _engine.Open(Package("update", new[] { command, "addfile conf/settings.ini" }, "conf/settings.ini"));

            Assert.Equal(expected, Run(_engine.Execute));
            Assert.Equal("gain=1", File.ReadAllText(Path.Combine(_camera, "conf", "settings.ini")));
        }

        [Fact]
        public void Execute_WithoutCamera_ReportsNoConnection()
        {
            _engine.Open(Package("update", new[] { "addfile conf/settings.ini" }, "conf/settings.ini"));
            // Changed after Open: the package stays open, and only the camera lookup at execution
            // fails, because no folder exists for this connection string.
            _engine.ConnectionString = "127.0.0.99";

            Assert.Equal(ReturnCode.NO_CONNECTION, Run(_engine.Execute));
            Assert.Contains("No camera connected at '127.0.0.99'.", _log);
        }

        [Fact]
        public void GetVersions_ParsesTheCameraAnswer()
        {
            // The camera answers from versions.txt as "Key: value" lines; no line feeds ProdKit,
            // so it stays null.
            File.WriteAllLines(Path.Combine(_camera, "versions.txt"), new[]
            {
                "Product Identification: T-640", "Sw Combination: 42", "Bootloader: 1.0.3",
                "Serial Number: 555", "Up Status: UP", "Appkit: 3.1", "OsImgkit: 7"
            });
            VersionsResponseEventArgs versions = null;
            _engine.VersionsResponse += (s, e) => versions = e;

            Assert.Equal(ReturnCode.OK, Run(_engine.GetVersions));

            Assert.Equal("T-640", versions.ProductIdentification);
            Assert.Equal("42", versions.SwCombination);
            Assert.Equal("1.0.3", versions.Bootloader);
            Assert.Equal("555", versions.SerialNumber);
            Assert.Equal("3.1", versions.AppKit);
            Assert.Equal("7", versions.OsImgKit);
            Assert.Null(versions.ProdKit);
            // A kit line marks the application as down.
            Assert.Equal("DOWN", versions.UpStatus);
        }

        [Fact]
        public void GetResource_AnswersCameraFileText()
        {
            // The trailing newline is trimmed from the answer, and a missing file yields an empty
            // string rather than null or an exception.
            File.WriteAllText(Path.Combine(_camera, "model.txt"), "T640\n");

            Assert.Equal("T640", _engine.GetResource("model.txt"));
            Assert.Equal(string.Empty, _engine.GetResource("none.txt"));
        }

        [Fact]
        public void Backup_ThenRestore_BringsCameraBack_AndCheckInstallationSeesChanges()
        {
            string fif = Package("backup", new[] { "savefile conf/settings.ini" });
            string restore = Path.Combine(_dir, "restore.fif");
            // Runs the savefile package against the camera and writes the restore package to
            // restore.fif.
            using (var backup = new Backup(_engine, fif, restore))
                Assert.True(backup.Run());

            // Changing the camera after the backup makes CheckInstallation fail and log the
            // changed file under backup.rev.
            File.WriteAllText(Path.Combine(_camera, "conf", "settings.ini"), "gain=9");
            Assert.Equal(ReturnCode.FAILED, Run(_engine.CheckInstallation));
            Assert.Contains("backup.rev: FAIL conf/settings.ini", _log);

            Assert.Equal(ReturnCode.OK, _engine.Open(restore));
            string prompt = null;
            // The restore package asks its own confirmation question before writing the saved file
            // back.
            _engine.EngineEvent += (s, e) => { prompt = e.Message; e.RetVal = 6; };
            Assert.Equal(ReturnCode.OK, Run(_engine.Execute));
            Assert.Equal("Do you want to apply this backup?", prompt);
            Assert.Equal("gain=1", File.ReadAllText(Path.Combine(_camera, "conf", "settings.ini")));
        }

        [Fact]
        public void Backup_RunsAgainAfterAnAbort()
        {
            string fif = Package("backup", new[] { "savefile conf/settings.ini" });
            using (var backup = new Backup(_engine, fif, Path.Combine(_dir, "restore.fif")))
            {
                // An Abort before Run must not leave the Backup unusable: the later Run still
                // succeeds.
                backup.Abort();
                Assert.True(backup.Run());
            }
        }

        [Fact]
        public void Backup_FailsWhenCameraMissesAFile()
        {
            string fif = Package("backup", new[] { "savefile conf/none.ini" });
            using (var backup = new Backup(_engine, fif, Path.Combine(_dir, "restore.fif")))
                Assert.False(backup.Run());
            // A failed backup leaves no restore package behind.
            Assert.False(File.Exists(Path.Combine(_dir, "restore.fif")));
        }

        [Fact]
        public void SilentEngine_ReportsUnresponsiveDevice()
        {
            // A separate engine with a 200 limit so that the silence is reported quickly; it uses
            // the same camera folder.
            using (var engine = new FIFEngine(new[] { "test" }, 200))
            {
                engine.ConnectionString = Camera;
                engine.Open(Package("update", new[] { "$SHOW \"Install?\"" }));
                var silent = new ManualResetEvent(false);
                var completed = new ManualResetEvent(false);
                int timeout = 0;
                // UnresponsiveDevice carries the engine's limit, and setting silent releases the
                // prompt handler below.
                engine.UnresponsiveDevice += (s, e) => { timeout = e.Timeout; silent.Set(); };
                // The host keeps the prompt open, so the engine sends nothing for a while.
                engine.EngineEvent += (s, e) => { silent.WaitOne(5000); e.RetVal = 7; };
                // Answering 7 after the silence aborts the run, so completion is still expected.
                engine.ExecutionCompleted += (s, e) => completed.Set();

                engine.Execute();

                Assert.True(silent.WaitOne(5000));
                Assert.Equal(200, timeout);
                Assert.True(completed.WaitOne(5000));
            }
        }
    }
}
