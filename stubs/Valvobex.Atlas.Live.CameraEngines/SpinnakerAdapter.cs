// Stands in for the camera engine Valvobex.Atlas.Live.CameraEngines.SpinnakerAdapter (the engine
// for GigE Vision cameras). 016's project compiles this file, since the engine implements 016's
// ICameraAdapter. It sits over 011's GigE Vision classes (GigeVisionThermalCamera, whose wrapper
// stand-in is one emulated GigE camera at GIGEVISION_CAMERA_IP): connect goes to the device's IP
// address, frames are the camera's FFF frames, and of the remote commands it carries the GenICam
// ones (Set/GetGenType... by node name); any other command fails.
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Valvobex.Atlas.Gigevision;
using Valvobex.Atlas.Gigevision.Streaming;
using Valvobex.Atlas.Live.Discovery;
using Valvobex.Atlas.Live.Interfaces;
using Valvobex.Atlas.Live.Security;

namespace Valvobex.Atlas.Live.CameraEngines
{
    /// <summary>
    /// Connect(typeId, source) tears down any previous camera first, then builds a new
    /// GigeVisionThermalCamera, subscribes to its stream and waits on the Result of its connect, so
    /// one camera is held at a time; Disconnect, also reached from Dispose, unsubscribes, disposes
    /// and nulls it. Each received frame is copied into a buffer of exactly e.Size bytes and
    /// numbered by a counter incremented before the event is raised. ExecuteCommand answers a copy
    /// of the request. The type named after the ten-character SetGenType or GetGenType prefix picks
    /// the node call, and a read value is written back only on code 0. Error, ErrorCode and
    /// ErrorMsg are then set on the reply, with code 100 when nothing matched.
    /// </summary>
    internal class SpinnakerAdapter : ICameraAdapter
    {
        /// <summary>Reply code for a command the GigE Vision engine does not carry.</summary>
        private const int NotSupported = 100;

        private GigeVisionThermalCamera _camera;
        private uint _frameNo;

        public event EventHandler<NonRecoverableErrorEventArgs> NonRecoverableError;
        public event EventHandler<ImageReadyEventArgs> ImageReady;
        public event EventHandler<Interfaces.DeviceErrorEventArgs> DeviceError;
        public event EventHandler<StreamErrorEventArgs> StreamError;

        public int Authenticate(CameraDeviceInfo cameraDeviceInfo, string certificatePath, string baseName, string commonName, int timeoutMs)
        {
            return (int)GigeVisionError.CameraNotFound;
        }

        public bool Connect(CameraDeviceInfo cameraDeviceInfo, SecurityParameters securityParameters)
        {
            return cameraDeviceInfo.IpSettings != null && Connect("GEV", cameraDeviceInfo.IpSettings.IpAddress);
        }

        public bool Connect(string typeId, string source)
        {
            Disconnect();
            _camera = new GigeVisionThermalCamera();
            _camera.Stream.FrameReceived += OnFrameReceived;
            return _camera.Connect(source).Result == GigeVisionError.OK;
        }

        private void OnFrameReceived(object sender, FrameReceivedEventArgs e)
        {
            var image = new byte[e.Size];
            Array.Copy(e.Image, image, e.Size);
            ImageReady?.Invoke(this, new ImageReadyEventArgs { FrameCounter = ++_frameNo, Image = image, SizeImageBuffer = e.Size });
        }

        public bool IsConnected()
        {
            return _camera != null && _camera.IsConnected;
        }

        public void Disconnect()
        {
            if (_camera != null)
            {
                _camera.Stream.FrameReceived -= OnFrameReceived;
                _camera.Disconnect();
                _camera.Dispose();
                _camera = null;
            }
        }

        public int IsGrabberReady()
        {
            return IsConnected() ? 2 : 0;
        }

        public void StartGrabbing()
        {
            GigeVisionError error = _camera.Stream.StartGrabbing();
            if (error != GigeVisionError.OK)
            {
                throw new InvalidOperationException(GetErrorMessageFromCode((int)error));
            }
        }

        public void StopGrabbing()
        {
            _camera?.Stream.StopGrabbing();
        }

        public bool IsGrabbing()
        {
            return _camera != null && _camera.Stream.IsStreaming;
        }

        public int GetNumStreamingErrors()
        {
            return 0;
        }

        /// <summary>The GigE Vision camera offers no list of frame rates.</summary>
        public float[] GetFrameRates()
        {
            return null;
        }

        public int GetFrameRateIndex()
        {
            return -1;
        }

        public void SetFrameRateIndex(int index)
        {
            throw new NotSupportedException("The camera offers no frame rates to select.");
        }

        /// <summary>The one resolution is the camera's Width and Height.</summary>
        public Size[] Resolutions()
        {
            _camera.Remote.GetInteger("Width", out int width);
            _camera.Remote.GetInteger("Height", out int height);
            return new[] { new Size(width, height) };
        }

        public int GetResolutionIndex()
        {
            return 0;
        }

        public void SetResolutionIndex(int index)
        {
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
        }

        public XElement ExecuteCommand(XElement xml)
        {
            var reply = new XElement(xml);
            string name = (string)reply.Attribute("Name") ?? string.Empty;
            XElement value = Parameter(reply, "Input", "Value") ?? Parameter(reply, "Output", "Value");
            string node = (string)Parameter(reply, "Input", "Name")?.Attribute("Value");
            string text = (string)value?.Attribute("Value");
            int error = NotSupported;
            if (node != null && name.StartsWith("SetGenType"))
            {
                switch (name.Substring(10))
                {
                    case "Integer": error = (int)_camera.Remote.SetInteger(node, int.Parse(text, CultureInfo.InvariantCulture)); break;
                    case "Float": error = (int)_camera.Remote.SetFloat(node, float.Parse(text, CultureInfo.InvariantCulture)); break;
                    case "Boolean": error = (int)_camera.Remote.SetBoolean(node, bool.Parse(text)); break;
                    case "Enum": error = (int)_camera.Remote.SetEnumAsInt(node, int.Parse(text, CultureInfo.InvariantCulture)); break;
                    case "Command": error = (int)_camera.Remote.ExecuteCommand(node); break;
                }
            }
            else if (node != null && value != null && name.StartsWith("GetGenType"))
            {
                object read = null;
                switch (name.Substring(10))
                {
                    case "Integer": error = (int)_camera.Remote.GetInteger(node, out int i); read = i; break;
                    case "Float": error = (int)_camera.Remote.GetFloat(node, out float f); read = ((double)f).ToString(CultureInfo.InvariantCulture); break;
                    case "Boolean": error = (int)_camera.Remote.GetBoolean(node, out bool b); read = b; break;
                    case "Enum": error = (int)_camera.Remote.GetEnumAsInt(node, out int e); read = e; break;
                }
                if (error == 0)
                {
                    value.SetAttributeValue("Value", read);
                }
            }
            reply.SetAttributeValue("Error", error != 0);
            reply.SetAttributeValue("ErrorCode", error);
            reply.SetAttributeValue("ErrorMsg", error != 0 ? GetErrorMessageFromCode(error) : null);
            return reply;
        }

        private static XElement Parameter(XElement command, string block, string name)
        {
            return command.Element(block)?.Elements("Parameter").FirstOrDefault(p => (string)p.Attribute("Name") == name);
        }

        public bool Heartbeat()
        {
            return _camera != null && _camera.Heartbeat();
        }

        public string GetErrorMessageFromCode(int errorCode)
        {
            return errorCode == NotSupported ? "Command not supported by the GigE Vision camera" : ((GigeVisionError)errorCode).ToString();
        }

        public void Dispose()
        {
            Disconnect();
        }
    }
}
