// Stands in for the camera engine Valvobex.Atlas.Live.CameraEngines.CLICameraAdapter (the C++/CLI
// engine behind 016's cameras, over the camera SDK VALVOBEXCameraAdapter). 016's project compiles
// this file, since the engine implements 016's ICameraAdapter. It drives the SDK stand-in's
// EmulatedCamera: connecting to its source succeeds and to any other fails; grabbing raises
// ImageReady with its frames; ExecuteCommand hands the command to the camera, which applies it
// to the settings it keeps and answers them back.
using System;
using System.Drawing;
using System.Xml.Linq;
using Valvobex.Atlas.Live.Discovery;
using Valvobex.Atlas.Live.Interfaces;
using Valvobex.Atlas.Live.Security;
using VALVOBEXCameraAdapter;

namespace Valvobex.Atlas.Live.CameraEngines
{
    internal class CLICameraAdapter : ICameraAdapter
    {
        private readonly EmulatedCamera _camera = new EmulatedCamera();

        public event EventHandler<NonRecoverableErrorEventArgs> NonRecoverableError;
        public event EventHandler<ImageReadyEventArgs> ImageReady;
        public event EventHandler<Interfaces.DeviceErrorEventArgs> DeviceError;
        public event EventHandler<StreamErrorEventArgs> StreamError;

        public CLICameraAdapter()
        {
            _camera.FrameReady += OnFrameReady;
        }

        private void OnFrameReady(byte[] frame, uint frameNo)
        {
            Size size = EmulatedCamera.Resolutions[_camera.ResolutionIndex];
            ImageReady?.Invoke(this, new ImageReadyEventArgs
            {
                FrameCounter = frameNo,
                Image = frame,
                SizeImageBuffer = frame.Length,
                WidthThermalImage = size.Width,
                HeightThermalImage = size.Height
            });
        }

        /// <summary>The SDK checks no certificate here: the request is refused.</summary>
        public int Authenticate(CameraDeviceInfo cameraDeviceInfo, string certificatePath, string baseName, string commonName, int timeoutMs)
        {
            return (int)VALVOBEXCameraAdapter.AuthenticationStatus.statusRefused;
        }

        public bool Connect(CameraDeviceInfo cameraDeviceInfo, SecurityParameters securityParameters)
        {
            var identity = cameraDeviceInfo.Identity as Identity;
            return identity != null && identity.DeviceIdentifier == EmulatedCamera.DeviceId && _camera.Connect(EmulatedCamera.Source);
        }

        public bool Connect(string typeId, string source)
        {
            return _camera.Connect(source);
        }

        public bool IsConnected()
        {
            return _camera.IsConnected;
        }

        public void Disconnect()
        {
            _camera.Disconnect();
        }

        public int IsGrabberReady()
        {
            return _camera.IsConnected ? 2 : 0;
        }

        public void StartGrabbing()
        {
            _camera.StartGrabbing();
        }

        public void StopGrabbing()
        {
            _camera.StopGrabbing();
        }

        public bool IsGrabbing()
        {
            return _camera.IsGrabbing;
        }

        public int GetNumStreamingErrors()
        {
            return 0;
        }

        public float[] GetFrameRates()
        {
            return EmulatedCamera.FrameRates;
        }

        public int GetFrameRateIndex()
        {
            return _camera.FrameRateIndex;
        }

        public void SetFrameRateIndex(int index)
        {
            _camera.FrameRateIndex = index;
        }

        public Size[] Resolutions()
        {
            return EmulatedCamera.Resolutions;
        }

        public int GetResolutionIndex()
        {
            return _camera.ResolutionIndex;
        }

        public void SetResolutionIndex(int index)
        {
            _camera.ResolutionIndex = index;
        }

        public XElement ExecuteCommand(XElement xml)
        {
            return _camera.ExecuteCommand(xml);
        }

        public bool Heartbeat()
        {
            return _camera.IsConnected;
        }

        public string GetErrorMessageFromCode(int errorCode)
        {
            return EmulatedCamera.ErrorMessage(errorCode);
        }

        public void Dispose()
        {
            _camera.FrameReady -= OnFrameReady;
            _camera.Dispose();
        }
    }
}
