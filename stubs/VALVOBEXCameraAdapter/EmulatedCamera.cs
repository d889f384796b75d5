// Stands in for the camera behind the camera SDK wrapper VALVOBEXCameraAdapter: the SDK's camera
// emulator, one per process, reached under the source "Emulator" with the device id "EMULATOR_1",
// and found on the network at NetworkAddress. No network traffic. It keeps the settings remote
// commands write (Set... commands, and the few commands named below that write a setting read
// under another name) and answers them back to the matching Get.../Is... command; a value that
// does not parse as its parameter type, a command it does not know, or a read of which no value
// was ever written fails with an error code (a read of several values leaves out those never
// written). Nuc, AutoAdjustScale, SaveSnapshot and the recording commands are actions it counts;
// its recorder writes the frames it streams while recording to the path StartRecording gives, and
// RecorderSettings answers its status (0 stopped, 1 paused, 2 recording) and frame count. While
// grabbing it sends about 30 frames a second, each an FFF container (009's
// ImgProc.ValvobexFileFormat: header "FFF\0" "II", one FFF_TAGID_Pixels index entry of sub tag
// FFF_Pixels_PNG) holding a 16-bit grey PNG of the selected resolution showing a diagonal ramp
// that moves one step a frame.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace VALVOBEXCameraAdapter
{
    public class EmulatedCamera : IDisposable
    {
        public const string Source = "Emulator";
        public const string DeviceId = "EMULATOR_1";

        public const int ErrorNone = 0;
        public const int ErrorNotConnected = 1;
        public const int ErrorUnknownCommand = 2;
        public const int ErrorInvalidValue = 3;
        public const int ErrorNoValue = 4;

        private static readonly string[] Messages = { "No error", "Camera not connected", "Unknown command", "Invalid value", "No such value" };

        /// <summary>Inputs that select which value a command reads or writes, not the value itself.</summary>
        private static readonly string[] Selectors = { "Cmd", "Port", "Name", "Category" };

        /// <summary>Commands that write a setting read back under another command and parameter name.</summary>
        private static readonly Dictionary<string, string> Aliases = new Dictionary<string, string>
        {
            { "SelectPaletteByName.Palette", "PaletteName.Name" },
            { "TimeSpan.Enable", "RecorderSettings.IsTimeSpanEnabled" },
            { "TimeSpan.Span", "RecorderSettings.TimeSpan" },
            { "PreRecording.Enable", "RecorderSettings.IsPreRecordingEnabled" },
            { "PreRecording.Frames", "RecorderSettings.NumberOfFramesToPreRecord" },
            { "SetupMemoryBuffer.Frames", "RecorderSettings.NumberOfFramesInMemoryBuffer" },
            { "SkipFrames.Frames", "RecorderSettings.SkipFrames" }
        };

        private static readonly string[] Actions = { "Nuc", "AutoAdjustScale", "SaveSnapshot", "StartRecording", "PauseRecording", "ContinueRecording", "StopRecording" };

        public static readonly float[] FrameRates = { 7.5f, 15f, 30f };
        public static readonly Size[] Resolutions = { new Size(160, 120), new Size(320, 240) };

        private static readonly object Sync = new object();
        private const string Recorder = "|RecorderSettings.";
        private const int RecorderStopped = 0, RecorderPaused = 1, RecorderRecording = 2;

        /// <summary>Starts with the recorder's state: stopped, no frame recorded or lost.</summary>
        private static readonly Dictionary<string, string> Settings = new Dictionary<string, string>
        {
            { Recorder + "Status", "0" }, { Recorder + "FrameCount", "0" }, { Recorder + "LostImages", "0" }
        };
        private static readonly Dictionary<string, int> ActionCounts = new Dictionary<string, int>();
        private static int _frameRateIndex = 2;
        private static int _resolutionIndex;
        private static FileStream _recording;
        private static int _recorderStatus;
        private static int _recordedFrames;

        /// <summary>
        /// Where the camera is found on the network: VALVOBEX_EMULATOR_IP, else the loopback address
        /// (the native discovery stand-in, stubs/c_thermal_sdk, reports the same address).
        /// </summary>
        public static string NetworkAddress
        {
            get
            {
                string ip = Environment.GetEnvironmentVariable("VALVOBEX_EMULATOR_IP");
                return string.IsNullOrEmpty(ip) ? "127.0.0.1" : ip;
            }
        }

        public static string IpAddress { get; private set; } = string.Empty;
        public static string SubnetMask { get; private set; } = string.Empty;
        public static string DefaultGateway { get; private set; } = string.Empty;
        public static bool IsDhcpEnabled { get; private set; }

        private Thread _grabber;
        private volatile bool _grabbing;
        private uint _frameNo;

        public static Identity CreateIdentity()
        {
            var fff = new StreamingFormat { Name = "FFF", IsFFF = true };
            return new Identity
            {
                Formats = new List<StreamingFormat> { fff },
                SelectedFormat = fff,
                DeviceIdentifier = DeviceId,
                DisplayName = "Camera Emulator",
                TypeIdentifier = "EMULATOR",
                IsValvobexCamera = true
            };
        }

        public static void SetAddress(string ip, string subnetMask, string gateway, bool dhcp)
        {
            lock (Sync)
            {
                IpAddress = ip;
                SubnetMask = subnetMask;
                DefaultGateway = gateway;
                IsDhcpEnabled = dhcp;
            }
        }

        public static string ErrorMessage(int code)
        {
            return code >= 0 && code < Messages.Length ? Messages[code] : "Error " + code;
        }

        /// <summary>How often an action command has been run.</summary>
        public static int ActionCount(string command)
        {
            lock (Sync)
            {
                return ActionCounts.TryGetValue(command, out int n) ? n : 0;
            }
        }

        public bool IsConnected { get; private set; }

        public bool Connect(string source)
        {
            IsConnected = source == Source;
            return IsConnected;
        }

        public void Disconnect()
        {
            StopGrabbing();
            IsConnected = false;
        }

        public void Dispose()
        {
            Disconnect();
        }

        public int FrameRateIndex
        {
            get { return _frameRateIndex; }
            set { _frameRateIndex = Check(value, FrameRates.Length); }
        }

        public int ResolutionIndex
        {
            get { return _resolutionIndex; }
            set { _resolutionIndex = Check(value, Resolutions.Length); }
        }

        private static int Check(int index, int count)
        {
            if (index < 0 || index >= count)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
            return index;
        }

        /// <summary>Raised on the grabbing thread with each frame and its number.</summary>
        public event Action<byte[], uint> FrameReady;

        public bool IsGrabbing => _grabbing;

        public void StartGrabbing()
        {
            if (!IsConnected)
            {
                throw new InvalidOperationException(ErrorMessage(ErrorNotConnected));
            }
            if (_grabbing)
            {
                return;
            }
            _grabbing = true;
            _grabber = new Thread(Grab) { IsBackground = true };
            _grabber.Start();
        }

        public void StopGrabbing()
        {
            _grabbing = false;
            if (_grabber != null && _grabber != Thread.CurrentThread)
            {
                _grabber.Join();
            }
            _grabber = null;
        }

        private void Grab()
        {
            while (_grabbing)
            {
                Size size = Resolutions[_resolutionIndex];
                byte[] frame = MakeFrame(size.Width, size.Height, _frameNo);
                Record(frame);
                FrameReady?.Invoke(frame, ++_frameNo);
                Thread.Sleep((int)(1000 / FrameRates[_frameRateIndex]));
            }
        }

        /// <summary>
        /// Runs one remote command (the DeviceCommand XML 016 sends) and returns it with its
        /// outputs filled in, or with Error, ErrorCode and ErrorMsg set.
        /// </summary>
        public XElement ExecuteCommand(XElement command)
        {
            var reply = new XElement(command);
            int error = IsConnected ? Execute(reply) : ErrorNotConnected;
            reply.SetAttributeValue("Error", error != ErrorNone);
            reply.SetAttributeValue("ErrorCode", error);
            reply.SetAttributeValue("ErrorMsg", error != ErrorNone ? ErrorMessage(error) : null);
            return reply;
        }

        private static int Execute(XElement command)
        {
            string name = (string)command.Attribute("Name") ?? string.Empty;
            var inputs = Parameters(command, "Input");
            var outputs = Parameters(command, "Output");
            foreach (XElement input in inputs)
            {
                if (!Parses(input))
                {
                    return ErrorInvalidValue;
                }
            }
            string selector = string.Join(";", inputs.Where(p => Selectors.Contains((string)p.Attribute("Name")))
                .Select(p => (string)p.Attribute("Name") + "=" + (string)p.Attribute("Value")));

            lock (Sync)
            {
                if (Actions.Contains(name) && outputs.Count == 0)
                {
                    ActionCounts[name] = ActionCount(name) + 1;
                    return name.EndsWith("Recording") ? Record(name, inputs) : ErrorNone;
                }

                string feature = name.StartsWith("Set") || name.StartsWith("Get") ? name.Substring(3) : name.StartsWith("Is") ? name.Substring(2) : null;
                feature = feature?.Replace("Ascii", "String");
                bool writes = name.StartsWith("Set") || inputs.Any(p => Aliases.ContainsKey(name + "." + (string)p.Attribute("Name")));
                if (writes && outputs.Count == 0)
                {
                    var values = inputs.Where(p => !Selectors.Contains((string)p.Attribute("Name"))).ToList();
                    if (values.Count == 0)
                    {
                        return ErrorUnknownCommand;
                    }
                    foreach (XElement input in values)
                    {
                        string key = name + "." + (string)input.Attribute("Name");
                        string target = Aliases.TryGetValue(key, out string alias) ? alias : feature + "." + (string)input.Attribute("Name");
                        Settings[selector + "|" + target] = (string)input.Attribute("Value");
                    }
                    return ErrorNone;
                }

                if (outputs.Count > 0)
                {
                    string reads = name.StartsWith("Get") || name.StartsWith("Is") ? feature : name;
                    // A value never written is left out of the reply; with none at all it fails.
                    int answered = 0;
                    foreach (XElement output in outputs)
                    {
                        if (Settings.TryGetValue(selector + "|" + reads + "." + (string)output.Attribute("Name"), out string value))
                        {
                            output.SetAttributeValue("Value", value);
                            answered++;
                        }
                    }
                    return answered > 0 ? ErrorNone : ErrorNoValue;
                }
            }
            return ErrorUnknownCommand;
        }

        /// <summary>
        /// StartRecording creates the file at its FullPath (error 3 where it cannot be created);
        /// from then on each frame the camera streams is appended to it as it is sent, one FFF
        /// container after another. Pause and continue hold and resume the writing; stop closes
        /// the file. Called under Sync.
        /// </summary>
        private static int Record(string command, List<XElement> inputs)
        {
            switch (command)
            {
                case "StartRecording":
                    _recording?.Dispose();
                    _recording = null;
                    try
                    {
                        _recording = File.Create((string)inputs.First(p => (string)p.Attribute("Name") == "FullPath").Attribute("Value"));
                    }
                    catch (SystemException)
                    {
                        return ErrorInvalidValue;
                    }
                    return SetRecorder(RecorderRecording, 0);
                case "PauseRecording":
                    return SetRecorder(_recording != null ? RecorderPaused : _recorderStatus, _recordedFrames);
                case "ContinueRecording":
                    return SetRecorder(_recording != null ? RecorderRecording : _recorderStatus, _recordedFrames);
                default:
                    _recording?.Dispose();
                    _recording = null;
                    return SetRecorder(RecorderStopped, _recordedFrames);
            }
        }

        private static void Record(byte[] frame)
        {
            lock (Sync)
            {
                if (_recording != null && _recorderStatus == RecorderRecording)
                {
                    _recording.Write(frame, 0, frame.Length);
                    SetRecorder(RecorderRecording, _recordedFrames + 1);
                }
            }
        }

        private static int SetRecorder(int status, int frames)
        {
            _recorderStatus = status;
            _recordedFrames = frames;
            Settings[Recorder + "Status"] = status.ToString(CultureInfo.InvariantCulture);
            Settings[Recorder + "FrameCount"] = frames.ToString(CultureInfo.InvariantCulture);
            return ErrorNone;
        }

        private static List<XElement> Parameters(XElement command, string block)
        {
            XElement element = command.Element(block);
            return element != null ? element.Elements("Parameter").ToList() : new List<XElement>();
        }

        private static bool Parses(XElement parameter)
        {
            string value = (string)parameter.Attribute("Value");
            if (value == null)
            {
                return false;
            }
            switch (((string)parameter.Attribute("Type") ?? string.Empty).ToUpperInvariant())
            {
                case "INTEGER":
                    return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out _);
                case "UINT":
                    return uint.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out _);
                case "BOOLEAN":
                    return bool.TryParse(value, out _);
                case "DECIMAL":
                case "DOUBLE":
                    return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _);
                default:
                    return true;
            }
        }

        /// <summary>An FFF container with one PNG-coded 16-bit pixel record of a moving ramp.</summary>
        public static byte[] MakeFrame(int width, int height, uint frameNo)
        {
            byte[] png = SignalPng.Encode(width, height, (x, y) => (ushort)((x + y + frameNo) % 256 * 64));

            const int HeaderSize = 20, IndexSize = 32;
            var fff = new byte[HeaderSize + IndexSize + png.Length];
            Encoding.ASCII.GetBytes("FFF\0II").CopyTo(fff, 0);
            LittleEndian(fff, 8, 100);
            LittleEndian(fff, 12, HeaderSize);
            LittleEndian(fff, 16, 1);
            fff[HeaderSize] = 1;     // FFF_TAGID_Pixels
            fff[HeaderSize + 2] = 3; // FFF_Pixels_PNG
            LittleEndian(fff, HeaderSize + 4, 100);
            LittleEndian(fff, HeaderSize + 8, HeaderSize + IndexSize);
            LittleEndian(fff, HeaderSize + 12, (int)png.Length);
            png.CopyTo(fff, HeaderSize + IndexSize);
            return fff;
        }

        private static void LittleEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)v;
            b[at + 1] = (byte)(v >> 8);
            b[at + 2] = (byte)(v >> 16);
            b[at + 3] = (byte)(v >> 24);
        }
    }
}
