// Stand-in for the native camera-update engine Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll.
// No camera can be reached here: each camera is a folder, FIFENGINE_CAMERAS/<connection string>
// (default <temp>/FIFEngine/cameras; characters not allowed in a file name become '_'). A
// connection string without such a folder finds no camera.
// Open reads a .fif (a zip with Camera.cmd at its root). Execute runs Camera.cmd on its own thread
// against the camera folder and reports log lines, command index, current operation, progress and
// the exit code through the registered callbacks. Commands:
//   # comment; addfile <path> (package file -> camera); savefile <path> (camera file -> session
//   save folder); kitcrc -c <list> (checks the camera's files against a CRC list, see KitCrcList);
//   $SHOW "question" (asks the host, FIF_RESERVED/YESNO; any answer but Yes stops the run);
//   $FAIL "message"; $LABEL name; $GOTO name; [pattern][command] runs command when the previous
//   response matches the '*' pattern. A response starting with FAIL that no [..] line follows ends
//   the run with FAILED.
// GetVersions answers the lines of the camera's versions.txt and "VERSIONS DONE"; GetKitCRC checks
// every *.rev list in the camera's root; GetResource answers the text of a camera file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Ionic.Zip;

namespace Valvobex.Cronos.Net.CameraUpdate
{
    internal sealed class FIFEngineStandIn
    {
        internal enum Requests { Package, Versions, KitCrc }

        private const string CommandFile = "Camera.cmd";
        private const int Yes = 6;
        private readonly object _lock = new object();
        private readonly Dictionary<Type, KeyValuePair<Delegate, IntPtr>> _callbacks = new Dictionary<Type, KeyValuePair<Delegate, IntPtr>>();
        private Thread _run;

        public FIFEngineStandIn(string[] argv)
        {
            ConnectionString = string.Empty;
            FifPath = string.Empty;
            Files = new List<string>();
            Commands = new List<string>();
            SessionRootPath = Path.Combine(Path.GetTempPath(), "FIFEngine", "session-" + Guid.NewGuid().ToString("N"));
            SessionSavePath = Path.Combine(SessionRootPath, "save");
            Directory.CreateDirectory(SessionSavePath);
            LogFile = Path.Combine(SessionRootPath, "FIFEngine.log");
            File.WriteAllText(LogFile, string.Empty);
            // argv as a program's command line: [0] the program, [1] a package to open.
            if (argv != null && argv.Length > 1)
                Open(argv[1]);
        }

        public string ConnectionString { get; set; }
        public bool ForceGetHwTypeExe { get; set; }
        public Requests Request { get; set; }
        public string FifPath { get; private set; }
        public OpenStatus OpenStatus { get; private set; }
        public States State { get; private set; }
        public List<string> Files { get; private set; }
        public List<string> Commands { get; private set; }
        public string SessionRootPath { get; private set; }
        public string SessionSavePath { get; private set; }
        public string LogFile { get; private set; }

        public string BackupFileName
        {
            get { return OpenStatus == OpenStatus.ARCHIVE_OPEN ? Path.ChangeExtension(FifPath, null) + "_backup.fif" : string.Empty; }
        }

        private static string CamerasRoot
        {
            get { return Environment.GetEnvironmentVariable("FIFENGINE_CAMERAS") ?? Path.Combine(Path.GetTempPath(), "FIFEngine", "cameras"); }
        }

        private string CameraFolder
        {
            get
            {
                if (string.IsNullOrEmpty(ConnectionString))
                    return null;
                string name = new string(ConnectionString.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());
                string folder = Path.Combine(CamerasRoot, name);
                return Directory.Exists(folder) ? folder : null;
            }
        }

        public void Register<T>(T callback, IntPtr context) where T : Delegate
        {
            lock (_lock) _callbacks[typeof(T)] = new KeyValuePair<Delegate, IntPtr>(callback, context);
        }

        public void UnRegister<T>(T callback) where T : Delegate
        {
            lock (_lock) _callbacks.Remove(typeof(T));
        }

        private T Callback<T>(out IntPtr context) where T : Delegate
        {
            KeyValuePair<Delegate, IntPtr> entry;
            lock (_lock) _callbacks.TryGetValue(typeof(T), out entry);
            context = entry.Value;
            return (T)entry.Key;
        }

        public void Destroy()
        {
            lock (_lock) _callbacks.Clear();
            if (_run != null)
                _run.Join(5000);
            try { Directory.Delete(SessionRootPath, true); } catch (IOException) { }
        }

        public ReturnCode Open(string fileName)
        {
            FifPath = fileName ?? string.Empty;
            Files = new List<string>();
            Commands = new List<string>();
            State = States.IDLE;
            if (string.IsNullOrEmpty(fileName))
                OpenStatus = OpenStatus.UNKNOWN;
            else if (!File.Exists(fileName))
                OpenStatus = OpenStatus.ARCHIVE_FAILED_OPEN;
            else if (!ZipFile.IsZipFile(fileName, true))
                OpenStatus = OpenStatus.ARCHIVE_FORMAT_ERROR;
            else
            {
                using (ZipFile zip = ZipFile.Read(fileName))
                {
                    ZipEntry cmd = zip[CommandFile];
                    if (cmd == null)
                        OpenStatus = OpenStatus.ARCHIVE_WRONG_MIME;
                    else
                    {
                        Files = zip.Entries.Where(e => !e.IsDirectory).Select(e => e.FileName).ToList();
                        using (var reader = new StreamReader(cmd.OpenReader()))
                            Commands = reader.ReadToEnd().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Trim().Length > 0).ToList();
                        OpenStatus = OpenStatus.ARCHIVE_OPEN;
                    }
                }
            }
            return OpenStatus == OpenStatus.ARCHIVE_OPEN ? ReturnCode.OK : ReturnCode.FAILED;
        }

        public void Execute()
        {
            if (State == States.RUN_STATE)
                return;
            Requests request = Request;
            Request = Requests.Package;
            SetState(States.RUN_STATE);
            _run = new Thread(() => Complete(Run(request))) { IsBackground = true };
            _run.Start();
        }

        public void Backup(string fileName)
        {
            SetState(States.RUN_STATE);
            _run = new Thread(() =>
            {
                Log("Backup to " + fileName + " is not available in this engine.");
                Complete(ReturnCode.FAILED);
            }) { IsBackground = true };
            _run.Start();
        }

        public string GetResource(string command)
        {
            string camera = CameraFolder;
            if (camera == null || string.IsNullOrEmpty(command))
                return string.Empty;
            string file = Path.Combine(camera, Relative(command));
            return File.Exists(file) ? File.ReadAllText(file).Trim() : string.Empty;
        }

        private ReturnCode Run(Requests request)
        {
            string camera = CameraFolder;
            if (camera == null)
            {
                Log(string.Format("No camera connected at '{0}'.", ConnectionString));
                return ReturnCode.NO_CONNECTION;
            }
            Log("Connected to camera " + ConnectionString + ".");
            try
            {
                switch (request)
                {
                    case Requests.Versions:
                        return Versions(camera);
                    case Requests.KitCrc:
                        return KitCrc(camera);
                    default:
                        return RunPackage(camera);
                }
            }
            catch (Exception ex)
            {
                Log(ex.Message);
                return ReturnCode.FAILED;
            }
        }

        private ReturnCode Versions(string camera)
        {
            string file = Path.Combine(camera, "versions.txt");
            if (!File.Exists(file))
            {
                Log("The camera gave no versions.");
                return ReturnCode.FAILED;
            }
            IntPtr context;
            foreach (string line in File.ReadAllLines(file).Concat(new[] { "VERSIONS DONE" }))
            {
                var response = Callback<CommandResponseCallbackFunc>(out context);
                if (response != null)
                    response(context, line);
            }
            return ReturnCode.OK;
        }

        private ReturnCode KitCrc(string camera)
        {
            string[] lists = Directory.GetFiles(camera, "*.rev");
            if (lists.Length == 0)
                Log("No kit CRC list on the camera.");
            ReturnCode code = ReturnCode.OK;
            foreach (string list in lists)
            {
                string failed = KitCrcList.Check(list, camera);
                Log(Path.GetFileName(list) + (failed == null ? ": OK" : ": FAIL " + failed));
                if (failed != null)
                    code = ReturnCode.FAILED;
            }
            return code;
        }

        private ReturnCode RunPackage(string camera)
        {
            if (OpenStatus != OpenStatus.ARCHIVE_OPEN || !File.Exists(FifPath))
            {
                Log("No installation file is open: " + FifPath);
                return ReturnCode.FAILED;
            }
            using (ZipFile zip = ZipFile.Read(FifPath))
            {
                List<string> commands = Commands;
                string last = "OK";
                int i = 0;
                while (i < commands.Count)
                {
                    string line = commands[i].Trim();
                    i++;
                    CommandIndex(commands.Count, i);
                    if (line.StartsWith("#") || line.StartsWith("$LABEL"))
                        continue;
                    if (line.StartsWith("["))
                    {
                        Match m = Regex.Match(line, @"^\[(.*?)\]\[(.*)\]$");
                        string pattern = "^" + Regex.Escape(m.Groups[1].Value).Replace(@"\*", ".*") + "$";
                        if (!m.Success || !Regex.IsMatch(last, pattern))
                            continue;
                        line = m.Groups[2].Value.Trim();
                    }
                    if (line.StartsWith("$GOTO "))
                    {
                        int label = commands.FindIndex(l => l.Trim() == "$LABEL " + line.Substring(6).Trim());
                        if (label < 0)
                        {
                            Log("No label for " + line);
                            return ReturnCode.FAILED;
                        }
                        i = label + 1;
                        continue;
                    }
                    if (line.StartsWith("$SHOW "))
                    {
                        if (Ask(Quoted(line), FIFEngineEvents.FIF_RESERVED, FIFEngineEventsResult.YESNO) != Yes)
                        {
                            Log("Stopped by the user.");
                            return ReturnCode.ABORTED;
                        }
                        continue;
                    }
                    if (line.StartsWith("$FAIL "))
                    {
                        Log(Quoted(line));
                        Ask(Quoted(line), FIFEngineEvents.FAIL, FIFEngineEventsResult.FAILED);
                        return ReturnCode.FAILED;
                    }
                    Log("> " + line);
                    last = RunCommand(line, zip, camera);
                    Log(last);
                    if (last.StartsWith("FAIL") && (i >= commands.Count || !commands[i].TrimStart().StartsWith("[")))
                        return ReturnCode.FAILED;
                }
            }
            return ReturnCode.OK;
        }

        private string RunCommand(string line, ZipFile zip, string camera)
        {
            string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (words[0].ToLowerInvariant())
            {
                case "addfile":
                {
                    CurrentOperation(Operation.MCPUCmdOperationAddFile, Relative(argument));
                    ZipEntry entry = zip[Relative(argument)];
                    if (entry == null)
                        return "FAIL no such file " + argument;
                    string target = Path.Combine(camera, Relative(argument));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    using (Stream source = entry.OpenReader())
                    using (Stream destination = File.Create(target))
                        Copy(source, destination, (int)entry.UncompressedSize);
                    return "OK";
                }
                case "savefile":
                {
                    CurrentOperation(Operation.MCPUCmdOperationSaveFile, Relative(argument));
                    string source = Path.Combine(camera, Relative(argument));
                    if (!File.Exists(source))
                        return "FAIL no such file " + argument;
                    string target = Path.Combine(SessionSavePath, Relative(argument));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    using (Stream input = File.OpenRead(source))
                    using (Stream output = File.Create(target))
                        Copy(input, output, (int)input.Length);
                    return "OK";
                }
                case "kitcrc":
                {
                    CurrentOperation(Operation.MCPUCmdOperationCommand, line);
                    string list = argument.StartsWith("-c ") ? Path.Combine(camera, Relative(argument.Substring(3))) : null;
                    if (list == null || !File.Exists(list))
                        return "FAIL no CRC list " + argument;
                    string failed = KitCrcList.Check(list, camera);
                    return failed == null ? "OK" : "FAIL " + failed;
                }
                default:
                    CurrentOperation(Operation.MCPUCmdOperationCommand, line);
                    return "FAIL unknown command " + words[0];
            }
        }

        private void Copy(Stream source, Stream destination, int size)
        {
            var buffer = new byte[65536];
            int done = 0, read;
            Progress(0, size, 0);
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                destination.Write(buffer, 0, read);
                done += read;
                Progress(0, size, done);
            }
        }

        private static string Relative(string path)
        {
            return path.Trim().Trim('"').Replace('\\', '/').TrimStart('/');
        }

        private static string Quoted(string line)
        {
            int space = line.IndexOf(' ');
            return line.Substring(space + 1).Trim().Trim('"');
        }

        private void CommandIndex(int max, int current)
        {
            IntPtr context;
            var callback = Callback<CommandIndexChangedCallbackFunc>(out context);
            if (callback != null)
                callback(context, max, current);
        }

        private void Log(string message)
        {
            File.AppendAllText(LogFile, message + Environment.NewLine);
            IntPtr context;
            var callback = Callback<StatusLogCallbackFunc>(out context);
            if (callback != null)
                callback(context, 0, message, string.Empty);
        }

        private void Progress(int min, int max, int current)
        {
            IntPtr context;
            var callback = Callback<ProgressCallbackFunc>(out context);
            if (callback != null)
                callback(context, min, max, current);
        }

        private void CurrentOperation(Operation operation, string param)
        {
            IntPtr context;
            var callback = Callback<CurrentOperationCallbackFunc>(out context);
            if (callback != null)
                callback(context, operation, param);
        }

        private int Ask(string message, FIFEngineEvents ev, FIFEngineEventsResult result)
        {
            IntPtr context;
            var callback = Callback<FIFEngineEventCallbackFunc>(out context);
            return callback != null ? callback(context, message, ev, result) : 0;
        }

        private void SetState(States state)
        {
            States old = State;
            State = state;
            IntPtr context;
            var callback = Callback<StateChangedCallbackFunc>(out context);
            if (callback != null)
                callback(context, old, state);
        }

        private void Complete(ReturnCode code)
        {
            SetState(States.READY_STATE);
            IntPtr context;
            var callback = Callback<ExecutionCompleteCallbackFunc>(out context);
            if (callback != null)
                callback(context, code);
        }
    }
}
