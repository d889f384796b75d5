using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Valvobex.Cronos.Entities.XmlUtils;
using Valvobex.Cronos.Net.Devices;
using Xunit;

/// <summary>
/// What the device-plugin tests (034, 033, 035; this file is linked into each) share: the plugin's
/// device, the frames it streams, and a recording of streamed frames to a .seq file.
/// </summary>
public abstract class DevicePluginTests : IDisposable
{
    protected const int FrameSize = 320 * 240 * 2;
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "plugin" + Guid.NewGuid().ToString("N"));
    protected readonly DevicePlugin plugin = new DevicePlugin();
    protected readonly IDevice device;
    protected readonly BlockingCollection<GrabContinousCompletedEventArgs> frames = new BlockingCollection<GrabContinousCompletedEventArgs>();

    protected DevicePluginTests()
    {
        device = plugin.Create(plugin.Identifiers[0]);
        ((IGrabContinous)device).Completed += (s, e) => frames.Add(e);
    }

    public void Dispose()
    {
        ((IDisposable)device).Dispose();
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }

    protected GrabContinousCompletedEventArgs Next()
    {
        Assert.True(frames.TryTake(out var frame, 5000));
        return frame;
    }

    /// <summary>
    /// On a connected device: streams, records from the first frame streamed after the recorder has
    /// started until five more have come, and gives the recorder's settings, the .seq file's length and whether the recorder
    /// said it was recording once started.
    /// </summary>
    protected RecorderXml RecordFrames(out ulong start, out ulong stop, out bool recordingOnceStarted, out long length)
    {
        var recorder = (IRecorder)device;
        recorder.Setup(new RecorderXml { Directory = dir, SubFolder = false }.XMLData);
        var grab = (IGrabContinous)device;
        grab.Start();
        // The recorder records the frames that come once it has started; it is started between two
        // streams, so the first frame of the second is the first one recorded.
        ulong last = Next().FrameNumber;
        grab.Stop();
        while (frames.TryTake(out var frame)) last = frame.FrameNumber;
        recorder.Start(last + 1);
        recordingOnceStarted = recorder.IsRecording;
        grab.Start();
        start = Next().FrameNumber;
        while ((stop = Next().FrameNumber) < start + 5) { }
        recorder.Stop(stop);
        var settings = new RecorderXml { XMLData = device.XMLData.Element(XmlNames.RecorderXName) };
        grab.Stop();

        length = new FileInfo(Directory.GetFiles(dir, "*.seq").Single()).Length;
        return settings;
    }
}
