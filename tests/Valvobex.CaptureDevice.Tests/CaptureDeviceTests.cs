/*
 * Drives the CaptureDevice that the DevicePluginTests base class provides as device. It covers
 * connecting, streaming frames, reading camera information, reading back camera control settings,
 * and recording frames. Next, FrameSize and RecordFrames are inherited helpers.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Valvobex.Cronos.Entities.XmlUtils;
using Valvobex.Cronos.Net.Devices;
using Valvobex.Cronos.Net.Devices.Camera.IR;
using Xunit;

public class CaptureDeviceTests : DevicePluginTests
{
    private void Connect(string ip = "127.0.0.1")
    {
        device.Connect(new IdentityXml { IP = ip }.XMLData);
    }

    [Fact]
    public void ConnectsAndStreamsTheCamera()
    {
        Assert.IsType<CaptureDevice>(device);
        // A failed connect must throw DeviceConnectionFailedException and leave the device
        // disconnected.
        Assert.Throws<DeviceConnectionFailedException>(() => Connect("127.0.0.2"));
        Assert.False(device.IsConnected());

        Connect();
        var grab = (IGrabContinous)device;
        grab.Start();
        var first = Next();
        var second = Next();
        grab.Stop();
        var info = device.XMLData.Element(XmlNames.CameraInformationXName);
        device.Disconnect();

        Assert.Equal(FrameSize, first.Data.Length);
        Assert.True(second.FrameNumber > first.FrameNumber);
        Assert.Equal("Emulated camera", (string)info.Attribute("Name"));
        // The frame counter is read after Stop and must have reached at least the number of the
        // last frame taken.
        Assert.True((long)info.Attribute("FrameCounter") >= (long)second.FrameNumber);
        Assert.False(device.IsConnected());
    }

    [Fact]
    public void ReadsBackTheSettingsWrittenToTheCamera()
    {
        Connect();
        var control = (IIRCameraControl)device;
        control.SetShutter(true);
        Assert.True(control.GetShutter());
        control.SetShutter(false);
        Assert.False(control.GetShutter());
        control.SetFocusPosition(300);
        Assert.Equal(300, control.GetFocusPosition());
        Assert.Equal(1000, control.GetFocusMax());

        control.SetFrameRate(2);
        XElement rates = control.GetFrameRates();
        Assert.Equal(2, control.GetFrameRate());
        // Frame rates are addressed by index: index 2 selects 30 of 7.5, 15 and 30. Index 3 is
        // past the end, so it is rejected.
        Assert.Equal(new[] { 7.5, 15, 30 }, rates.Elements(XmlNames.FrameRateXName).Select(e => (double)e.Attribute(XmlNames.ValueAttributeXName)));
        Assert.Equal(2, (int)rates.Attribute(XmlNames.SelectedValueAttributeXName));
        Assert.Throws<ArgumentOutOfRangeException>(() => control.SetFrameRate(3));
        control.SetFrameRate(0);
        Assert.Equal(0, control.GetFrameRate());
    }

    [Fact]
    public void RecordsStreamedFramesToSeq()
    {
        Connect();
        var settings = RecordFrames(out ulong start, out ulong stop, out bool recording, out long length);

        // Length is the frame count times the bytes per frame. Frame numbers from start to stop
        // inclusive, minus lost images, must equal the count. For example, start 10, stop 19 and 1
        // lost give 10 − 1 = 9 frames.
        Assert.Equal(settings.FrameCount * (long)FrameSize, length);
        Assert.Equal(stop - start + 1 - settings.LostImages, (ulong)settings.FrameCount);
    }
}
