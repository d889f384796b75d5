/*
 * Tests the live camera code against an emulated camera and, in the Spinnaker tests, a GigE Vision
 * camera at GIGEVISION_CAMERA_IP or 127.0.0.1. It covers discovery and scanning, connecting,
 * streaming frames into a ThermalImage, remote settings, GenICam host parameters, scripts and
 * recording. Results arrive on other threads, so tests poll with WaitFor and fill lists from
 * events under a lock. Cameras live in using blocks so they are disposed even when an assertion
 * fails. Global state, the thread culture and ThermalImage.DefaultTemperatureUnit, is put back in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Live.Device;
using Valvobex.Atlas.Live.Discovery;
using Valvobex.Atlas.Live.Recorder;
using Xunit;

namespace Valvobex.Atlas.Live.Tests
{
    public class LiveTests
    {
        /// <summary>
        /// Checks the condition, then sleeps 20 ms, until it is true or ms milliseconds have
        /// passed. On timeout it returns false, so the caller's Assert.True fails instead of
        /// hanging. The default wait is 10 seconds, and UtcNow keeps local clock changes out of the
        /// deadline.
        /// </summary>
        private static bool WaitFor(Func<bool> condition, int ms = 10000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(ms);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                    return false;
                Thread.Sleep(20);
            }
            return true;
        }

        private static CameraDeviceInfo FindEmulator()
        {
            using (var discovery = new Discovery.Discovery())
            {
                var found = new List<CameraDeviceInfo>();
                // DeviceFound fires on another thread, so adding to the list and counting it share
                // a lock.
                discovery.DeviceFound += (s, e) => { lock (found) found.Add(e.CameraDevice); };
                discovery.Start(Interface.All);
                Assert.True(WaitFor(() => { lock (found) return found.Count > 0; }));
                // After Stop, the helper waits for IsScanning to drop before the using block
                // disposes the discovery object.
                discovery.Stop();
                Assert.True(WaitFor(() => !discovery.IsScanning));
                return found[0];
            }
        }

        [Fact]
        public void DiscoveryListsTheEmulatedCamera()
        {
            CameraDeviceInfo camera = FindEmulator();
            Assert.Equal("EMULATOR_1", camera.DeviceIdentifier);
            Assert.Equal(Interface.Emulator, camera.CameraDeviceType);
            // The emulator must offer exactly one streaming format, the Valvobex file format.
            Assert.Equal(ImageFormat.ValvobexFileFormat, Assert.Single(camera.StreamingFormats));
        }

        private static DeviceIdentifier ScanFirst(Interface interfaces)
        {
            using (var scanner = new ThermalCameraScanner())
            {
                var found = new List<DeviceIdentifier>();
                scanner.DeviceFound += (s, e) => { lock (found) found.Add(e.Device); };
                // Same pattern as FindEmulator, with ThermalCameraScanner, returning the first
                // DeviceIdentifier for the given interfaces.
                scanner.Start(interfaces);
                Assert.True(WaitFor(() => { lock (found) return found.Count > 0; }));
                scanner.Stop();
                return found[0];
            }
        }

        [Fact]
        public void ScannerFindsTheEmulatedCameraOnTheNetworkAndItConnects()
        {
            DeviceIdentifier device = ScanFirst(Interface.Default);
            Assert.Equal(Interface.Network, device.Interface);
            Assert.Equal("Camera Emulator", device.Name);

            using (var camera = new ThermalCamera(false))
            {
                // Resolve turns the scanned identifier into the CameraDeviceInfo that Connect
                // needs.
                CameraDeviceInfo info = ThermalCameraScanner.Resolve(device);
                Assert.Equal("EMULATOR_1", info.DeviceIdentifier);
                camera.Connect(info);
                Assert.True(WaitFor(() => camera.IsConnected));
            }
        }

        [Fact]
        public void ScannerListsTheEmulatorOnceAfterARestart()
        {
            using (var scanner = new ThermalCameraScanner())
            {
                scanner.Start(Interface.Emulator);
                // Starting twice must not list the emulator twice; Assert.Single fails on two
                // entries. Cameras is read right after Start without waiting, so the entry is
                // expected straight away.
                scanner.Start(Interface.Emulator);
                Assert.Equal("EMULATOR_1", Assert.Single(scanner.Cameras).DeviceId);
            }
        }

        [Fact]
        public void ScannerListsTheGigeVisionCamera()
        {
            DeviceIdentifier device = ScanFirst(Interface.Spinnaker);
            Assert.Equal(Interface.Spinnaker, device.Interface);
            // Source holds the camera's address, with the same variable and fallback as in
            // SpinnakerCameraStreamsFramesIntoThermalImage.
            Assert.Equal(Environment.GetEnvironmentVariable("GIGEVISION_CAMERA_IP") ?? "127.0.0.1", device.Source);
        }

        [Fact]
        public void EmulatedCameraStreamsFramesIntoThermalImage()
        {
            using (var camera = new ThermalCamera())
            {
                camera.Connect(ThermalCameraScanner.Resolve(new DeviceIdentifier { Interface = Interface.Emulator, Source = "Emulator" }));
                // Waits for a second frame before reading ThermalImage; the emulator's frames are
                // 160 by 120.
                Assert.True(WaitFor(() => camera.FrameCount >= 2));
                var image = camera.ThermalImage;
                Assert.Equal(160, image.Width);
                Assert.Equal(120, image.Height);
                camera.StopGrabbing();
            }
        }

        [Fact]
        public void SpinnakerCameraStreamsFramesIntoThermalImage()
        {
            string ip = Environment.GetEnvironmentVariable("GIGEVISION_CAMERA_IP") ?? "127.0.0.1";
            using (var camera = new ThermalCamera())
            {
                camera.Connect(ThermalCameraScanner.Resolve(new DeviceIdentifier { Interface = Interface.Spinnaker, Source = ip, Name = "GigE" }));
                Assert.True(WaitFor(() => camera.FrameCount >= 2));
                Assert.True(camera.ThermalImage.Width > 0);
                camera.StopGrabbing();
            }
        }

        [Fact]
        public void SettingsWrittenAreReadBack()
        {
            using (var camera = new ThermalCamera(false))
            {
                camera.Connect(CameraDeviceInfo.Create("Emulator", Interface.Emulator));
                Assert.True(WaitFor(() => camera.IsConnected));
                var settings = camera.RemoteControl.CameraSettings;
                // Reading emissivity before any write is expected to fail. After the write, the
                // read is retried until it returns 0.87, with failures counted as not yet.
                Assert.Throws<Remote.CommandFailedException>(() => settings.GetObjectEmissivity());
                settings.SetObjectEmissivity(0.87);
                Assert.True(WaitFor(() => { try { return settings.GetObjectEmissivity() == 0.87; } catch (Remote.CommandFailedException) { return false; } }));
                camera.FrameRateIndex = 1;
                // FrameRateIndex is read back at once, with no polling.
                Assert.Equal(1, camera.FrameRateIndex);
            }
        }

        /// <summary>A camera whose ProcessData, run on the connection thread after each dispatch, takes a while.</summary>
        private class BusyCamera : ThermalCamera
        {
            public BusyCamera() : base(false) { }

            protected override void ProcessData()
            {
                // At 300 ms per call, several Set calls can be issued while one ProcessData is
                // still running.
                Thread.Sleep(300);
            }
        }

        private static bool ReadsBack(Func<double> get, double value)
        {
            // Exact double equality is used, which holds when the value comes back as sent. A
            // failed command means not yet, not the end of the wait.
            try { return get() == value; } catch (Remote.CommandFailedException) { return false; }
        }

        [Fact]
        public void SettingsQueuedWhileTheConnectionThreadIsBusyAreAllSent()
        {
            using (var camera = new BusyCamera())
            {
                camera.Connect(CameraDeviceInfo.Create("Emulator", Interface.Emulator));
                Assert.True(WaitFor(() => camera.IsConnected));
                var settings = camera.RemoteControl.CameraSettings;
                settings.SetObjectDistance(2.5);
                Assert.True(WaitFor(() => ReadsBack(settings.GetObjectDistance, 2.5)));
                settings.SetReflectedTemperature(21.5);
                settings.SetAtmosphericTemperature(18.5);
                // The two settings are queued back to back while the thread sleeps. Both must read
                // back, so the second is not lost behind the first.
                Assert.True(WaitFor(() => ReadsBack(settings.GetReflectedTemperature, 21.5) && ReadsBack(settings.GetAtmosphericTemperature, 18.5)));
            }
        }

        [Fact]
        public void HostParameterListHoldsBooleanParametersThatReadBackFromHost()
        {
            using (var camera = new ThermalGigabitCamera(false))
            {
                camera.Connect(CameraDeviceInfo.Create("Emulator", Interface.Emulator));
                Assert.True(WaitFor(() => camera.IsConnected));

                // The emulated camera answers the host parameter list written to it.
                var list = new XElement("GenICamParameters",
                    new XElement("GenICamParameter", new XAttribute("Type", "Integer"), new XAttribute("Category", "Transport"),
                        new XAttribute("Name", "PacketSize"), new XAttribute("Description", "Packet size"), new XAttribute("Value", "1500")),
                    new XElement("GenICamParameter", new XAttribute("Type", "Boolean"), new XAttribute("Category", "Transport"),
                        new XAttribute("Name", "PacketResend"), new XAttribute("Description", "Resend lost packets"), new XAttribute("Value", "true")));
                using (var device = new VALVOBEXCameraAdapter.EmulatedCamera())
                {
                    device.Connect(VALVOBEXCameraAdapter.EmulatedCamera.Source);
                    // A separate EmulatedCamera connection writes the list with a
                    // SetHostCommunicationParameters command. The whole list travels as the string
                    // value of the Cmds parameter, XML inside XML.
                    device.ExecuteCommand(new XElement("DeviceCommand", new XAttribute("Name", "SetHostCommunicationParameters"),
                        new XElement("Input", new XElement("Parameter", new XAttribute("Name", "Cmds"), new XAttribute("Type", "STRING"), new XAttribute("Value", list.ToString()))),
                        new XElement("Output")));
                }

                List<GenICamParameter> parameters = camera.DeviceControl.GetHostCommunicationParameters();
                // The list must come back in the written order, and the Boolean entry must become
                // a GenICamBoolean whose Value reads the written "true".
                Assert.Equal(new[] { "PacketSize", "PacketResend" }, parameters.Select(p => p.Name));
                var resend = Assert.IsType<GenICamBoolean>(parameters[1]);
                Assert.Equal(GenICamType.Boolean, resend.Type);
                Assert.True(resend.Value);

                // Written as a host parameter, and read back from there.
                resend.Value = false;
                // Setting Value writes to the host; each poll calls Refresh to re-read it until it
                // reads false.
                Assert.True(WaitFor(() => { try { resend.Refresh(); return !resend.Value; } catch (Remote.CommandFailedException) { return false; } }));
            }
        }

        [Fact]
        public void ScriptSleepAndSetLinesAreNotReportedAsErrors()
        {
            using (var camera = new ThermalCamera(false))
            {
                camera.Connect(CameraDeviceInfo.Create("Emulator", Interface.Emulator));
                Assert.True(WaitFor(() => camera.IsConnected));
                var errors = new List<string>();
                var script = new StringReader("sleep 10\nremote SET path=\"Test.Value\" 3\n");
                // A sleep line and a remote SET of Test.Value to 3. Neither may report an error,
                // and only the SET gives a result. Result blocks until the script ends.
                List<Remote.Script.RemoteValue> result = camera.RemoteControl.Script.Run(script, null, errors.Add).Result;
                Assert.Empty(errors);
                Assert.Equal(3, Assert.Single(result).Value);
            }
        }

        [Fact]
        public void ScriptSetTakesADecimalPointInACommaCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses the comma as decimal separator and the dot as group separator, so
            // current-culture parsing would read "2.5" as 25. The script must still read 2.5.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                using (var camera = new ThermalCamera(false))
                {
                    camera.Connect(CameraDeviceInfo.Create("Emulator", Interface.Emulator));
                    Assert.True(WaitFor(() => camera.IsConnected));
                    var script = new StringReader("remote SET path=\"Test.Value\" 2.5\n");
                    Assert.Equal(2.5, Assert.Single(camera.RemoteControl.Script.Run(script, null, null).Result).Value);
                }
            }
            finally
            {
                // Restored so later code on this thread runs under its earlier culture.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void RecordingWritesAFileThatOpensAgain()
        {
            string path = Path.Combine(Path.GetTempPath(), "live-" + Guid.NewGuid().ToString("N") + ".csq");
            // The imaging-engine stand-in computes in signal units only (temperatures need the calibration).
            TemperatureUnit unit = ThermalImage.DefaultTemperatureUnit;
            // The static default is switched before the camera creates its ThermalImage and
            // restored in finally.
            ThermalImage.DefaultTemperatureUnit = TemperatureUnit.Signal;
            try
            {
                using (var camera = new ThermalCamera())
                {
                    camera.Connect(ThermalCameraScanner.Resolve(new DeviceIdentifier { Interface = Interface.Emulator, Source = "Emulator" }));
                    Assert.True(WaitFor(() => camera.FrameCount >= 1));
                    var recorder = camera.Recorder;
                    var states = new List<RecorderState>();
                    // States come from events on other threads and are collected under a lock. The
                    // expected history is exactly Recording, then Stopped.
                    recorder.RecorderStatusChanged += (s, e) => { lock (states) states.Add(e.State); };
                    recorder.Start(path);
                    Assert.True(WaitFor(() => recorder.FrameCount >= 3));
                    camera.StopGrabbing();
                    camera.ThermalImage.TemperatureUnit = TemperatureUnit.Signal;
                    // Grabbing stops before the spot is added, and the spot is added before
                    // recorder.Stop, so the saved file is expected to contain it.
                    camera.ThermalImage.Measurements.Add(new Point(3, 0));
                    recorder.Stop();
                    Assert.True(WaitFor(() => recorder.Status == RecorderState.Stopped));
                    lock (states) Assert.Equal(new List<RecorderState> { RecorderState.Recording, RecorderState.Stopped }, states);

                    using (var file = new ThermalImageFile(path))
                    {
                        // The file reopened after the stop must match the live image's size.
                        Assert.Equal(camera.ThermalImage.Width, file.Width);
                        Assert.Equal(camera.ThermalImage.Height, file.Height);
                        Assert.Equal(new Point(3, 0), Assert.Single(file.Measurements.MeasurementSpots).Point);
                    }
                }
            }
            finally
            {
                ThermalImage.DefaultTemperatureUnit = unit;
                File.Delete(path);
            }
        }

        [Fact]
        public void UnknownCameraAddressFails()
        {
            // Create returns null for an address the emulator does not answer to.
            Assert.Null(CameraDeviceInfo.Create("127.0.0.2", Interface.Emulator));

            using (var camera = new ThermalCamera())
            {
                var states = new List<ConnectionStatus>();
                camera.ConnectionStatusChanged += (s, e) => { lock (states) states.Add(e.Status); };
                camera.TimelapseReconnect = 100;
                camera.Connect(CameraDeviceInfo.Create("127.0.0.2", Interface.Spinnaker));
                Thread.Sleep(500);
                // With TimelapseReconnect at 100 and half a second of waiting, the camera must
                // still be Connecting. The history checked after Disconnect must never have
                // reached Connected.
                Assert.Equal(ConnectionStatus.Connecting, camera.ConnectionStatus);
                camera.Disconnect();
                lock (states) Assert.DoesNotContain(ConnectionStatus.Connected, states);
            }
        }
    }
}
