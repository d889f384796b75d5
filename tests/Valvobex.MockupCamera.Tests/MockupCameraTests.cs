using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Valvobex.Cronos.Entities.XmlUtils;
using Valvobex.Cronos.Net.Devices;
using Valvobex.Cronos.Net.Devices.Camera.IR;
using Xunit;

public class MockupCameraTests : IDisposable
{
    private const int FrameSize = 320 * 240 * 2;
    private readonly string dir = Path.Combine(Path.GetTempPath(), "mock" + Guid.NewGuid().ToString("N"));
    private readonly DevicePlugin plugin = new DevicePlugin();
    private readonly IDevice device;
    private readonly BlockingCollection<GrabContinousCompletedEventArgs> frames = new BlockingCollection<GrabContinousCompletedEventArgs>();

    public MockupCameraTests()
    {
        device = plugin.Create(plugin.Identifiers[0]);
        ((IGrabContinous)device).Completed += (s, e) => frames.Add(e);
        ((IIRCameraControl)device).SetFrameRate(3);
    }

    public void Dispose()
    {
        ((IDisposable)device).Dispose();
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }

    private void Connect()
    {
        device.Connect(new IdentityXml { FormatIDs = plugin.Formats[0] }.XMLData);
    }

    private GrabContinousCompletedEventArgs Next()
    {
        Assert.True(frames.TryTake(out var frame, 5000));
        return frame;
    }

    [Fact]
    public void ConnectsWithTheAdvertisedFormatAndStreams()
    {
        Assert.Throws<InvalidOperationException>(() => device.Connect(new IdentityXml { FormatIDs = "X;IR;FFF" }.XMLData));
        Connect();
        var grab = (IGrabContinous)device;
        grab.Start();
        var first = Next();
        var second = Next();
        grab.Stop();
        device.Disconnect();

        Assert.Equal(FrameSize, first.Data.Length);
        Assert.True(second.FrameNumber > first.FrameNumber);
        Assert.False(grab.IsGrabbing());
    }

    [Fact]
    public void PlaysTheSequenceGivenByPath()
    {
        Directory.CreateDirectory(dir);
        string sequence = Path.Combine(dir, "Sequence.seq");
        File.WriteAllBytes(sequence, Enumerable.Repeat((byte)1, FrameSize).Concat(Enumerable.Repeat((byte)2, FrameSize)).ToArray());
        ((MockupCamera)device).Path(sequence);
        Connect();
        ((IGrabContinous)device).Start();
        var data = Enumerable.Range(0, 3).Select(i => ((byte[])Next().Data)[0]).ToArray();
        ((IGrabContinous)device).Stop();

        Assert.Equal(new byte[] { 1, 2, 1 }, data);
    }

    [Fact]
    public void RecordsStreamedFramesToSeq()
    {
        Connect();
        var recorder = (IRecorder)device;
        recorder.Setup(new RecorderXml { Directory = dir, SubFolder = false }.XMLData);
        var grab = (IGrabContinous)device;
        grab.Start();
        ulong start = Next().FrameNumber + 1;
        recorder.Start(start);
        Assert.True(recorder.IsRecording);
        ulong stop;
        while ((stop = Next().FrameNumber) < start + 5) { }
        recorder.Stop(stop);
        var settings = new RecorderXml { XMLData = device.XMLData.Element(XmlNames.RecorderXName) };
        grab.Stop();

        long length = new FileInfo(Directory.GetFiles(dir, "*.seq").Single()).Length;
        Assert.Equal(settings.FrameCount * (long)FrameSize, length);
        Assert.Equal(stop - start + 1 - settings.LostImages, (ulong)settings.FrameCount);
    }
}
