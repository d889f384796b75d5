using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Runtime.InteropServices;
using System.Xml.Linq;

using Valvobex.Cronos.Entities.XmlUtils;
using Valvobex.Cronos.Net.Devices.Camera;
using Valvobex.Cronos.Diagnostics.Log;
using Valvobex.Cronos.Net.Communication;
using Valvobex.Cronos.Net.Devices.Recorder;

namespace Valvobex.Cronos.Net.Devices.Camera.IR
{
    /// <summary>
    /// Implements the RTSP IR camera device.
    /// </summary>
    public partial class RTSPCamera : IDisposable, IDevice, IGrabContinous, IIRCameraControl, IRecorder
    {
         #region constructors/destructors
        /// <summary>
        /// Default constructor. 
        /// </summary>
        /// <param name="id">Device identification string on format DeviceName[/B2]..[/Bn]
        /// representing the hardware binding Bi in tree from adapter to camera.</param>
        public RTSPCamera(string id)
        {
            // default invalid frame
            mLostImages = 0;
            mLapTime = 0;

            // default invalid connections
            mCommand = null;
           
            // default stopped
            mLock = new object();

            // default not recording
            mRecorder = null;

            // default not grabbing
            mIsGrabbing = false;

            // default invalid settings
            mJsonSettings = null;

            // initialize information xml
            mCameraInformationXml = new CameraInformationXml();

            // default invalid native grabbing handler
            mGTL = IntPtr.Zero;
            // With no handler installed, releaseHandler skips the native unhook and the handle
            // release.
            mNewImageHandler = null;

            // stop GC from freeing handled delegate while GrabContinous_Start grabs images
            mNewImageDelegateHandle = new GCHandle();

            // initiate member variables
            mDisposed = false;
            // -1 marks a focus limit as not yet read; Control_GetFocusMax and Control_GetFocusMin
            // ask the camera only while the cached value is negative.
            mFocusMax = -1;
            mFocusMin = -1;

            mCalibratingUpdated = false;

            mIdentityXml = null;

            mPing = new System.Net.NetworkInformation.Ping();

            mId = id;

            mLostImages = 0;
            mFrameNumber = 0;

            // TraceVerbose is true only when RtspTraceSwitch is configured at Verbose level, so
            // otherwise no message is built.
            if (TraceLog.RtspTraceSwitch.TraceVerbose)
                Logger.Trace(TraceLog.BuildMessage(false, "VERBOSE: ", "RTSPCamera::RTSPCamera()", ".\\RTSPCamera.cpp", 36));
        }

        /// <summary>
        /// Releases the device and suppresses finalization.
        /// </summary>
        private void destroy()
        {
            if (TraceLog.RtspTraceSwitch.TraceVerbose)
                Logger.Trace(TraceLog.BuildMessage(false, "VERBOSE: ", "RTSPCamera::~RTSPCamera()", ".\\RTSPCamera.cpp", 42));
            // Managed members such as the recorder are released only on this path, where they are
            // still alive.
            releaseResources(true);
            GC.SuppressFinalize(this);
            if (TraceLog.RtspTraceSwitch.TraceVerbose)
                Logger.Trace(TraceLog.BuildMessage(false, "VERBOSE: ", "END RTSPCamera::~RTSPCamera()", ".\\RTSPCamera.cpp", 46));
        }

        /// <summary>
        /// Finalization work of the device.
        /// </summary>
        private void finalizeDevice()
        {
            // During finalization other managed objects may already be finalized, so
            // releaseResources(false) touches none of them and only marks the instance disposed.
            releaseResources(false);
        }

        /// <summary>
        /// Finalizer.
        /// </summary>
        ~RTSPCamera()
        {
            Dispose(false);
        }

        /// <summary>
        /// Releases the device.
        /// </summary>
        /// <param name="disposing">True when called from Dispose, false when finalizing</param>
        protected virtual void Dispose(bool disposing)
        {
            // disposing is true from Dispose and false from the finalizer; only the first path
            // releases managed members.
            if (disposing)
                destroy();
            else
                finalizeDevice();
        }

        /// <summary>
        /// Releases the device.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }
       
        #endregion //constructors/destructors

        #region IDevice

        /// <summary>
        /// Property for retrieving the device identification.
        /// </summary>
        string IDevice.Identifier
        {
            get { return mId; }
        }

        /// <summary>
        /// Property for retrieving device information as formated xml.
        /// </summary>
        XElement IDevice.XMLData
        {
            get
            {
                // set other information
                XElement infoXml = new XElement(XmlNames.DeviceXName);

                // number of lost images
                uint lostImages = 0;

                // Without a native handle the element is returned empty, with no recorder or
                // camera information.
                if (mGTL != IntPtr.Zero)
                {
                    lostImages = GTL_Interop.GTL_GetLostImages(mGTL);

                    mCameraInformationXml.FrameCount = (long)mFrameNumber;
                    mCameraInformationXml.LostImages = (int)lostImages;

                    // With a recorder its live settings are reported; otherwise a default recorder
                    // description with the current image size is added, so a connected device
                    // always reports a recorder element.
                    if (mRecorder != null)
                    {
                        infoXml.Add(mRecorder.Settings);
                    }
                    else
                    {
                        RecorderXml recorder = new RecorderXml();
                        recorder.CreateSubFolderSettings(true, true, 0, "");
                        recorder.ImageSize = GTL_Interop.GetImageSize(mGTL);
                        infoXml.Add(recorder.XMLData);
                    }

                    infoXml.Add(mCameraInformationXml.XMLData);
                }

                return infoXml;
            }
        }

        /// <summary>
        /// Disconnects the device.
        /// </summary>
        /// <remarks>Not considered to be part of public interface and should not be 
        /// directly called by atacher. Should only be called by outside actor.</remarks>
        /// <seealso cref="IDevice.Disconnect"/>
        protected virtual void Device_Disconnect()
        {
            lock (mLock)
            {
                // Checked under the lock so a concurrent call cannot disconnect between the check
                // and disconnect().
                if (Device_IsConnected() == false) throw new InvalidOperationException("Not connected");

                disconnect();
            }
        }
        void IDevice.Disconnect()
        {
            Device_Disconnect();
        }

        /// <summary>
        /// Return true if connected.
        /// </summary>
        /// <seealso cref="IDevice.IsConnected"/>
        protected virtual bool Device_IsConnected()
        {
            // Connection state is defined only by the native handle being non-zero.
            if (mGTL != IntPtr.Zero)
                return true;

            return false;
        }
        bool IDevice.IsConnected()
        {
            return Device_IsConnected();
        }

        /// <summary>
        /// Sets speed modus to high performance to perform well may interfere with main application.
        /// </summary>
        /// <param name="settings">Settings affecting how the high performance may be set up</param>
        /// <remarks>Not considered to be part of public interface and should not be 
        /// directly called by atacher. Should only be called by outside actor.</remarks>
        /// <seealso cref="IDevice.HighPerformance"/>
        protected virtual void Device_HighPerformance(XElement settings)
        {
            HighPerformanceXml hp = new HighPerformanceXml(settings);

            if (!hp.IsEnabled)
                return;
        }

        void IDevice.HighPerformance(XElement settings)
        {
            Device_HighPerformance(settings);
        }
        #endregion //IDevice

        #region IGrabGrabbable
        /// <summary>
        /// Retrieves an image snap-shot by grabbing one image from the camera
        /// and transfer it to host.
        /// </summary>
        /// <remarks>Not considered to be part of public interface and should not be directly called by atacher.
        /// Should only be called by outside actor (called by Grab.Grab())</remarks>
        /// <seealso cref="IGrabbable.Grab"/>
        protected virtual System.Array Grab_Grab()
        {
            return null;
        }
        /// <summary>
        /// Select the image format with for the provided index
        /// </summary>
        /// <param name="index">index that specify which image format to use</param>
        /// <remarks>Not considered to be part of public interface and should not be 
        /// directly called by other atachers.
        /// Should only be called by outside actor (called by Grab.Grab())</remarks>
        /// <seealso cref="IGrabbable.SelectImageFormat"/>
        protected virtual void Grab_SelectImageFormat(int index)
        {
            lock (mLock)
            {
                if (Device_IsConnected() == false) throw new InvalidOperationException("Not connected");

                // Grabbing state and the frame-rate index are captured before the stream is
                // stopped, because both are restored at the end.
                bool isGrabbingContinous = GrabContinous_IsGrabbing();

                int framerate = Control_GetFrameRate();

                GTL_Interop.StopStream(mGTL);
                GTL_Interop.GTL_AllocateDefaultBuffers(mGTL);

                // Each native step returns a negative value on failure; disconnect() then runs
                // before the exception reaches the caller.
                if (GTL_Interop.GTL_Connect(mGTL) < 0)  
                {
                    disconnect();
                    throw new DeviceConnectionFailedException("Connect failed");
                }

                if (GTL_Interop.SetImageFormatIndex(mGTL, index) < 0)
                {
                    disconnect();
                    throw new DeviceConnectionFailedException("Connect failed");
                }

                if (GTL_Interop.EnableColor(mGTL, false) < 0)
                {
                    disconnect();
                    throw new DeviceConnectionFailedException("Connect failed");
                }

                // re-allocate image handler after iamge format change
                allocateImageHandler();

                // mLock is a re-entrant Monitor lock, so GrabContinous_Start and
                // Control_SetFrameRate can take it again from inside this block.
                if (isGrabbingContinous)
                    GrabContinous_Start();

                // The stored value is a frame-rate index, not a rate; Control_SetFrameRate maps it
                // back to a native rate and restarts the stream when grabbing.
                Control_SetFrameRate(framerate);
            }
        }
        protected virtual int Grab_GetSelectedImageFormat()
        {
            lock (mLock)
            {
                if (Device_IsConnected() == false) throw new InvalidOperationException("Not connected");

                return (int)GTL_Interop.GetImageFormatIndex(mGTL);
            }
        }

        /// <summary>
        /// Starts continous grabbing.
        /// </summary>
        /// <remarks>Not considered to be part of public interface and should not be 
        /// directly called by atacher.
        /// Should only be called by outside actor (called by Grab.GrabContinous())</remarks>
        /// <seealso cref="IGrabContinous.Start"/>
        protected virtual void GrabContinous_Start()
        {
            try
            {
                Monitor.Enter(mLock);

                if (Device_IsConnected() == false) throw new InvalidOperationException("Not connected");

                // Counters restart at zero on every start, before the stream delivers its first
                // frame, so LostFrames and the frame count cover only the current run.
                mLostImages = 0;
                mFrameNumber = 0;

                // A start failure throws before the flag changes, so IsGrabbing stays false.
                if (GTL_Interop.StartStream(mGTL) < 0)
                    throw new CommandFailedException("start grabbing failed");

                try
                {
                    // After an initial 1 s wait, restore is polled up to 3 times at 1 s intervals,
                    // so this can hold mLock for about 4 s. Once restore is active, continuous
                    // adjust is switched off.
                    if (mCommand.IsRestoreSupported())
                    {
                        System.Threading.Thread.Sleep(1000);

                        int maxRetry = 3;

                        while (maxRetry > 0)
                        {
                            if (mCommand.IsRestoreActive())
                            {
                                mCommand.SetContinuesAdjust(false);

                                break;
                            }

                            System.Threading.Thread.Sleep(1000);

                            maxRetry--;
                        }
                    }
                }
                catch (Exception ex)
                {

                }

                // Any failure in the restore handling above is ignored and this point is still
                // reached.

                // Set last, so IsGrabbing reports true only after the stream has started.
                mIsGrabbing = true;
            }
            finally
            {
                Monitor.Exit(mLock);
            }
        }
        void IGrabContinous.Start()
        {
            GrabContinous_Start();
        }
        /// <summary>
        /// Stops continous grabbing.
        /// </summary>
        /// <remarks>Not considered to be part of public interface and should not be 
        /// directly called by atacher.
        /// Should only be called by outside actor (called by Grab.GrabContinousStop())</remarks>
        /// <seealso cref="IGrabContinous.Stop"/>
        protected virtual void GrabContinous_Stop()
        {
            lock (mLock)
            {
                // Only the flag is checked, so a second Stop without a Start in between throws.
                if (GrabContinous_IsGrabbing() == false) throw new InvalidOperationException("Grabbing not started");

                GTL_Interop.StopStream(mGTL);

                mIsGrabbing = false;

            }
        }
        void IGrabContinous.Stop()
        {
            GrabContinous_Stop();
        }
        /// <summary>
        /// Predicate that returns true if device is grabbing.
        /// </summary>
        /// <seealso cref="IGrabContinous.IsGrabbing"/>
        protected virtual bool GrabContinous_IsGrabbing()
        {
            return mIsGrabbing;
        }
        bool IGrabContinous.IsGrabbing()
        {
            return GrabContinous_IsGrabbing();
        }
        int IGrabContinous.LapTime
        {
            // mLapTime is a long and is truncated to int here.
            get { return (int)mLapTime; }
        }

        int IGrabContinous.LostFrames
        {
            // The unsigned counter is cast to int.
            get { return (int)mLostImages; }
        }
        /// <summary>
        /// Event for when grabbing continously has failed.
        /// </summary>
        /// <remarks>
        /// Raised on a worker thread
        /// </remarks>
        /// <seealso cref="IGrabContinous.Failed"/>
        public virtual event EventHandler<GrabContinousFailedEventArgs> Failed;
        /// <summary>
        /// Called for raising the Failed event 
        /// </summary>
        /// <param name="sender">The object the raises the event</param>
        /// <param name="e">Arguments passed for the event</param>
        protected virtual void raise_Failed(object sender, GrabContinousFailedEventArgs e)
        {
            // Copying the delegate first keeps a concurrent unsubscribe from nulling it between
            // the check and the call; the other raise methods follow the same pattern.
            EventHandler<GrabContinousFailedEventArgs> handler = Failed;

            if (handler != null)
                handler(sender, e);
        }
        /// <summary>
        /// Event for when grabbing continously has complete (because GrabContinousStop was called).
        /// </summary>
        /// <remarks>
        /// Raised on a worker thread
        /// </remarks>
        /// <seealso cref="IGrabContinous.Completed"/>
        public virtual event EventHandler<GrabContinousCompletedEventArgs> Completed;
        /// <summary>
        /// Called for raising the Completed event 
        /// </summary>
        /// <param name="sender">The object the raises the event</param>
        /// <param name="e">Arguments passed for the event</param>
        protected virtual void raise_Completed(object sender, GrabContinousCompletedEventArgs e)
        {
            EventHandler<GrabContinousCompletedEventArgs> handler = Completed;

            if (handler != null)
                handler(sender, e);
        }
        #endregion //IGrabGrabbable

        #region IIRControl

        /// <summary>
        /// Event for when calibrating has updated.
        /// </summary>
        /// <seealso cref="IIRCameraControl.Calibrating"/>
        public virtual event EventHandler<CalibratingEventArgs> Calibrating;
        /// <summary>
        /// Called for raising the Calibrating event 
        /// </summary>
        /// <param name="sender">The object the raises the event</param>
        /// <param name="e">Arguments passed for the event</param>
        protected virtual void raise_Calibrating(object sender, CalibratingEventArgs e)
        {
            EventHandler<CalibratingEventArgs> handler = Calibrating;

            if (handler != null)
                handler(sender, e);
        }

        /// <summary>
        /// Event for when the cmamera command has been executed.
        /// </summary>
        /// <remarks>
        /// Raised in a worker thread.
        /// </remarks>
        /// <seealso cref="IIRCameraControl.CommandExecuted"/>
        public virtual event EventHandler<CommandExecutedEventArgs> CommandExecuted;
        /// <summary>
        /// Called for raising the CommandExecuted event 
        /// </summary>
        /// <param name="sender">Object that raises the event</param>
        /// <param name="e">Arguments passed for the event</param>
        protected virtual void raise_CommandExecuted(object sender, CommandExecutedEventArgs e)
        {
            EventHandler<CommandExecutedEventArgs> handler = CommandExecuted;

            if (handler != null)
                handler(sender, e);
        }

        /// <summary>
        /// Event for when the recording status has changed.
        /// </summary>
        public virtual event EventHandler<RecordingStatusEventArgs> RecordingStatus;
        /// <summary>
        /// Called for raising the RecordingStatus event 
        /// </summary>
        /// <param name="sender">Object that raises the event</param>
        /// <param name="e">Arguments passed for the event</param>
        protected virtual void raise_RecordingStatus(object sender, RecordingStatusEventArgs e)
        {
            EventHandler<RecordingStatusEventArgs> handler = RecordingStatus;

            if (handler != null)
                handler(sender, e);
        }

        /// <summary>
        /// Perform a NUC - Non Uniformity Calibration
        /// </summary>
        /// <remarks>Newly installed IR camera needs a NUC. Normally performed when IR camera lense is changed.
        /// Not considered to be part of public interface and should not be 
        /// directly called by atacher. Should only be called by outside actor (called by IRControl.Nuc())</remarks>
        /// <seealso cref="IIRControl.Nuc"/>
        protected virtual void IRControl_Nuc()
        {
            Monitor.Enter(mLock);
            try
            {
                mCommand.Nuc();
                // The lock is held for 3 s after the NUC command, so other calls on this device
                // wait for that pause.
                Thread.Sleep(3 * 1000);
            }
            finally
            {
                Monitor.Exit(mLock);
            }
        }
        void IIRCameraControl.Nuc()
        {
            IRControl_Nuc();
        }
        /// <summary>
        /// Gets the current shutter state.
        /// </summary>
        /// <returns>True, if shutter is opened, otherwise false</returns>
        /// <remarks>Not considered to be part of public interface and should not be 
        /// directly called by atacher. Should only be called by outside actor (DevicePlugin::GetShutter)</remarks>
        /// <seealso cref="IIRControl.GetShutter"/>
        protected virtual bool IRControl_GetShutter()
        {
            Monitor.Enter(mLock);
            try
            {
                return mCommand.GetShutter();
            }
            finally
            {
                Monitor.Exit(mLock);
            }
        }
        bool IIRCameraControl.GetShutter()
        {
            return IRControl_GetShutter();
        }
        /// <summary>
        /// Open/close shutter
        /// </summary>
        /// <param name="enable">True, open shutter, false close shutter</param>
        /// <remarks>Not considered to be part of public interface and should not be 
        /// directly called by atacher. Should only be called by outside actor (DevicePlugin::SetShutter)</remarks>
        /// <seealso cref="IIRControl.SetShutter"/>
        protected virtual void IRControl_SetShutter(bool enable)
        {
            Monitor.Enter(mLock);
            try
            {
                mCommand.SetShutter(enable);
            }
            finally
            {
                Monitor.Exit(mLock);
            }
        }
        void IIRCameraControl.SetShutter(bool enable)
        {
            IRControl_SetShutter(enable);
        }
        /// <summary>
        /// Gets the temperatures ranges
        /// </summary>
        /// <returns>Returns XML formated string representing the possible temperature ranges.</returns>
        /// <remarks>Not considered to be part of public interface and should not be 
        /// directly called by atacher. Should only be called by outside actor (DevicePlugin::GetTemperatureRanges)</remarks>
        /// <seealso cref="IIRControl.GetTemperatureRanges"/>
        protected virtual XElement IRControl_GetTemperatureRanges()
        {
            try
            {
                lock (mLock)
                {
                    // This exception is caught below like any other failure, so an unconnected
                    // device yields null.
                    if (Device_IsConnected() == false) throw new InvalidOperationException("Not connected");

                    Valvobex.Cronos.Net.Communication.TemperatureRange[] ranges = mCommand.GetTemperatureRanges();

                    TemperatureRangeXml trangexml = new TemperatureRangeXml();

                    for (int i = 0; i < ranges.Length; i++)
                        trangexml.AddRange(ranges[i].min, ranges[i].max);

                    // Re-enters mLock through IRControl_GetTemperatureRange, which the Monitor
                    // lock allows.
                    trangexml.SelectRange(IRControl_GetTemperatureRange());

                    return trangexml.XMLData;
                }
            }
            catch (Exception ex)
            {
            }

            return null;
        }
        System.Xml.Linq.XElement IIRCameraControl.GetTemperatureRanges()
        {
            return IRControl_GetTemperatureRanges();
        }
        /// <summary>
        /// Set current temperature range
        /// </summary>
        /// <param name="index">index of a temperature range (i.e. high, medeum, low).</param>
        /// <remarks>Not considered to be part of public interface and should not be 
        /// directly called by atacher. Should only be called by outside actor (DevicePlugin::SetTemperatureRange)</remarks>
        /// <seealso cref="IIRControl.SetTemperatureRange"/>
        protected virtual void IRControl_SetTemperatureRange(int index)
        {
            lock (mLock)
            {
                if (Device_IsConnected() == false) throw new InvalidOperationException("Not connected");

                // Refuses the change when the command layer reports a different lens.
                if (mCommand.IsTheSameLens() == false)
                    throw new CommandFailedException("lens changed. Temp. ranges invalid");

                // The 5 s wait below runs inside the lock, so every other locked camera call is
                // blocked during it.
                mCommand.SetTemperatureRange(index);

                // change may take up to ~4 secs
                Thread.Sleep(5 * 1000);
                            
            }
        }
        void IIRCameraControl.SetTemperatureRange(int index)
        {
            IRControl_SetTemperatureRange(index);
        }
        /// <summary>
        /// Get current temperature range
        /// </summary>
        /// <returns>Returns the index of the current temperature range
        /// (i.e. high, medeum, low).</returns>
        /// <remarks>Not considered to be part of public interface and should not be 
        /// directly called by atacher. Should only be called by outside actor (DevicePlugin::GetTemperatureRange)</remarks>
        /// <seealso cref="IIRControl.GetTemperatureRange"/>
        protected virtual int IRControl_GetTemperatureRange()
        {
            lock (mLock)
            {
                if (Device_IsConnected() == false) throw new InvalidOperationException("Not connected");

                return mCommand.GetTemperatureRange();
            }
        }
        int IIRCameraControl.GetTemperatureRange()
        {
            return IRControl_GetTemperatureRange();
        }
        /// <summary>
        /// Set the position of focus
        /// </summary>
        /// <param name="position">Position of focus where: 
        /// focus_max = focus_min -> near field focused, 
        /// focus_max = 5 -> infinity focused, 
        /// middle value -> middle field focused</param>
        /// <seealso cref="IIRControl.SetFocusPosition"/>
        protected virtual void Control_SetFocusPosition(int position)
        {
            Monitor.Enter(mLock);
            try
            {
                
                // The position is passed on without checking it against the focus limits.
                mCommand.SetFocusPosition(position);
            }
            finally
            {
                Monitor.Exit(mLock);
            }
        }
        /// <summary>
        /// Get the current position of focus
        /// </summary>
        /// <returns>Position of focus where:  
        /// focus_max = focus_min -> near field focused, 
        /// focus_max = 5 -> infinity focused, 
        /// middle value -> middle field focused</returns>
        /// <seealso cref="IIRControl.GetFocusPosition"/>
        protected virtual int Control_GetFocusPosition()
        {
            int position = 0;
            Monitor.Enter(mLock);
            try
            {
                position = mCommand.GetFocusPosition();
            }
            catch (Exception ex)
            {
                // Any failure of the command layer surfaces as CommandFailedException.
                throw new CommandFailedException("get focus position failed");
            }
            finally
            {
                Monitor.Exit(mLock);
            }
            return position;
        }
        
        /// <summary>
        /// Get the maximum focus value, i.e. infinity focused
        /// </summary>
        /// <returns>Position of focus where: focus_max = 5 -> infinity focused</returns>
        /// <seealso cref="IIRControl.GetFocusMax"/>
        protected virtual int Control_GetFocusMax()
        {
            // The cache check runs outside the lock; the camera is asked only while mFocusMax is
            // negative.
            if (mFocusMax >= 0)
                return mFocusMax;

            int max = 0;
            Monitor.Enter(mLock);
            try
            {
                max = mCommand.GetFocusMax();
                // Only a value read from the camera is cached; a failed read returns 0 and the
                // camera is asked again on the next call.
                mFocusMax = max;
            }
            catch (Exception ex)
            {
            }
            finally
            {
                Monitor.Exit(mLock);
            }
            return max;
        }
        /// <summary>
        /// Get the minimum focus value, i.e near field focused
        /// </summary>
        /// <returns>Position of focus where: focus_min = 0 -> near field focused</returns>
        /// <seealso cref="IIRControl.GetFocusMin"/>
        protected virtual int Control_GetFocusMin()
        {
            // Same caching rule as Control_GetFocusMax.
            if (mFocusMin >= 0)
                return mFocusMin;

            int min = 0;
            Monitor.Enter(mLock);
            try
            {
                min = mCommand.GetFocusMin();
                mFocusMin = min;
            }
            catch (Exception ex)
            {
            }
            finally
            {
                Monitor.Exit(mLock);
            }
            return min;
        }
        /// <summary>
        /// Retrieves the frame rates supported by the camera.
        /// </summary>
        /// <remarks>Not considered to be part of public interface and should not be 
        /// directly called by atacher. Should only be called by outside actor (DevicePlugin::GetFramerates)</remarks>
        /// <seealso cref="IIRControl.GetFramerates"/>
        protected virtual System.Xml.Linq.XElement Control_GetFrameRates()
        {
            FrameRateXml fr = null;
            lock (mLock)
            {
                if (Device_IsConnected() == false) throw new InvalidOperationException("Not connected");

                fr = new FrameRateXml();
                fr.IsCameraAsync = true;

                // Native rates are added from the last index down to 0, so the exposed index is
                // the native index reversed: with 4 rates, exposed 0 is native 3 and exposed 3 is
                // native 0.
                for (uint i = system.get_format_rates_size(mGTL); i > 0; i--)
                    fr.AddRange(system.get_format_rates_value(mGTL, i - 1));

                // Control_GetFrameRate re-enters mLock and returns an index in this same reversed
                // order.
                fr.SelectRange(Control_GetFrameRate());

                return fr.XMLData;
            }
        }
        /// <summary>
        /// Sets the frame rate for the camera
        /// </summary>
        /// <param name="framerate">Valid framerate</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when requesting an framerate index that camera doesn't support</exception>
        /// <remarks>Not considered to be part of public interface and should not be 
        /// directly called by atacher. Should only be called by outside actor (DevicePlugin::SetFramerate)</remarks>
        /// <seealso cref="IIRControl.SetFramerate"/>
        protected virtual void Control_SetFrameRate(int frameRate)
        {
            lock (mLock)
            {
                if (Device_IsConnected() == false) throw new InvalidOperationException("Not connected");

                // frameRate is an exposed index from 0 to size-1, not a rate.
                if (frameRate >= system.get_format_rates_size(mGTL) || frameRate < 0)
                    throw new ArgumentOutOfRangeException("SetFrameRate");

                // Maps the exposed index back to native order: with 4 rates, index 1 becomes native 2.
                frameRate = (int)system.get_format_rates_size(mGTL) - frameRate - 1;

                // The stream is stopped for the change and started again afterwards if grabbing.
                GTL_Interop.StopStream(mGTL);

                GTL_Interop.SetFrameRate(mGTL, system.get_format_rates_value(mGTL, (uint)frameRate));

                if (mIsGrabbing)
                    GTL_Interop.StartStream(mGTL);
                
            }
        }
        /// <summary>
        /// Gets the frame rate from the camera
        /// </summary>
        /// <returns>Frame rate index.</returns>
        protected virtual int Control_GetFrameRate()
        {
            lock (mLock)
            {
                if (Device_IsConnected() == false) throw new InvalidOperationException("Not connected");

                int i = 0;
                double fr = GTL_Interop.GetFrameRate(mGTL);

                // Bands are tested from the end of the native list, assuming rates fall as the
                // native index rises. With native rates 30, 15 and 7.5, n=3 tests [7.5, 15) giving
                // 0 and n=2 tests [15, 30) giving 1. A rate that fits no band, such as 30 or more,
                // returns size-1, here 2; with fewer than two rates the result is 0.
                for (uint n = system.get_format_rates_size(mGTL); n > 1; n--)
                {
                    if (fr >= system.get_format_rates_value(mGTL, n - 1) && fr < system.get_format_rates_value(mGTL, n - 2))
                        return i;

                    i++;
                }

                return i;
            }
        }
        #endregion //IIRControl

        #region IRecorder
        bool IRecorder.IsRecording
        {
            // There is no recorder until Recorder_Setup has run, which counts as not recording.
            get { if (mRecorder == null) return false; return mRecorder.IsRecording(); }
        }
        void IRecorder.Start(UInt64 frameNumber)
        {
            Recorder_Start(frameNumber);
        }
        void IRecorder.Stop(UInt64 frameNumber)
        {
            Recorder_Stop(frameNumber);
        }
        /// <seealso cref="IRecorder.Setup"/>
        void IRecorder.Setup(XElement settings)
        {
            Recorder_Setup(settings);
        }

        void IRecorder.Pause(UInt64 frameNumber)
        {
            Recorder_Pause(frameNumber);
        }

        protected virtual void Recorder_Start(UInt64 frameNumber)
        {
            // The recorder exists only after Recorder_Setup; Start, Stop and Pause throw before
            // that.
            if (mRecorder == null)
                throw new InvalidOperationException("Grabbing not started");

            mRecorder.Start(frameNumber);
        }

        protected virtual void Recorder_Stop(UInt64 frameNumber)
        {
            if (mRecorder == null)
                throw new InvalidOperationException("Grabbing not started");

            mRecorder.Stop(frameNumber);
        }

        protected virtual void Recorder_Setup(XElement settings)
        {
            RecorderXml recorderXml = null;

            try
            {
                // Any failure, including in parsing the settings, is passed on to the caller; a
                // recorder created before the failure is kept.
                recorderXml = new RecorderXml();
                recorderXml.XMLData = settings;

                // The recorder is created on the first setup and kept until the device is
                // disposed.
                if (mRecorder == null)
                {
                    mRecorder = new global::Valvobex.Cronos.Net.Devices.Recorder.FFFRecorder();
                    mRecorder.RecorderStatusChanged += new EventHandler<RecorderStatusEventArgs>(RecorderStatusUpdated);
                    mRecorder.UsePreRecordingBuffer = recorderXml.IsPreRecordingEnabled;
                    // Seeds the recorder's frame counter with the current device frame number.
                    mRecorder.SetFrameCounter(mFrameNumber);

                    // allocateImageHandler reads the image size from the native handle, so it runs
                    // only when connected.
                    if (mGTL != IntPtr.Zero)
                        allocateImageHandler();
                }
                else
                {
                    // Later setups change only the pre-recording flag before passing the settings
                    // on.
                    mRecorder.IsPreRecordingEnabled = recorderXml.IsPreRecordingEnabled;
                }

                mRecorder.Setup(settings);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        protected virtual void Recorder_Pause(UInt64 frameNumber)
        {
            if (mRecorder == null)
                throw new InvalidOperationException("Grabbing not started");

            mRecorder.Pause(frameNumber);
        }
        #endregion //IRecorder
        

        #region event handler
        /// <summary>
        /// Receives Calibrating update event from IrControl
        /// </summary>
        /// <param name="sender">Owner (should be GTLAdapter)</param>
        /// <param name="arg">Event arguments</param>
        protected  void ResourceUpdated(object sender, ResourceEventArgs arg)
        {
            CalibratingEventArgs ended;
            CalibratingEventArgs started = null;
             
            ended = null;
            // The cookie tells which registration raised the update; other cookies are ignored.
            if (arg.Cookie == mCalibratingUpdatedCookie)
            {
                mCalibratingUpdated = true;
                started = new CalibratingEventArgs(true);
                raise_Calibrating(this, started);
            }
            else if (arg.Cookie == mIrUpdatedCookie)
            {
                mCalibratingUpdated = false;
                ended = new CalibratingEventArgs(false);
                raise_Calibrating(this, ended);
            }
        }

        #endregion

        #region private/protected/internal methods
        private void releaseResources(bool disposing)
        {
            // Managed cleanup runs once and only when disposing; the finalizer path just sets
            // mDisposed.
            if (!mDisposed && disposing)
            {
                // Taken so no locked camera call runs while the device is disconnected and the
                // recorder released.
                lock (mLock)
                {
                    // disconnect grabbing and recording
                    disconnect();
                    if (mRecorder != null)
                    {
                        // A new delegate with the same target and method compares equal, so this
                        // removes the handler added in Recorder_Setup.
                        mRecorder.RecorderStatusChanged -= new EventHandler<RecorderStatusEventArgs>(RecorderStatusUpdated);
                        (mRecorder as IDisposable)?.Dispose();
                        // With the recorder cleared, IsRecording reports false and Start, Stop and
                        // Pause throw.
                        mRecorder = null;
                    }
                }
            }

            // Set on both paths, so a later Dispose does no further work.
            mDisposed = true;
        }
        
        private void initialize_camera_information()
        {
            // Reads stop at the first failure; fields set before it keep their new values, the
            // rest keep their previous ones.
            try
            {
                mCameraInformationXml.Name = mCommand.GetName();
                mCameraInformationXml.SerialNumber = mCommand.GetSerialNumber();
                mCameraInformationXml.Article = mCommand.GetArticle();
                mCameraInformationXml.SWVersion = mCommand.GetSWVersion();
                mCameraInformationXml.HWArticle = mCommand.GetHWArticle();
            }
            catch (Exception ex)
            {
            }
        }

        private void releaseHandler()
        {
            // Nothing is undone unless connected and a handler is installed. The native callback
            // is cleared before the GCHandle is freed, so native code cannot call a delegate that
            // may then be collected.
            if (mGTL != IntPtr.Zero && mNewImageHandler != null)
            {
                // stop native grabbing and recording
                GTL_Interop.SetNewImageHandler(mGTL, IntPtr.Zero);

                // release image properties handle
                if (mNewImageDelegateHandle.IsAllocated)
                    mNewImageDelegateHandle.Free();

                // allow NewImageHandler to be re-allocated
                mNewImageHandler = null;
            }
            
        }
        private unsafe void allocateImageHandler()
        {
            try
            {
                // The frame handler is installed once per connection; releaseHandler removes it.
                if (mNewImageHandler == null)
                {
                    mNewImageHandler = new NativeHandlerNewImage(NewImage);
                    mNewImageDelegateHandle = GCHandle.Alloc(mNewImageHandler);
                    GTL_Interop.SetNewImageHandler(mGTL, Marshal.GetFunctionPointerForDelegate(mNewImageHandler));
                }

                // if recording allocate recording instance
                if (mRecorder != null)
                {
                    // Both values are set on every call, including after an image format change.
                    mRecorder.SizeImageBufferPreRecording = 200;
                    mRecorder.SetImageSize(GTL_Interop.GetImageSize(mGTL));
                }
            }
            catch (Exception ex)
            {
                // throw; rethrows with the original stack trace.
                throw;
            }
        }
       #endregion //private/protected/internal methods

        #region Member Variables
        private bool mDisposed;

        private long mLapTime;

        private Communication.RTreeCommander mCommand;

        /// <summary>
        /// Monitor lock; it is re-entrant, so locked methods can call each other.
        /// </summary>
        private object mLock;

        private Devices.Recorder.FFFRecorder mRecorder;
        private bool mIsGrabbing;

        private byte[] mJsonSettings;

        private CameraInformationXml mCameraInformationXml;

        /// <summary>
        /// Native grabbing instance.
        /// </summary>
        private IntPtr mGTL;

        /// <summary>
        /// 32-bit, so the frame count wraps after 4,294,967,295 frames.
        /// </summary>
        private UInt32 mFrameNumber;
        private UInt32 mLostImages;

        private Entities.XmlUtils.IdentityXml mIdentityXml;
        private NativeHandlerNewImage mNewImageHandler;
        /// <summary>
        /// Unallocated until a handle is allocated; releaseHandler frees it only when allocated.
        /// </summary>
        private System.Runtime.InteropServices.GCHandle mNewImageDelegateHandle;

        private System.Net.NetworkInformation.Ping mPing;

        /// <summary>
        /// Stores the identifier of this camera instance.
        /// </summary>
        private string mId;
        /// <summary>
        /// Keeps track whether Calibrating event has been up to date.
        /// </summary>
        private bool mCalibratingUpdated;
        /// <summary>
        /// mCalibratingUpdatedCookie is the cookie used for registering to IResource.
        /// </summary>
        private int mCalibratingUpdatedCookie, mIrUpdatedCookie;
        /// <summary>
        /// Cached focus limits, negative until read from the camera.
        /// </summary>
        private int mFocusMin, mFocusMax;
        
        #endregion //Member Variables
    }
}
