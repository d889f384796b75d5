/*
 * Runs the mockup camera plugin through the shared device fixture at 3 frames per second. It
 * connects only with its advertised format, streams frames of 320 × 240 × 2 = 153,600 bytes,
 * replays a .seq file set by Path, and records streamed frames into a .seq file. Connect uses the
 * plugin's first format.
 */
using System;
using System.IO;
using System.Linq;
using Valvobex.Cronos.Entities.XmlUtils;
using Valvobex.Cronos.Net.Devices;
using Valvobex.Cronos.Net.Devices.Camera.IR;
using Xunit;

public class MockupCameraTests : DevicePluginTests
{
    public MockupCameraTests()
    {
        ((IIRCameraControl)device).SetFrameRate(3);
    }

    private void Connect()
    {
        device.Connect(new IdentityXml { FormatIDs = plugin.Formats[0] }.XMLData);
    }

    [Fact]
    public void ConnectsWithTheAdvertisedFormatAndStreams()
    {
        // A format the plugin does not advertise makes Connect throw InvalidOperationException,
        // and the valid connect still works afterwards.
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
        // The file holds two frames, the first all 1s and the second all 2s; reading three gives
        // 1, 2, 1, so playback starts over after the last frame.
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
        var settings = RecordFrames(out ulong start, out ulong stop, out bool recording, out long length);

        Assert.True(recording);
        // The file holds nothing but the frames: for example, 6 frames give 6 × 153,600 = 921,600
        // bytes.
        Assert.Equal(settings.FrameCount * (long)FrameSize, length);
        // Frames from start to stop inclusive, less the lost ones, equal the recorded count: start
        // 10, stop 15 and one lost frame give 5.
        Assert.Equal(stop - start + 1 - settings.LostImages, (ulong)settings.FrameCount);
    }
}
