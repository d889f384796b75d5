using System;
using System.Collections.Generic;
using System.Threading;
using Valvobex.Atlas.Live.Device;
using Valvobex.Atlas.Live.Discovery;
using Xunit;

namespace Valvobex.Atlas.Live.Tests
{
    public class LiveTests
    {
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
                discovery.DeviceFound += (s, e) => { lock (found) found.Add(e.CameraDevice); };
                discovery.Start(Interface.Emulator);
                Assert.True(WaitFor(() => { lock (found) return found.Count > 0; }));
                discovery.Stop();
                return found[0];
            }
        }

        [Fact]
        public void DiscoveryListsTheEmulatedCamera()
        {
            CameraDeviceInfo camera = FindEmulator();
            Assert.Equal("EMULATOR_1", camera.DeviceIdentifier);
            Assert.Equal(Interface.Emulator, camera.CameraDeviceType);
            Assert.Equal(ImageFormat.ValvobexFileFormat, Assert.Single(camera.StreamingFormats));
        }

        [Fact]
        public void ScannerListsTheGigeVisionCamera()
        {
            using (var scanner = new ThermalCameraScanner())
            {
                var found = new List<DeviceIdentifier>();
                scanner.DeviceFound += (s, e) => { lock (found) found.Add(e.Device); };
                scanner.Start(Interface.Spinnaker);
                Assert.True(WaitFor(() => { lock (found) return found.Count > 0; }));
                scanner.Stop();
                Assert.Equal(Interface.Spinnaker, found[0].Interface);
                Assert.Equal(Environment.GetEnvironmentVariable("GIGEVISION_CAMERA_IP") ?? "127.0.0.1", found[0].Source);
            }
        }

        [Fact]
        public void EmulatedCameraStreamsFramesIntoThermalImage()
        {
            using (var camera = new ThermalCamera())
            {
                camera.Connect(ThermalCameraScanner.Resolve(new DeviceIdentifier { Interface = Interface.Emulator, Source = "Emulator" }));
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
                Assert.Throws<Remote.CommandFailedException>(() => settings.GetObjectEmissivity());
                settings.SetObjectEmissivity(0.87);
                Assert.True(WaitFor(() => { try { return settings.GetObjectEmissivity() == 0.87; } catch (Remote.CommandFailedException) { return false; } }));
                camera.FrameRateIndex = 1;
                Assert.Equal(1, camera.FrameRateIndex);
            }
        }

        [Fact]
        public void UnknownCameraAddressFails()
        {
            Assert.Null(CameraDeviceInfo.Create("127.0.0.2", Interface.Emulator));

            using (var camera = new ThermalCamera())
            {
                var states = new List<ConnectionStatus>();
                camera.ConnectionStatusChanged += (s, e) => { lock (states) states.Add(e.Status); };
                camera.TimelapseReconnect = 100;
                camera.Connect(CameraDeviceInfo.Create("127.0.0.2", Interface.Spinnaker));
                Thread.Sleep(500);
                Assert.Equal(ConnectionStatus.Connecting, camera.ConnectionStatus);
                camera.Disconnect();
                lock (states) Assert.DoesNotContain(ConnectionStatus.Connected, states);
            }
        }
    }
}
