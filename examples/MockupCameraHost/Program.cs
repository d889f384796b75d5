/*
 * Loads a device plugin from the program folder, then creates and connects its first device. It
 * grabs frames and records a run of them through the same object acting as recorder, then prints
 * the recorder's counters and the size of the newest .seq file. Frame numbers pass from the
 * Completed event into a shared counter, which the main thread reads to pick the first and last
 * recorded frames.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Valvobex.Cronos.Entities.XmlUtils;
using Valvobex.Cronos.Net.Devices;

/// <summary>
/// Plays the plugin host: loads the mock-up camera plugin, connects its camera, streams and
/// records frames through the device recorder to a .seq file.
/// Usage: MockupCameraHost.exe [folder] [frames] [time-lapse ms, 0 = off] [prerecord]
/// </summary>
internal static class Program
{
    private static int Main(string[] args)
    {
        string folder = Path.GetFullPath(args.Length > 0 ? args[0] : "recordings");
        int frames = args.Length > 1 ? int.Parse(args[1]) : 20;
        long timeLapse = args.Length > 2 ? long.Parse(args[2]) : 0;
        bool preRecording = args.Length > 3 && args[3] == "prerecord";

        string pluginFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Valvobex.MockupCamera.dll");
        // Takes the first type in the assembly that is assignable to IDevicePlugin; First throws
        // if there is none.
        Type pluginType = Assembly.LoadFrom(pluginFile).GetTypes().First(t => typeof(IDevicePlugin).IsAssignableFrom(t));
        using (IDevicePlugin plugin = (IDevicePlugin)Activator.CreateInstance(pluginType))
        {
            plugin.Initialize();
            IDevice device = plugin.Create(plugin.Identifiers[0]);
            Console.WriteLine("Device {0}, format {1}", device.Identifier, plugin.Formats[0]);
            device.Connect(new IdentityXml { FormatIDs = plugin.Formats[0] }.XMLData);

            // Both casts require the device to implement IGrabContinous and IRecorder; otherwise
            // they throw InvalidCastException.
            var grab = (IGrabContinous)device;
            var recorder = (IRecorder)device;
            long last = 0;
            using (var frame = new AutoResetEvent(false))
            {
                // Interlocked keeps the 64-bit frame number whole across threads, and Set wakes
                // the waits below.
                grab.Completed += (s, e) => { Interlocked.Exchange(ref last, (long)e.FrameNumber); frame.Set(); };
                grab.Failed += (s, e) => Console.WriteLine("Grab failed: " + e.Message);
                recorder.RecordingStatus += (s, e) => Console.WriteLine("Recording: " + e.IsRecording);
                recorder.Setup(new RecorderXml { Directory = folder, SubFolder = false, FileNamePrefix = "mockup", IsTimeSpanEnabled = timeLapse > 0, TimeSpan = timeLapse, IsPreRecordingEnabled = preRecording }.XMLData);

                grab.Start();
                frame.WaitOne(5000);
                // Recording starts at the frame after the newest one seen. If no frame arrived
                // within 5 s, last is still 0 and start is 1.
                ulong start = (ulong)Interlocked.Read(ref last) + 1;
                try
                {
                    recorder.Start(start);
                }
                catch (IOException e)
                {
                    Console.WriteLine("Recording failed: " + e.Message);
                    grab.Stop();
                    device.Disconnect();
                    return 1;
                }
                // With start 8 and 20 frames, this waits until frame 27 is seen, so frames 8 to 27
                // are recorded; each wake or timeout only re-checks the condition.
                while ((ulong)Interlocked.Read(ref last) < start + (ulong)frames - 1)
                    frame.WaitOne(5000);
                // Frames can arrive faster than this loop runs, so stop may lie past start plus
                // frames minus one.
                ulong stop = (ulong)Interlocked.Read(ref last);
                recorder.Stop(stop);
                var settings = new RecorderXml { XMLData = device.XMLData.Element(XmlNames.RecorderXName) };
                grab.Stop();
                device.Disconnect();

                // Picks the newest matching file by last write time; Last throws if the folder has
                // none.
                string file = Directory.GetFiles(folder, "mockup*.seq").OrderBy(File.GetLastWriteTime).Last();
                Console.WriteLine("Frames {0}..{1}: {2} recorded, {3} lost, lost while grabbing {4}", start, stop, settings.FrameCount, settings.LostImages, grab.LostFrames);
                Console.WriteLine("{0}: {1} bytes", file, new FileInfo(file).Length);
            }
            ((IDisposable)device).Dispose();
        }
        return 0;
    }
}
