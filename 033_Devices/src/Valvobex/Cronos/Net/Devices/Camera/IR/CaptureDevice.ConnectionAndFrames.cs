using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.Xml.Linq;

using Valvobex.Cronos.Net.Devices.Recorder;
using Valvobex.Cronos.Net.Communication;
using Valvobex.Cronos.Entities.XmlUtils;

namespace Valvobex.Cronos.Net.Devices.Camera.IR {
    public partial class CaptureDevice {

        /// <summary>
        /// Opens the capture device and its stream at the address the identity gives (its IP),
        /// connects the commander to the same camera and installs the new-image callback.
        /// </summary>
        public virtual unsafe void Connect(XElement xml) {
            Monitor.Enter(syncRoot);
            try {
                if (IsConnected() == true) {
                    throw new InvalidOperationException("Already connected");
                }
                identity = new IdentityXml(xml);
                camera = Module1.OpenCamera(identity.IP);
                if (camera == null) {
                    throw new DeviceConnectionFailedException("Connect failed");
                }
                stream = Module1.OpenStream(camera);
                commander = new RTreeCommander();
                if (commander.Connect(ConnectionMode.CAPTURE_DEVICE, identity.IP, false) == false) {
                    CloseConnection();
                    throw new DeviceConnectionFailedException("Connect failed");
                }

                // The focus limits are asked from this camera again.
                focusMin = -1;
                focusMax = -1;
                focusSupported = true;
                ReadCameraInformation();

                frameBuffer = new byte[Module1.GetFrameSize(stream)];
                newImageHandler = new NativeHandlerNewImage(NewImage);
                newImageHandle = GCHandle.Alloc(newImageHandler);
                Module1.SetNewImageCallback(camera, newImageHandler);
                if (recorder != null) {
                    AttachRecorder();
                }
            }
            finally {
                Monitor.Exit(syncRoot);
            }
        }

        /// <summary>
        /// The one image format of the stream, selected.
        /// </summary>
        public virtual unsafe XElement EnumDataFormats() {
            Monitor.Enter(syncRoot);
            try {
                if (IsConnected() == false) {
                    throw new InvalidOperationException("Not connected");
                }
                ImageFormatXml formats = new ImageFormatXml();
                formats.AddFormat(Module1.GetWidth(stream), Module1.GetHeight(stream));
                formats.SelectFormat(0);
                return formats.XMLData;
            }
            finally {
                Monitor.Exit(syncRoot);
            }
        }

        /// <summary>
        /// Camera information with the frame counters, and the recorder settings once a recorder
        /// is set up.
        /// </summary>
        public virtual XElement XMLData {
            get {
                XElement xml = new XElement(XmlNames.DeviceXName);
                if (IsConnected() == true) {
                    cameraInformation.FrameCount = frameCounter;
                    cameraInformation.LostImages = (int)lostFrames;
                    if (recorder != null) {
                        xml.Add(recorder.Settings);
                    }
                    xml.Add(cameraInformation.XMLData);
                }
                return xml;
            }
        }

        /// <summary>
        /// Stops the stream, removes the callback and closes stream, camera and commander. Safe
        /// when nothing is open.
        /// </summary>
        private unsafe void CloseConnection() {
            UnregisterNewImageHandler();
            if (stream != null) {
                Module1.CloseStream(stream);
                stream = null;
            }
            if (camera != null) {
                Module1.CloseCamera(camera);
                camera = null;
            }
            if (commander != null) {
                commander.Dispose();
                commander = null;
            }
            grabbing = false;
        }

        /// <summary>
        /// Mode 0 runs the stream at its native rates; modes 1 and 2 are the 60 and 120 Hz
        /// high-rate modes, listed after the native rates.
        /// </summary>
        private unsafe void SetFrameRateMode(int mode) {
            modeIndex = mode;
            highFrameRateActive = mode != 0;
            if (highFrameRateActive == true) {
                Module1.SetFrameRate(stream, mode == 1 ? 60 : 120);
            }
        }

        /// <summary>
        /// The index in the list GetFrameRates gives: native rates in reverse order, then the
        /// high rates.
        /// </summary>
        protected virtual unsafe int Control_GetFrameRate() {
            Monitor.Enter(syncRoot);
            try {
                if (IsConnected() == false) {
                    throw new InvalidOperationException("Not connected");
                }
                uint count = Module1.GetFrameRateCount(&stream->mode);
                if (highFrameRateActive == true) {
                    return (int)count + modeIndex - 1;
                }
                double rate = Module1.GetFrameRate(stream);
                for (uint index = 0; index < count; index++) {
                    if (*Module1.GetFrameRateAt(&stream->mode, count - 1 - index) == rate) {
                        return (int)index;
                    }
                }
                return 0;
            }
            finally {
                Monitor.Exit(syncRoot);
            }
        }

        protected virtual unsafe void Control_SetFrameRate(int index) {
            Monitor.Enter(syncRoot);
            try {
                if (IsConnected() == false) {
                    throw new InvalidOperationException("Not connected");
                }
                uint count = Module1.GetFrameRateCount(&stream->mode);
                int high = supportsHighFrameRates == true ? 2 : 0;
                if (index < 0 || index >= count + high) {
                    throw new ArgumentOutOfRangeException("SetFrameRate");
                }
                if (index >= count) {
                    SetFrameRateMode(index - (int)count + 1);
                } else {
                    if (highFrameRateActive == true) {
                        SetFrameRateMode(0);
                    }
                    Module1.SetFrameRate(stream, *Module1.GetFrameRateAt(&stream->mode, count - 1 - (uint)index));
                }
            }
            finally {
                Monitor.Exit(syncRoot);
            }
        }

        void IIRCameraControl.SetFocusPosition(int position) {
            this.Control_SetFocusPosition(position);
        }

        int IIRCameraControl.GetFocusPosition() {
            return this.Control_GetFocusPosition();
        }

        int IIRCameraControl.GetFocusMax() {
            return this.Control_GetFocusMax();
        }

        int IIRCameraControl.GetFocusMin() {
            return this.Control_GetFocusMin();
        }

        XElement IIRCameraControl.GetFrameRates() {
            return this.Control_GetFrameRates();
        }

        void IIRCameraControl.SetFrameRate(int frameRate) {
            this.Control_SetFrameRate(frameRate);
        }

        int IIRCameraControl.GetFrameRate() {
            return this.Control_GetFrameRate();
        }

        /// <summary>
        /// Sizes the recorder's images to the stream's frames.
        /// </summary>
        private void AttachRecorder() {
            if (frameBuffer != null) {
                recorder.SetImageSize(frameBuffer.Length);
            }
        }

        /// <summary>
        /// Called on the stream's thread after each frame: counts it (frame-number gaps are lost
        /// frames), hands it to the recorder under its number and raises Completed.
        /// </summary>
        private unsafe void NewImage() {
            uint number = Module1.GetFrame(stream, frameBuffer);
            if (number > frameCounter + 1) {
                lostFrames += number - frameCounter - 1;
            }
            frameCounter = number;
            long now = Environment.TickCount;
            FFFRecorder current = recorder;
            if (current != null) {
                current.SetFrameCounter(frameCounter - 1);
                current.AddImage(frameBuffer, 0, now);
            }
            raise_Completed(this, new GrabContinousCompletedEventArgs(frameCounter, (byte[])frameBuffer.Clone()));
        }

        /// <summary>
        /// Passes the recorder's state changes on as RecordingStatus.
        /// </summary>
        private void RecorderStatusUpdated(object sender, RecorderStatusEventArgs e) {
            raise_RecordingStatus(this, new RecordingStatusEventArgs(e.State == RECORDING_STATE.RECORDING));
        }

        /// <summary>
        /// Finalizer path: only the native camera and stream are closed.
        /// </summary>
        private unsafe void ReleaseUnmanaged() {
            if (stream != null) {
                Module1.CloseStream(stream);
                stream = null;
            }
            if (camera != null) {
                Module1.CloseCamera(camera);
                camera = null;
            }
        }
    }
}
