/*
 * Drives an IR camera behind the device, continuous-grab, camera-control and recorder interfaces.
 * A commander object carries control commands such as shutter, NUC, temperature range and focus,
 * while a native stream pointer carries image streaming, started and stopped through Module1. Most
 * members serialize on syncRoot with Monitor, and most also require IsConnected, which needs both
 * commander and stream. Recorder Start, Stop and Pause need Recorder_Setup to have created the
 * recorder first. Dispose runs Cleanup once, closing the connection and disposing the recorder.
 * The five events are stored as multicast delegates and fired through protected raise_ methods.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Xml.Linq;


using Valvobex.Cronos.Net;
using Valvobex.Cronos.Net.Devices;
using Valvobex.Cronos.Net.Devices.Recorder;
using Valvobex.Cronos.Net.Devices.Camera.IR;
using Valvobex.Cronos.Net.Communication;
using Valvobex.Cronos.Diagnostics.Log;
using Valvobex.Cronos.Entities.XmlUtils;

namespace Valvobex.Cronos.Net.Devices.Camera.IR {
    /// <summary>
    /// Parameterless callback type; an instance is held in newImageHandler, and
    /// UnregisterNewImageHandler undoes its registration with the camera.
    /// </summary>
    public delegate void NativeHandlerNewImage();
    
    public partial class CaptureDevice : IDisposable, IDevice, IGrabContinous, IIRCameraControl, IRecorder {

        private EventHandler<GrabContinousFailedEventArgs> failedHandler;
        private EventHandler<GrabContinousCompletedEventArgs> completedHandler;
        private EventHandler<CalibratingEventArgs> calibratingHandler;
        private EventHandler<CommandExecutedEventArgs> commandExecutedHandler;
        private EventHandler<RecordingStatusEventArgs> recordingStatusHandler;
        private bool disposed;
        private NativeHandlerNewImage newImageHandler;
        /// <summary>
        /// Handle for the new-image delegate; freed in UnregisterNewImageHandler after the native
        /// callback is cleared, and only if allocated.
        /// </summary>
        private GCHandle newImageHandle;
        private unsafe NativeCameraHandle* camera;
        /// <summary>
        /// Lock taken by the connection, streaming, camera-control and cleanup methods. Monitor is
        /// reentrant, so nested calls such as SetTemperatureRange calling Stop and Start do not
        /// deadlock.
        /// </summary>
        private object syncRoot;
        /// <summary>
        /// Exposed through LostFrames as an int cast; reset to 0 at each Start.
        /// </summary>
        private uint lostFrames;
        private long lapTime;
        private bool grabbing;
        private FFFRecorder recorder;
        private unsafe NativeStreamHandle* stream;
        private byte[] frameBuffer;
        /// <summary>
        /// Reset to 0 by Start and given to a newly created recorder in Recorder_Setup as its
        /// starting count.
        /// </summary>
        private uint frameCounter;
        private RTreeCommander commander;
        private CameraInformationXml cameraInformation;
        private IdentityXml identity;
        private bool firstConnect;
        private bool supportsHighFrameRates;
        private int modeIndex;
        /// <summary>
        /// Checked together with supportsHighFrameRates by Disconnect, which then tries to switch
        /// back to frame rate mode 0.
        /// </summary>
        private bool highFrameRateActive;
        private bool isRestarting;
        /// <summary>
        /// Starts at -1, which makes the focus limits come from the camera. Any value of 0 or more
        /// fixes the limits at 0 and 65535, and 200 or more also mirrors focus positions.
        /// </summary>
        private int lensType;
        /// <summary>
        /// Cleared by the first failed focus query; while false, the focus getters skip the camera
        /// and yield 0.
        /// </summary>
        private bool focusSupported;
        private string identifier;
        /// <summary>
        /// Control_GetFocusMin and Control_GetFocusMax return these unchanged while they are 0 or
        /// more. They query and store new limits only when the value is negative.
        /// </summary>
        private int focusMin;
        private int focusMax;
        private bool isInitialized;
        
        /// <summary>
        /// Only stores state and opens no connection, so IsConnected stays false while commander
        /// and stream are null. focusMin and focusMax keep their default 0, which the focus-limit
        /// getters treat as already cached.
        /// </summary>
        public unsafe CaptureDevice(string id) {
            disposed = false;
            camera = null;
            syncRoot = new object();
            recorder = null;
            stream = null;
            frameBuffer = null;
            commander = null;
            cameraInformation = new CameraInformationXml();
            isRestarting = false;
            lensType = -1;
            focusSupported = true;
            identifier = id;
            firstConnect = true;
        }

        /// <summary>
        /// Runs Cleanup(true) between two verbose traces. The trace messages are built only when
        /// VerboseSwitch is at Verbose level.
        /// </summary>
        private void DisposeManaged() {
            if (CaptureLog.VerboseSwitch.TraceVerbose) {
                Logger.Trace(CaptureLog.BuildLogMessage(false, "VERBOSE: ", "CaptureDevice::~CaptureDevice()", ".\\CaptureDevice.cpp", 49));
            }

            Cleanup(true);
            GC.SuppressFinalize(this);
            if (CaptureLog.VerboseSwitch.TraceVerbose) {
                Logger.Trace(CaptureLog.BuildLogMessage(false, "VERBOSE: ", "END CaptureDevice::~CaptureDevice()", ".\\CaptureDevice.cpp", 55));
            }
        }

        public virtual string Identifier {
            get {
                return identifier;
            }
        }

        public virtual void Disconnect() {
            Monitor.Enter(syncRoot);
            try {
                try {
                    if (IsConnected() == false) {
                        throw new InvalidOperationException("Not connected");
                    }
                    // A failure while leaving high frame rate mode is ignored so that
                    // CloseConnection still runs; a missing connection throws before either step.
                    if (supportsHighFrameRates == true && highFrameRateActive == true) {
                        try {
                            SetFrameRateMode(0);
                        } catch (Exception) {
                        }
                    }

                    CloseConnection();
                } catch (Exception) {
                    throw;
                }
            }
            finally {
                Monitor.Exit(syncRoot);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool IsConnected() {
            bool result;
            // Takes no lock itself; the locked methods call it while holding syncRoot. A
            // half-built connection, with only one of commander or stream set, reads as
            // disconnected without asking the commander.
            if (commander != null && stream != null) {
                result = commander.IsConnected() ;
            } else {
                result = false;
            }

            return result;
        }

        public virtual void HighPerformance(XElement settings) {
            HighPerformanceXml highPerformance = null;
            highPerformance = new HighPerformanceXml(settings);
            bool enabled = highPerformance.IsEnabled;
        }

        public virtual Array Grab() {
            return null;
        }

        public virtual void SelectDataFormat(int index) {
            Monitor.Enter(syncRoot);
            try {
                try {
                    if (IsConnected() == false) {
                        throw new InvalidOperationException("Not connected");
                    }
                } catch (Exception) {
                    throw;
                }
            }
            finally {
                Monitor.Exit(syncRoot);
            }
        }

        /// <summary>
        /// Reports format 0 whenever connected and throws InvalidOperationException otherwise.
        /// </summary>
        public virtual int GetSelectedDataFormat() {
            Monitor.Enter(syncRoot);
            int result;
            try {
                try {
                    if (IsConnected() == false) {
                        throw new InvalidOperationException("Not connected");
                    }
                    result = 0;
                } catch (Exception) {
                    throw;
                }
            }
            finally {
                Monitor.Exit(syncRoot);
            }

            return result;
        }

        /// <summary>
        /// The counters are reset before the lock and the connection check, so even a failed Start
        /// zeroes them. Any negative StartStream status throws DeviceConnectionFailedException, and
        /// one specific status also logs a user error saying the camera is already streaming.
        /// grabbing becomes true only on success.
        /// </summary>
        public virtual unsafe void Start() {
            lostFrames = 0;
            frameCounter = 0;
            try {
                try {
                    Monitor.Enter(syncRoot);
                    if (IsConnected() == false) {
                        throw new InvalidOperationException("Not connected");
                    }
                    int status = Module1.StartStream(stream);
                    if (status < 0) {
                        if (status == -2147023446) {
                            Logger.LogUserError("CAMERA_ERROR_ALREADY_STREAMING", "The camera is already in a streaming state");
                        }

                        throw new DeviceConnectionFailedException("Start failed");
                    }

                    grabbing = true;
                } catch (Exception) {
                    throw;
                }
            }
            finally {
                Monitor.Exit(syncRoot);
            }
        }

        /// <summary>
        /// Throws unless grabbing. grabbing is cleared only after StopStream returns without an
        /// exception, so a throwing stop leaves it true.
        /// </summary>
        public virtual unsafe void Stop() {
            Monitor.Enter(syncRoot);
            try {
                try {
                    if (IsGrabbing() == false) {
                        throw new InvalidOperationException("Grabbing not started");
                    }
                    Module1.StopStream(stream);

                    grabbing = false;
                } catch (Exception) {
                    throw;
                }
            }
            finally {
                Monitor.Exit(syncRoot);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsGrabbing() {
            return grabbing;
        }

        /// <summary>
        /// Narrows the long with a cast, so in the default unchecked context values beyond int
        /// range wrap.
        /// </summary>
        public virtual int LapTime {
            get {
                return (int)lapTime;
            }
        }

        /// <summary>
        /// Counts above int.MaxValue come out negative through the cast.
        /// </summary>
        public virtual int LostFrames {
            get {
                return (int)lostFrames;
            }
        }

        /// <summary>
        /// Add and remove are Synchronized, so they lock this instance rather than syncRoot; the
        /// other four events below work the same way.
        /// </summary>
        public virtual event EventHandler<GrabContinousFailedEventArgs> Failed {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                failedHandler = (EventHandler<GrabContinousFailedEventArgs>)Delegate.Combine(failedHandler, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                failedHandler = (EventHandler<GrabContinousFailedEventArgs>)Delegate.Remove(failedHandler, value);
            }
        }

        /// <summary>
        /// Copies the field to a local first, so a handler removed on another thread between the
        /// null check and the call cannot leave a null delegate to invoke. Handlers run on the
        /// caller's thread.
        /// </summary>
        [SpecialName]
        protected virtual void raise_Failed(object sender, GrabContinousFailedEventArgs e) {
            EventHandler<GrabContinousFailedEventArgs> handler = null;
            handler = failedHandler;
            if ((handler != null)) {
                handler(sender, e);
            }
        }

        public virtual event EventHandler<GrabContinousCompletedEventArgs> Completed {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                completedHandler = (EventHandler<GrabContinousCompletedEventArgs>)Delegate.Combine(completedHandler, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                completedHandler = (EventHandler<GrabContinousCompletedEventArgs>)Delegate.Remove(completedHandler, value);
            }
        }

        [SpecialName]
        protected virtual void raise_Completed(object sender, GrabContinousCompletedEventArgs e) {
            EventHandler<GrabContinousCompletedEventArgs> handler = null;
            handler = completedHandler;
            if ((handler != null)) {
                handler(sender, e);
            }
        }

        public virtual event EventHandler<CalibratingEventArgs> Calibrating {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                calibratingHandler = (EventHandler<CalibratingEventArgs>)Delegate.Combine(calibratingHandler, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                calibratingHandler = (EventHandler<CalibratingEventArgs>)Delegate.Remove(calibratingHandler, value);
            }
        }

        [SpecialName]
        protected virtual void raise_Calibrating(object sender, CalibratingEventArgs e) {
            EventHandler<CalibratingEventArgs> handler = null;
            handler = calibratingHandler;
            if ((handler != null)) {
                handler(sender, e);
            }
        }

        public virtual event EventHandler<CommandExecutedEventArgs> CommandExecuted {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                commandExecutedHandler = (EventHandler<CommandExecutedEventArgs>)Delegate.Combine(commandExecutedHandler, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                commandExecutedHandler = (EventHandler<CommandExecutedEventArgs>)Delegate.Remove(commandExecutedHandler, value);
            }
        }

        [SpecialName]
        protected virtual void raise_CommandExecuted(object sender, CommandExecutedEventArgs e) {
            EventHandler<CommandExecutedEventArgs> handler = null;
            handler = commandExecutedHandler;
            if ((handler != null)) {
                handler(sender, e);
            }
        }

        public virtual event EventHandler<RecordingStatusEventArgs> RecordingStatus {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                recordingStatusHandler = (EventHandler<RecordingStatusEventArgs>)Delegate.Combine(recordingStatusHandler, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                recordingStatusHandler = (EventHandler<RecordingStatusEventArgs>)Delegate.Remove(recordingStatusHandler, value);
            }
        }

        [SpecialName]
        protected virtual void raise_RecordingStatus(object sender, RecordingStatusEventArgs e) {
            EventHandler<RecordingStatusEventArgs> handler = null;
            handler = recordingStatusHandler;
            if ((handler != null)) {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Holds syncRoot through the 3000 ms wait after the NUC command, so every other locked
        /// call on this device blocks until the wait ends. There is no connection check here.
        /// </summary>
        protected virtual void IRControl_Nuc() {
            Monitor.Enter(syncRoot);
            try {
                try {
                    commander.Nuc();
                    Thread.Sleep(3000);
                } catch (Exception) {
                    throw;
                }
            }
            finally {
                Monitor.Exit(syncRoot);
            }
        }

        /// <summary>
        /// Explicit interface members forward to protected virtual methods, which subclasses can
        /// override.
        /// </summary>
        void IIRCameraControl.Nuc() {
            this.IRControl_Nuc();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected virtual bool IRControl_GetShutter() {
            Monitor.Enter(syncRoot);
            bool result;
            try {
                try {
                    result = commander.GetShutter();
                } catch (Exception) {
                    throw;
                }
            }
            finally {
                Monitor.Exit(syncRoot);
            }

            return result;
        }

        bool IIRCameraControl.GetShutter() {
            return this.IRControl_GetShutter();
        }

        protected virtual void IRControl_SetShutter([MarshalAs(UnmanagedType.U1)] bool enable) {
            Monitor.Enter(syncRoot);
            try {
                try {
                    commander.SetShutter(enable);
                } catch (Exception) {
                    throw;
                }
            }
            finally {
                Monitor.Exit(syncRoot);
            }
        }

        void IIRCameraControl.SetShutter(bool enable) {
            this.IRControl_SetShutter(enable);
        }

        /// <summary>
        /// Unlike the other control calls, any failure, including not being connected, returns null
        /// instead of throwing. Each commander range is added as a min and max in double form, in
        /// commander order, and then the current index is selected.
        /// </summary>
        protected virtual XElement IRControl_GetTemperatureRanges() {
            int index;
            TemperatureRangeXml rangeXml;
            Valvobex.Cronos.Net.Communication.TemperatureRange[] ranges = null;
            rangeXml = null;
            Monitor.Enter(syncRoot);
            XElement result;
            try {
                try {
                    if (IsConnected() == false) {
                        throw new InvalidOperationException("Not connected");
                    }

                    ranges = commander.GetTemperatureRanges();
                    rangeXml = new TemperatureRangeXml();
                    for (index = 0; index < ranges.Length; index++) {
                        rangeXml.AddRange((double)ranges[index].min, (double)ranges[index].max);
                    }
                    // Calling the getter here locks syncRoot a second time, which succeeds because
                    // Monitor is reentrant for the owning thread.
                    rangeXml.SelectRange(this.IRControl_GetTemperatureRange());
                    result = rangeXml.XMLData;
                } catch (Exception) {
                    result = null;
                }
            }
            finally {
                Monitor.Exit(syncRoot);
            }

            return result;
        }

        XElement IIRCameraControl.GetTemperatureRanges() {
            return this.IRControl_GetTemperatureRanges();
        }

        protected virtual void IRControl_SetTemperatureRange(int index) {
            Monitor.Enter(syncRoot);
            try {
                try {
                    if (IsConnected() == false) {
                        throw new InvalidOperationException("Not connected");
                    }

                    // Refuses when the commander reports a different lens, because the range
                    // indexes would then refer to ranges read for another lens.
                    if (commander.IsTheSameLens() == false) {
                        throw new CommandFailedException("lens changed. Temp. ranges invalid");
                    }

                    // On a GCAM camera that is grabbing, the stream is stopped around the range
                    // change and restarted after a 5000 ms wait, all under syncRoot, which Stop
                    // and Start reenter. If the range change throws, Start is skipped and the
                    // stream stays stopped.
                    bool restart = false;
                    if (commander.IsGCAM() == true && IsGrabbing() == true) {
                        restart = true;
                        Stop();
                    }

                    commander.SetTemperatureRange(index);
                    Thread.Sleep(5000);
                    if (restart == true) {
                        Start();
                    }
                } catch (Exception) {
                    throw;
                }
            }
            finally {
                Monitor.Exit(syncRoot);
            }
        }

        void IIRCameraControl.SetTemperatureRange(int index) {
            this.IRControl_SetTemperatureRange(index);
        }

        protected virtual int IRControl_GetTemperatureRange() {
            Monitor.Enter(syncRoot);
            int result;
            try {
                try {
                    if (IsConnected() == false) {
                        throw new InvalidOperationException("Not connected");
                    }
                    result = commander.GetTemperatureRange();
                } catch (Exception) {
                    throw;
                }
            }
            finally {
                Monitor.Exit(syncRoot);
            }

            return result;
        }

        int IIRCameraControl.GetTemperatureRange() {
            return this.IRControl_GetTemperatureRange();
        }

        /// <summary>
        /// For lensType 200 or more the position is mirrored against the focus maximum: with a
        /// maximum of 65535, position 1000 is sent as 64535. Unlike the getters, commander failures
        /// propagate here and focusSupported is left untouched.
        /// </summary>
        protected virtual void Control_SetFocusPosition(int position) {
            Monitor.Enter(syncRoot);
            try {
                if (lensType >= 200) {
                    position = this.Control_GetFocusMax() - position;
                }
                commander.SetFocusPosition(position);

            }
            finally {
                Monitor.Exit(syncRoot);
            }
        }

        /// <summary>
        /// Returns 0 while focus is unsupported. A failing query also returns 0 and clears
        /// focusSupported. Readings get the same mirroring as SetFocusPosition, so with a maximum
        /// of 65535 a raw 64535 reads back as 1000.
        /// </summary>
        protected virtual int Control_GetFocusPosition() {
            int position = 0;

            Monitor.Enter(syncRoot);
            try {
                try {
                    if (focusSupported == true) {
                        position = commander.GetFocusPosition();
                        if (lensType >= 200) {
                            position = this.Control_GetFocusMax() - position;
                        }
                    }
                } catch (Exception) {
                    focusSupported = false;
                }
            }
            finally {
                Monitor.Exit(syncRoot);
            }

            return position;
        }

        /// <summary>
        /// A cached value of 0 or more is returned as is. Otherwise a negative lensType asks the
        /// camera, giving 0 if focus is unsupported or the query fails, and any other lensType uses
        /// 65535. The result is stored, so a non-negative result is reused by later calls.
        /// </summary>
        protected virtual int Control_GetFocusMax() {
            int value, result;
            if (focusMax >= 0) {
                result = focusMax;
            } else {
                value = 0;

                if (lensType < 0) {
                    Monitor.Enter(syncRoot);
                    try {
                        try {
                            if (focusSupported == true) {
                                value = commander.GetFocusMax();
                            }
                        } catch (Exception) {
                            focusSupported = false;
                        }
                    }
                    finally {
                        Monitor.Exit(syncRoot);
                    }
                } else {
                    value = 65535;
                }

                focusMax = value;

                result = focusMax;
            }

            return result;
        }

        /// <summary>
        /// Same caching and query rules as Control_GetFocusMax, with 0 as the fixed minimum when
        /// lensType is 0 or more.
        /// </summary>
        protected virtual int Control_GetFocusMin() {
            int value, result;
            if (focusMin >= 0) {
                result = focusMin;
            } else {
                value = 0;

                if (lensType < 0) {
                    Monitor.Enter(syncRoot);
                    try {
                        try {
                            if (focusSupported == true) {
                                value = commander.GetFocusMin();
                            }
                        } catch (Exception) {
                            focusSupported = false;
                        }
                    }
                    finally {
                        Monitor.Exit(syncRoot);
                    }
                } else {
                    value = 0;
                }

                focusMin = value;

                result = focusMin;
            }

            return result;
        }

        /// <summary>
        /// Rates are read from the stream's mode by counting down, so with 3 entries indexes 2, 1
        /// and 0 are added in that order. The camera's values come before 60 and 120, which are
        /// added only when high frame rates are supported. The rate from Control_GetFrameRate is
        /// then selected, and failures propagate.
        /// </summary>
        protected virtual unsafe XElement Control_GetFrameRates() {
            FrameRateXml frameRates = null;
            uint count;
            Monitor.Enter(syncRoot);
            XElement result;
            try {
                try {
                    if (IsConnected() == false) {
                        throw new InvalidOperationException("Not connected");
                    }

                    frameRates = new FrameRateXml();
                    frameRates.IsCameraAsync = false;
                    for (count = Module1.GetFrameRateCount(&stream->mode); count > 0; count--) {
                        frameRates.AddRange(*Module1.GetFrameRateAt(&stream->mode, count - 1));
                    }
                    if (supportsHighFrameRates == true) {
                        frameRates.AddRange(60);
                        frameRates.AddRange(120);
                    }
                    frameRates.SelectRange(Control_GetFrameRate());
                    result = frameRates.XMLData;
                } catch (Exception) {
                    throw;
                }
            }
            finally {
                Monitor.Exit(syncRoot);
            }

            return result;
        }

        /// <summary>
        /// Having no recorder yet counts as not recording rather than as an error, unlike Start,
        /// Stop and Pause.
        /// </summary>
        bool IRecorder.IsRecording {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                bool result;
                if (recorder == null) {
                    result = false;
                } else {
                    result = recorder.IsRecording();
                }

                return result;
            }
        }

        /// <summary>
        /// Recorder_Setup must have created the recorder first; the frame number is passed through
        /// unchanged, as in Stop and Pause.
        /// </summary>
        protected virtual void Recorder_Start(ulong frameNumber) {
            if ((recorder == null)) {
                throw new InvalidOperationException("Recorder not initialized");
            }

            recorder.Start(frameNumber);
        }

        void IRecorder.Start(ulong frameNumber) {
            this.Recorder_Start(frameNumber);
        }

        protected virtual void Recorder_Stop(ulong frameNumber) {
            if ((recorder == null)) {
                throw new InvalidOperationException("Recorder not initialized");
            }

            recorder.Stop(frameNumber);
        }

        void IRecorder.Stop(ulong frameNumber) {
            this.Recorder_Stop(frameNumber);
        }

        /// <summary>
        /// Settings are parsed into RecorderXml first. The first call creates the recorder,
        /// subscribes RecorderStatusUpdated, sets the pre-recording buffer, seeds it with the
        /// current frameCounter and attaches it; later calls only update the pre-recording flag.
        /// Both paths then pass the full settings to recorder.Setup.
        /// </summary>
        protected virtual void Recorder_Setup(XElement settings) {
            RecorderXml recorderXml = null;
            try {
                recorderXml = new RecorderXml();
                recorderXml.XMLData = settings;
                if ((recorder == null)) {
                    recorder = new FFFRecorder();
                    recorder.RecorderStatusChanged += new EventHandler<RecorderStatusEventArgs>(RecorderStatusUpdated);
                    recorder.UsePreRecordingBuffer = recorderXml.IsPreRecordingEnabled;
                    recorder.SetFrameCounter(frameCounter);
                    
                    AttachRecorder();
                } else {
                    recorder.IsPreRecordingEnabled = recorderXml.IsPreRecordingEnabled;
                }

                recorder.Setup(settings);
            } catch (Exception) {
                throw;
            }
        }

        void IRecorder.Setup(XElement settings) {
            this.Recorder_Setup(settings);
        }

        protected virtual void Recorder_Pause(ulong frameNumber) {
            if ((recorder == null)) {
                throw new InvalidOperationException("Recorder not initialized");
            }

            recorder.Pause(frameNumber);
        }

        void IRecorder.Pause(ulong frameNumber) {
            this.Recorder_Pause(frameNumber);
        }

        /// <summary>
        /// Runs at most once because of disposed. With disposing true it closes the connection,
        /// drops the frame buffer, and unsubscribes and disposes the recorder, all under syncRoot.
        /// With false it only marks the object disposed.
        /// </summary>
        private void Cleanup([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposed == false) {
                if (disposing == true) {
                    Monitor.Enter(syncRoot);
                    try {
                        CloseConnection();
                        if (frameBuffer != null) {
                            frameBuffer = null;
                        }

                        if ((recorder != null)) {
                            // A new delegate instance removes the original subscription because
                            // delegate equality compares target and method.
                            recorder.RecorderStatusChanged -= new EventHandler<RecorderStatusEventArgs>(RecorderStatusUpdated);
                            IDisposable disposable = recorder;
                            if (disposable != null) {
                                disposable.Dispose();
                            }

                            recorder = null;
                        }
                    }
                    finally {
                        Monitor.Exit(syncRoot);
                    }
                }

                disposed = true;
            }
        }

        /// <summary>
        /// Does nothing unless both stream and handler are set. The native callback is cleared
        /// before the handle is freed, so the delegate stays referenced until the callback is
        /// removed.
        /// </summary>
        private unsafe void UnregisterNewImageHandler() {
            if (stream != null && newImageHandler != null) {
                Module1.SetNewImageCallback(camera, null);

                if (newImageHandle.IsAllocated) {
                    newImageHandle.Free();
                }

                newImageHandler = null;
            }
        }

        /// <summary>
        /// Fields are read in order and any failure is swallowed, so a failing query leaves that
        /// field and the ones after it at their previous values.
        /// </summary>
        private void ReadCameraInformation() {
            try {
                cameraInformation.Name = commander.GetName();
                cameraInformation.SerialNumber = commander.GetSerialNumber();
                cameraInformation.Article = commander.GetArticle();
                cameraInformation.SWVersion = commander.GetSWVersion();
                cameraInformation.HWArticle = commander.GetHWArticle();
            } catch (Exception) {
            }
        }

        /// <summary>
        /// true runs DisposeManaged, which logs and calls Cleanup; false runs only
        /// ReleaseUnmanaged.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing == true) {
                DisposeManaged();
            } else {
                ReleaseUnmanaged();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
