/*
 * Drives FFFRecorder with 64-byte frames in which every byte equals the frame number, so the first
 * byte of each block in the written .seq file shows which frames were kept. Create fills
 * RecorderXml settings, sets the image size and then applies Setup. The tests add images with a
 * byte offset and a time, start and stop the recorder, and read the results back from the .seq
 * file and from the Settings XML the recorder produces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valvobex.Cronos.Entities.XmlUtils;
using Valvobex.Cronos.Net.Devices.Recorder;
using Xunit;

public class FFFRecorderTests : IDisposable
{
    private const int Size = 64;
    private readonly string dir = Path.Combine(Path.GetTempPath(), "rec" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }

    private FFFRecorder Create(Action<RecorderXml> setup = null)
    {
        var settings = new RecorderXml { Directory = dir, FileNamePrefix = "rec" };
        setup?.Invoke(settings);
        var recorder = new FFFRecorder();
        recorder.SetImageSize(Size);
        recorder.Setup(settings.XMLData);
        return recorder;
    }

    private static byte[] Frame(int n) => Enumerable.Repeat((byte)n, Size).ToArray();

    private byte[] ReadSeq()
    {
        // Single fails unless exactly one .seq file exists anywhere under the folder.
        string file = Directory.GetFiles(dir, "*.seq", SearchOption.AllDirectories).Single();
        return File.ReadAllBytes(file);
    }

    [Fact]
    public void RecordsFramesToSeqAndReportsStatus()
    {
        var recorder = Create();
        var states = new List<RECORDING_STATE>();
        recorder.RecorderStatusChanged += (s, e) => states.Add(e.State);
        recorder.Start(0);
        Assert.True(recorder.IsRecording());
        for (int i = 1; i <= 5; i++) recorder.AddImage(Frame(i), 0, i * 10);
        recorder.Stop(5);

        byte[] data = ReadSeq();
        // 5 × 64 = 320 bytes, so the file holds nothing but frame data.
        Assert.Equal(5 * Size, data.Length);
        Assert.Equal(Enumerable.Range(1, 5).Select(i => (byte)i), Enumerable.Range(0, 5).Select(i => data[i * Size]));
        var settings = new RecorderXml { XMLData = recorder.Settings };
        Assert.Equal(5u, settings.FrameCount);
        // Recordings go to a subfolder named after the current date as yyMMdd, and the file name
        // starts with the prefix.
        string file = Directory.GetFiles(Path.Combine(dir, DateTime.Now.ToString("yyMMdd")), "rec*.seq").Single();
        Assert.EndsWith(Path.GetFileName(file), settings.URI);
        // One status change on Start and one on Stop.
        Assert.Equal(new[] { RECORDING_STATE.RECORDING, RECORDING_STATE.IDLE }, states.ToArray());
        Assert.False(recorder.IsRecording());
    }

    [Theory]
    [InlineData(true, 7)]
    [InlineData(false, 3)]
    public void PreRecordedFramesAreWrittenOnlyWithPreRecording(bool preRecording, int expectedFrames)
    {
        var recorder = Create(s => s.IsPreRecordingEnabled = preRecording);
        for (int i = 1; i <= 4; i++) recorder.AddImage(Frame(i), 0, i);
        recorder.Start(5);
        for (int i = 5; i <= 7; i++) recorder.AddImage(Frame(i), 0, i);
        recorder.Stop(7);

        byte[] data = ReadSeq();
        Assert.Equal(expectedFrames * Size, data.Length);
        // With pre-recording, all 7 frames are written and the file starts with frame 1 (8 - 7);
        // without it, only frames 5 to 7 are written, starting with 5 (8 - 3).
        Assert.Equal((byte)(8 - expectedFrames), data[0]);
    }

    [Fact]
    public void TimeLapseKeepsOneFramePerSpanAndEndsOnTheStopFrame()
    {
        var recorder = Create(s => { s.IsTimeSpanEnabled = true; s.TimeSpan = 100; });
        recorder.Start(0);
        // Times run 1000, 1010, … 1240; with a span of 100, frames 1 (1000), 11 (1100) and 21
        // (1200) open new spans, and Stop adds the last frame, 25.
        for (int i = 1; i <= 25; i++) recorder.AddImage(Frame(i), 0, 1000 + (i - 1) * 10);
        recorder.Stop(25);

        byte[] data = ReadSeq();
        Assert.Equal(new byte[] { 1, 11, 21, 25 }, Enumerable.Range(0, data.Length / Size).Select(i => data[i * Size]));
    }

    [Fact]
    public void TimeLapseStopFrameIsTakenFromTheImageOffset()
    {
        var recorder = Create(s => { s.IsTimeSpanEnabled = true; s.TimeSpan = 100; });
        recorder.Start(0);
        // Each image carries 4 leading bytes that the offset of 4 skips; all five fall in one
        // span, so only frame 1 is kept and Stop adds frame 5 without its prefix.
        for (int i = 1; i <= 5; i++) recorder.AddImage(new byte[4].Concat(Frame(i)).ToArray(), 4, 1000 + (i - 1) * 10);
        recorder.Stop(5);

        byte[] data = ReadSeq();
        Assert.Equal(new[] { Frame(1), Frame(5) }, Enumerable.Range(0, data.Length / Size).Select(i => data.Skip(i * Size).Take(Size).ToArray()));
    }

    [Fact]
    public void FramesMissingFromTheCounterAreCountedLost()
    {
        var recorder = Create();
        recorder.Start(0);
        recorder.AddImage(Frame(1), 0, 1);
        recorder.AddImage(Frame(2), 0, 2);
        // Two frames were seen and then the counter reads 5: the gap of 3 is counted as lost,
        // while FrameCount counts only the 3 frames actually given.
        recorder.SetFrameCounter(5);
        recorder.AddImage(Frame(6), 0, 6);
        recorder.Stop(6);

        var settings = new RecorderXml { XMLData = recorder.Settings };
        Assert.Equal(3u, settings.LostImages);
        Assert.Equal(3u, settings.FrameCount);
    }

    [Fact]
    public void FolderThatCannotBeWrittenFailsTheStart()
    {
        Directory.CreateDirectory(dir);
        string file = Path.Combine(dir, "file");
        File.WriteAllText(file, "");
        // The folder path names an existing file, so no recording folder can be made there.
        var settings = new RecorderXml { Directory = file };
        var recorder = new FFFRecorder();
        recorder.SetImageSize(Size);
        recorder.Setup(settings.XMLData);

        Assert.ThrowsAny<IOException>(() => recorder.Start(0));
        Assert.False(recorder.IsRecording());
    }
}
