using System;
using System.Linq;
using System.Xml.Linq;
using Valvobex.Cronos.Entities.XmlUtils;
using Valvobex.Cronos.Net.Devices;
using Valvobex.Cronos.Net.Devices.Camera.IR;
using Xunit;

public class RTSPCameraTests : DevicePluginTests
{
    private void Connect(string ip = "127.0.0.1")
    {
        device.Connect(new IdentityXml { IP = ip }.XMLData);
    }

    [Fact]
    public void ConnectsAndStreamsTheCamera()
    {
        Assert.IsType<RTSPCamera>(device);
        // Any address other than the emulated camera's fails to connect and leaves the device
        // disconnected.
        Assert.Throws<DeviceConnectionFailedException>(() => Connect("127.0.0.2"));
        Assert.False(device.IsConnected());

        Connect();
        var grab = (IGrabContinous)device;
        grab.Start();
        var first = Next();
        var second = Next();
        grab.Stop();
        // The camera information is read before Disconnect, while the device still holds it.
        var info = device.XMLData.Element(XmlNames.CameraInformationXName);
        device.Disconnect();

        Assert.Equal(FrameSize, first.Data.Length);
        // Consecutive frames are numbered one apart.
        Assert.Equal(first.FrameNumber + 1, second.FrameNumber);
        Assert.Equal("Emulated camera", (string)info.Attribute("Name"));
        Assert.False(device.IsConnected());
    }

    [Fact]
    public void NumbersFramesOnOnceAStartHasWaitedForTheCameraToRestore()
    {
        // The emulated camera is looked up by address, so its flags persist beyond this device;
        // the finally block clears RestoreSupported and sets ContinuesAdjust whether or not the
        // test passes.
        var camera = Valvobex.Cronos.Net.Communication.EmulatedCamera.Find("127.0.0.1");
        camera.RestoreSupported = true;
        try
        {
            Connect();
            var grab = (IGrabContinous)device;
            grab.Start();
            var numbers = Enumerable.Range(0, 40).Select(i => Next().FrameNumber).ToList();
            grab.Stop();

            // Distinct keeps first-seen order, so the list equals its distinct form only if none
            // of the 40 frame numbers repeats.
            Assert.Equal(numbers.Distinct(), numbers);
        }
        finally
        {
            camera.RestoreSupported = false;
            camera.ContinuesAdjust = true;
        }
    }

    [Fact]
    public void ReadsBackTheSettingsWrittenToTheCamera()
    {
        var control = (IIRCameraControl)device;
        // Before Connect, setting the frame rate throws InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => control.SetFrameRate(0));
        Connect();
        control.SetShutter(true);
        Assert.True(control.GetShutter());
        control.SetShutter(false);
        Assert.False(control.GetShutter());
        control.SetFocusPosition(300);
        Assert.Equal(300, control.GetFocusPosition());

        // The frame rate is an index into the listed rates: 2 selects 30, and 3 is past the three
        // entries, so it is out of range.
        control.SetFrameRate(2);
        XElement rates = control.GetFrameRates();
        Assert.Equal(2, control.GetFrameRate());
        Assert.Equal(new[] { 7.5, 15, 30 }, rates.Elements(XmlNames.FrameRateXName).Select(e => (double)e.Attribute(XmlNames.ValueAttributeXName)));
        Assert.Equal(2, (int)rates.Attribute(XmlNames.SelectedValueAttributeXName));
        Assert.Throws<ArgumentOutOfRangeException>(() => control.SetFrameRate(3));
        // A frame-rate change does not start a stream that was not grabbing.
        Assert.False(frames.TryTake(out _, 300));
    }

    [Fact]
    public void ReadsTheFocusLimitFromTheCameraOnceConnected()
    {
        var control = (IIRCameraControl)device;
        // Asked before the camera is connected, the read fails and gives no limit to keep.
        control.GetFocusMax();
        Connect();
        Assert.Equal(1000, control.GetFocusMax());
    }

    [Fact]
    public void SwitchesImageFormatWhileGrabbing()
    {
        Connect();
        var grab = (IGrabContinous)device;
        grab.Start();
        Assert.Equal(FrameSize, Next().Data.Length);
        device.SelectDataFormat(1);
        XElement formats = device.EnumDataFormats();
        // Frames queued before the switch are drained so that Next returns one in the new format.
        while (frames.TryTake(out _)) { }
        var frame = Next();
        device.SelectDataFormat(0);
        grab.Stop();

        Assert.False(grab.IsGrabbing());
        // Format 1 gives 160 × 120 × 2 = 38400 bytes, a quarter of FrameSize's 153600.
        Assert.Equal(160 * 120 * 2, frame.Data.Length);
        Assert.Equal(1, (int)formats.Attribute(XmlNames.SelectedValueAttributeXName));
        Assert.Equal(2, formats.Elements(XmlNames.ImageFormatXName).Count());
    }

    [Fact]
    public void RecordsStreamedFramesToSeq()
    {
        Connect();
        var settings = RecordFrames(out ulong start, out ulong stop, out bool recording, out long length);

        // The file holds exactly FrameCount frames of 153600 bytes with nothing else; if stop is
        // start + 5, that is 6 frames and 921600 bytes.
        Assert.Equal(settings.FrameCount * (long)FrameSize, length);
        Assert.Equal(stop - start + 1, (ulong)settings.FrameCount);
    }
}
