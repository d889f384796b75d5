/*
 * Runs against a live GigE Vision camera found by a network scan. Tests expect exactly one device,
 * at the address in GIGEVISION_CAMERA_IP or else 127.0.0.1. Each test connects its own camera
 * object and checks one feature: connection state, node read and write, the thermal controls, the
 * asynchronous range selection, and frame streaming. Streaming tests hand frames from the camera's
 * delivery thread to the test thread through events with a 5-second limit. RawCamera swaps in an
 * undecoded stream so raw frame bytes can be inspected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Valvobex.Atlas.Gigevision;
using Valvobex.Atlas.Gigevision.Remote;
using Valvobex.Atlas.Gigevision.Streaming;
using Valvobex.Atlas.Image;
using Xunit;

namespace Valvobex.Atlas.Gigevision.Tests
{
    public class GigevisionTests
    {
        /// <summary>
        /// Single throws unless the scan finds exactly one device, so every test that uses this
        /// helper needs exactly one camera on the network.
        /// </summary>
        private static async Task<string> CameraAddress()
        {
            using (var scanner = new GigeVisionScanner())
            {
                return (await scanner.Scan()).Single().IpAddress;
            }
        }

        [Fact]
        public async Task ScanListsTheCameraOnTheNetworkAgainAndAgain()
        {
            using (var scanner = new GigeVisionScanner())
            {
                GigeVisionDevice device = (await scanner.Scan()).Single();
                // The expected address is the same one CameraAddress connects to in the other
                // tests.
                Assert.Equal(Environment.GetEnvironmentVariable("GIGEVISION_CAMERA_IP") ?? "127.0.0.1", device.IpAddress);
                Assert.False(string.IsNullOrEmpty(device.DeviceId));
                Assert.False(string.IsNullOrEmpty(device.MacAddress));

                // The native discovery made by the first scan is reused.
                Assert.Equal(device.DeviceId, (await scanner.Scan()).Single().DeviceId);
            }
        }

        [Fact]
        public async Task ConnectToTheCameraAddressSucceedsAndGivesRemote()
        {
            using (var camera = new GigeVisionThermalCamera())
            {
                // Connect is awaited and reports success through its GigeVisionError value, not
                // through an exception.
                Assert.Equal(GigeVisionError.OK, await camera.Connect(await CameraAddress()));
                Assert.True(camera.IsConnected);
                Assert.NotNull(camera.Remote);
                Assert.True(camera.Heartbeat());

                // After Disconnect, Remote is null and Heartbeat reports false, the same as before
                // any connection.
                camera.Disconnect();
                Assert.False(camera.IsConnected);
                Assert.Null(camera.Remote);
                Assert.False(camera.Heartbeat());
            }
        }

        [Fact]
        public async Task ConnectToAnotherAddressGivesCameraNotFound()
        {
            using (var camera = new GigeVisionThermalCamera())
            {
                // Reconnecting drops the earlier link.
                Assert.Equal(GigeVisionError.OK, await camera.Connect(await CameraAddress()));
                // The failed second Connect leaves the camera unconnected, even though the first
                // link was good.
                Assert.Equal(GigeVisionError.CameraNotFound, await camera.Connect("127.0.0.2"));
                Assert.False(camera.IsConnected);
                Assert.Null(camera.Remote);
                Assert.False(camera.Heartbeat());
                // ThermalRemoteControl can still be reached while unconnected, and its calls
                // return CameraNotFound.
                Assert.Equal(GigeVisionError.CameraNotFound, camera.ThermalRemoteControl.SetInteger("FocusPos", 1));
            }
        }

        [Fact]
        public async Task RemoteSettingsAreKeptAndReadBack()
        {
            using (var camera = new GigeVisionThermalCamera())
            {
                await camera.Connect(await CameraAddress());
                GigeVisionRemoteControl remote = camera.Remote;

                Assert.Equal(GigeVisionError.OK, remote.SetInteger("FocusPos", 4711));
                Assert.Equal(GigeVisionError.OK, remote.SetFloat("FocusDistance", 2.5f));
                Assert.Equal(GigeVisionError.OK, remote.SetBoolean("TestPattern", true));
                Assert.Equal(GigeVisionError.OK, remote.SetEnumAsInt("CurrentFOV", (int)DualFOVMode.Tele));

                Assert.Equal(GigeVisionError.OK, remote.GetInteger("FocusPos", out int position));
                Assert.Equal(GigeVisionError.OK, remote.GetFloat("FocusDistance", out float distance));
                Assert.Equal(GigeVisionError.OK, remote.GetBoolean("TestPattern", out bool pattern));
                Assert.Equal(GigeVisionError.OK, camera.ThermalRemoteControl.CameraControl.GetDualFOVMode(out DualFOVMode mode));
                // Every value written above is read back unchanged, so the camera keeps settings
                // between calls.
                Assert.Equal(4711, position);
                Assert.Equal(2.5f, distance);
                Assert.True(pattern);
                Assert.Equal(DualFOVMode.Tele, mode);

                // A node the camera does not hold is no success.
                Assert.NotEqual(GigeVisionError.OK, remote.GetInteger("NoSuchNode", out _));
            }
        }

        [Fact]
        public async Task ThermalControlListsEnabledRangesAndChecksFocusSpeed()
        {
            using (var camera = new GigeVisionThermalCamera())
            {
                await camera.Connect(await CameraAddress());
                ThermalRemoteControl remote = camera.ThermalRemoteControl;

                Assert.Equal(GigeVisionError.OK, remote.CameraControl.GetTemperatureRanges(out List<TemperatureRange> ranges));
                // Only two ranges are expected, with indexes 0 and 1, and each has Min below Max.
                Assert.Equal(new[] { 0, 1 }, ranges.Select(r => r.Index));
                Assert.True(ranges.All(r => r.Min < r.Max));

                Assert.Equal(GigeVisionError.OK, remote.FocusControl.SetSpeed(100));
                // A speed of 101 throws rather than returning an error code, and the stored speed
                // stays at the last accepted value, 100.
                Assert.Throws<InvalidOperationException>(() => remote.FocusControl.SetSpeed(101));
                Assert.Equal(GigeVisionError.OK, remote.FocusControl.GetSpeed(out int speed));
                Assert.Equal(100, speed);
            }
        }

        [Fact]
        public async Task SelectingATemperatureRangeDoesNotBlockTheCaller()
        {
            using (var camera = new GigeVisionThermalCamera())
            {
                await camera.Connect(await CameraAddress());
                ThermalCameraControl control = camera.ThermalRemoteControl.CameraControl;

                Task<GigeVisionError> selecting = control.SelectTemperatureRange(1);
                // The task is still pending right after the call, so the call returns without
                // blocking the caller.
                Assert.False(selecting.IsCompleted);
                Assert.Equal(GigeVisionError.OK, await selecting);
                // Once the task completes, the camera reports range 1 as selected.
                Assert.Equal(GigeVisionError.OK, control.GetSelectedTemperatureIndex(out int index));
                Assert.Equal(1, index);
            }
        }

        [Fact]
        public async Task StreamDeliversChangingFramesUntilStopped()
        {
            using (var camera = new RawCamera())
            {
                // Grabbing before Connect throws InvalidOperationException instead of returning an
                // error.
                Assert.Throws<InvalidOperationException>(() => camera.Stream.StartGrabbing());
                await camera.Connect(await CameraAddress());

                var frames = new List<byte[]>();
                var three = new ManualResetEvent(false);
                camera.Stream.FrameReceived += (s, e) =>
                {
                    // Frames arrive on another thread, so the list is locked both here and when
                    // the test reads it.
                    lock (frames)
                    {
                        // Only the first Size bytes of the image buffer are copied, into a new
                        // array for each frame.
                        frames.Add(e.Image.Take(e.Size).ToArray());
                        if (frames.Count == 3)
                        {
                            three.Set();
                        }
                    }
                };

                Assert.Equal(GigeVisionError.OK, camera.Stream.StartGrabbing());
                Assert.True(camera.Stream.IsStreaming);
                // Waits up to five seconds for the third frame; a timeout fails the test.
                Assert.True(three.WaitOne(5000));
                camera.Stream.StopGrabbing();

                Assert.False(camera.Stream.IsStreaming);
                // More frames may arrive between the third one and StopGrabbing, so the count is
                // at least three.
                Assert.True(camera.Stream.FramesReceived >= 3);
                lock (frames)
                {
                    // Each raw frame starts with the four bytes "FFF\0".
                    Assert.All(frames, f => Assert.Equal("FFF\0", System.Text.Encoding.ASCII.GetString(f, 0, 4)));
                    // The first two frames differ, so the camera sends changing data and not one
                    // repeated frame.
                    Assert.NotEqual(frames[0], frames[1]);
                }
            }
        }

        [Fact]
        public async Task ThermalStreamDecodesFramesOfTheSizeSetOnTheCamera()
        {
            using (var camera = new GigeVisionThermalCamera())
            {
                await camera.Connect(await CameraAddress());
                // The frame size is set on the camera before grabbing starts, and the decoded
                // image must follow it.
                Assert.Equal(GigeVisionError.OK, camera.Remote.SetInteger("Width", 64));
                Assert.Equal(GigeVisionError.OK, camera.Remote.SetInteger("Height", 48));

                int count = 0;
                var two = new ManualResetEvent(false);
                camera.ThermalStream.ThermalFrameReceived += (s, e) =>
                {
                    // Interlocked keeps the count correct when the handler runs on the delivery
                    // thread; the event is set only when the count reaches exactly two.
                    if (Interlocked.Increment(ref count) == 2)
                    {
                        two.Set();
                    }
                };

                Assert.Equal(GigeVisionError.OK, camera.Stream.StartGrabbing());
                Assert.True(two.WaitOne(5000));
                camera.Stream.StopGrabbing();

                // The image is read after grabbing stops and has the 64 by 48 size set earlier.
                ThermalImage image = camera.ThermalStream.GetThermalImage();
                Assert.Equal(64, image.Width);
                Assert.Equal(48, image.Height);
            }
        }

        [Fact]
        public async Task ThermalStreamDisposedWhileGrabbingKeepsNoImage()
        {
            using (var camera = new GigeVisionThermalCamera())
            {
                await camera.Connect(await CameraAddress());
                ThermalStream stream = camera.ThermalStream;

                // Once a frame has been decoded, the next raw frame is held until the stream is
                // being disposed, and a little longer.
                var decoded = new ManualResetEvent(false);
                var held = new ManualResetEvent(false);
                var disposing = new ManualResetEvent(false);
                stream.ThermalFrameReceived += (s, e) => decoded.Set();
                stream.FrameReceived += (s, e) =>
                {
                    // Only the first raw frame after a decoded one is held; WaitOne(0) tests each
                    // event without waiting.
                    if (decoded.WaitOne(0) && !held.WaitOne(0))
                    {
                        held.Set();
                        // The delivery thread waits up to five seconds for the test to start
                        // disposing, then another 300 ms, so Dispose runs while this frame is
                        // still being delivered.
                        disposing.WaitOne(5000);
                        Thread.Sleep(300);
                    }
                };

                Assert.Equal(GigeVisionError.OK, stream.StartGrabbing());
                Assert.True(held.WaitOne(5000));
                // Signals the held frame just before disposing, so the frame finishes during
                // Dispose.
                disposing.Set();
                stream.Dispose();

                Assert.False(stream.IsStreaming);
                // A frame that finishes during Dispose leaves no thermal image behind.
                Assert.Null(stream.GetThermalImage());
            }
        }

        /// <summary>
        /// A camera with the plain byte stream, so frames are seen without decoding them.
        /// </summary>
        private class RawCamera : GigeVisionCamera
        {
            public RawCamera()
            {
                // Replaces the base camera's stream, so FrameReceived gives the raw bytes that the
                // test inspects.
                Stream = new RawStream(this);
            }
        }

        /// <summary>
        /// Adds nothing to GigeVisionStream. It exists so RawCamera can build a plain stream of its
        /// own.
        /// </summary>
        private class RawStream : GigeVisionStream
        {
            public RawStream(GigeVisionCamera camera) : base(camera)
            {
            }
        }
    }
}
