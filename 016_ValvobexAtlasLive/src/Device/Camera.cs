/*
 * Adds frame grabbing to the connection handling inherited from CameraBase. StartStreaming
 * subscribes to the adapter's ImageReady and StreamError events. It then starts a background
 * thread that retries CameraAdapter.StartGrabbing once a second until it succeeds or StopStreaming
 * signals it to exit. Each incoming frame is loaded into Image, passed to ImageReceived
 * subscribers, and counted into a frame rate and a payload rate. OnStatusChanged, which runs on
 * the connection thread, starts or stops streaming automatically when IsAutoStartGrabbingEnabled
 * is set. The DisposeCamera override stops streaming before every adapter teardown.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Live.Decoders;
using Valvobex.Atlas.Live.Discovery;
using Valvobex.Atlas.Live.Interfaces;
using Valvobex.Atlas.Live.Log;
using Valvobex.Atlas.Live.Recorder;

#endregion

namespace Valvobex.Atlas.Live.Device
{
    public abstract class Camera : CameraBase
    {
        /// <summary>
        /// Bytes per megabyte. It is a double so that the byte counts divided by it keep their
        /// fractions.
        /// </summary>
        private const double MegaByte = 1024 * 1024;
        /// <summary>
        /// Signalled by StopStreaming to end the retry loop in StartStreamingInBackground, and
        /// reset before each new worker starts.
        /// </summary>
        private readonly ManualResetEvent _exitStartStreamWorker = new ManualResetEvent(false);
        /// <summary>
        /// Measures the window for the rate figures. It is only restarted once the adapter has
        /// actually started grabbing, so rates are not recalculated before then.
        /// </summary>
        private readonly Stopwatch _stopwatchFps = new Stopwatch();
        /// <summary>
        /// Non-null from StartStreaming until StopStreaming. While it is set, StartStreaming treats
        /// streaming as already running.
        /// </summary>
        private Thread _startStreamWorker;
        private int _frameCounterFps;

        /// <summary>
        /// Sum of frame sizes in megabytes (raw image plus any JPEG) within the current rate
        /// window.
        /// </summary>
        private double _avgPayloadInMegaByte;

        /// <summary>
        /// Set by StopGrabbing so that auto-start does not restart streaming after the user stopped
        /// it. StartGrabbing and a Disconnected status clear it.
        /// </summary>
        private bool _grabbingStopped;

        /// <summary>
        /// Starts true so that ImageInitialized fires for the first received frame only.
        /// </summary>
        private bool _sendImageInitialized = true;

        #region Constructors

        protected Camera(bool autoStartGrabbing)
        {
            IsAutoStartGrabbingEnabled = autoStartGrabbing;
        }

        #endregion

        public bool IsAutoStartGrabbingEnabled { get; set; }
        protected ImageBase Image { get; set; }
        public uint FrameCount { get; set; }
        public uint LostImages { get; set; }

        /// <summary>
        /// Subscribes this instance to the current adapter. Every adapter created by a reconnect
        /// needs a new subscription, which StartStreaming provides.
        /// </summary>
        private void InitializeGrabbing()
        {
            if (CameraAdapter != null)
            {
                CameraAdapter.ImageReady += CameraAdapter_ImageReady;
                CameraAdapter.StreamError += CameraAdapter_StreamError;
            }
        }

        private void UnInitializeGrabbing()
        {
            if (CameraAdapter != null)
            {
                CameraAdapter.ImageReady -= CameraAdapter_ImageReady;
                CameraAdapter.StreamError -= CameraAdapter_StreamError;
            }
        }

        /// <summary>
        /// Runs on the thread of whatever raises the adapter's ImageReady event. It loads the
        /// frame, updates the counters, and every three seconds or more recomputes Fps and
        /// AveragePayload.
        /// </summary>
        protected void CameraAdapter_ImageReady(object sender, ImageReadyEventArgs e)
        {
            if (!ImageReady(e))
            {
                // A false result from ImageReady (the Image.Load result) is counted as an
                // overwritten image in Diagnostics.
                Diagnostics.OverwrittenImages++;
            }

            FrameCount = e.FrameCounter;
            LostImages = e.LostImages;

            if (e.Image != null)
            {
                _frameCounterFps++;

                var lengthOfNewFrame = e.Image.Length;

                if (e.Jpg != null)
                {
                    lengthOfNewFrame += e.Jpg.Length;
                }

                _avgPayloadInMegaByte += (lengthOfNewFrame / MegaByte);
                
                // Example: 75 frames totalling 30 MB over 3000 ms give Fps = 1000*75/3000 = 25 and
                // AveragePayload = 30*1000/3000 = 10 MB per second. Both counters and the
                // stopwatch then start a new window.
                if (_stopwatchFps.ElapsedMilliseconds >= 3 * 1000) //ms -> recalculate rate each 3 seconds
                {
                    Fps = 1000.0 * _frameCounterFps / _stopwatchFps.ElapsedMilliseconds;
                    AveragePayload = _avgPayloadInMegaByte * 1000 / _stopwatchFps.ElapsedMilliseconds;
                    _avgPayloadInMegaByte = 0;
                    _frameCounterFps = 0;
                    _stopwatchFps.Restart();
                }
            }
        }

        public double AveragePayload { get; private set; }

        /// <summary>
        ///     Get the current image from the camera. This will automatically swap the background image with the current image.
        /// </summary>
        /// <returns>The current image. Will never return null.</returns>
        public Valvobex.Atlas.Image.ImageBase GetImage()
        {
            // Returns before locking, because there is no image to swap.
            if (this.Image == null)
            {
                return null;
            }

            try
            {
                // The lock keeps a frame from being loaded while the buffers are swapped. ExitLock
                // in finally releases it even if Swap throws, and the exception is only traced.
                Image.EnterLock();
                //Swap the background image with the current image
                Image.Swap();
            }
            catch (Exception exception)
            {
                Trace.TraceError(exception.Message);
            }
            finally
            {
                Image.ExitLock();
            }

            return Image;
        }

        /// <summary>
        ///     Gets or sets if image data should be used as input ro the image.
        /// </summary>
        public bool IsImageDisabled { get; set; }

        /// <summary>
        /// Loads the raw frame into Image unless IsImageDisabled is set. It raises ImageReceived
        /// when fireImageReady is true and returns the load result, which stays true when loading
        /// is skipped.
        /// </summary>
        protected virtual bool ImageReady(ImageReadyEventArgs e, bool fireImageReady = true)
        {
            if (e == null)
            {
                throw new InvalidOperationException("image bytes are null");
            }

            bool result = true;

            byte[] visualBytes = e.Image;
            if (!IsImageDisabled)
            {
                result = Image.Load(visualBytes); //Important. Load the image data into the image object
            }

            if (fireImageReady)
            {
                FireImageReceived(visualBytes, e.Jpg);
            }

            return result;
        }

        public VisualImageFormat FormatVisualImage { get; internal set; }

        /// <summary>
        /// Raises ImageReceived with both buffers and the visual format. Only on the first call
        /// does it then raise ImageInitialized and clear the flag, so that event fires once per
        /// instance.
        /// </summary>
        internal void FireImageReceived(byte[] bytes, byte[] visual)
        {
            if (ImageReceived != null)
            {
                ImageReceived(this, new DualImageReceivedEventArgs(bytes, visual, FormatVisualImage));
            }

            if (_sendImageInitialized)
            {
                FireImageInitialized();
                _sendImageInitialized = false;
            }
        }

        /// <summary>
        ///     ImageReceived event occurs when a new image from the camera is received
        ///     <para>This event might be called from a different thread</para>
        /// </summary>
        public event EventHandler<ImageReceivedEventArgs> ImageReceived;

        /// <summary>
        ///     ImageInitialized event will be fired when the first Image is available from the camera.
        ///     <para>This event will be fired only once for the lifetime of the instance</para>
        /// </summary>
        public event EventHandler<EventArgs> ImageInitialized;

        /// <summary>
        ///     StreamError will Notify when unexpected stream error has happened
        ///     <para>This event might be called from a different thread</para>
        /// </summary>
        public event EventHandler<StreamErrorEventArgs> StreamError;

        internal void FireImageInitialized()
        {
            if (ImageInitialized != null)
            {
                ImageInitialized(this, new EventArgs());
            }
        }

        private void CameraAdapter_StreamError(object sender, Interfaces.StreamErrorEventArgs e)
        {
            // Copies the adapter's error into this assembly's own StreamErrorEventArgs type before
            // passing it on to subscribers.
            StreamErrorEventArgs args = new StreamErrorEventArgs {ErrorMessage = e.ErrorMessage, ErrorCode = e.ErrorCode};

            OnStreamError(args);
        }

        /// <summary>
        /// Stopping the stream first ends the retry worker and removes the event subscriptions
        /// before the base class disconnects and disposes the adapter.
        /// </summary>
        protected override void DisposeCamera()
        {
            StopStreaming();
            base.DisposeCamera();
        }

        #region IDisposable Members

        public override void Dispose()
        {
            // Streaming is stopped before the image is disposed, so that incoming frames no longer
            // load into it. base.Dispose then ends the connection thread.
            StopGrabbing();

            if (Image != null && !Image.IsDisposed)
            {
                ((Valvobex.Atlas.Image.Helpers.DisposableObject)Image).Dispose();
            }

            base.Dispose();
        }

        #endregion

        /// <summary>
        /// Reports NotReady without querying the adapter unless connected. Otherwise adapter state
        /// 0 maps to NotReady, 1 to Cooling, and any other value to Ready.
        /// </summary>
        public GrabberState IsGrabberReady
        {
            get
            {
                if (ConnectionStatus != ConnectionStatus.Connected)
                {
                    return GrabberState.NotReady;
                }

                var state = CameraAdapter.IsGrabberReady();
                if (state == 0)
                {
                    return GrabberState.NotReady;
                }

                if (state == 1)
                {
                    return GrabberState.Cooling;
                }

                return GrabberState.Ready;
            }
        }

        /// <summary>
        ///     Start streaming if it was not started yet.
        /// </summary>
        /// <returns>Returns true if grabbing has started, false otherwise</returns>
        public virtual bool StartGrabbing()
        {
            // Throws when not connected. Returns false while the grabber is not Ready and true
            // when frames are already flowing. Otherwise it returns the StartStreaming result,
            // which is true as soon as the worker thread is launched, before grabbing has actually
            // begun.
            if (ConnectionStatus != ConnectionStatus.Connected)
            {
                throw new InvalidOperationException("Not connected.");
            }

            if (IsGrabberReady != GrabberState.Ready)
            {
                return false;
            }

            // Cleared before the early returns, so a successful call re-enables auto-start after a
            // previous StopGrabbing.
            _grabbingStopped = false;

            if (IsGrabbing)
            {
                return true;
            }

            return StartStreaming();
        }

        private void StartStreamingInBackground()
        {
            do
            {
                // continue in a do-while jumps to the condition, so a grabber that is not ready is
                // checked again after the one-second wait or when the exit signal arrives.
                if (IsGrabberReady != GrabberState.Ready)
                {
                    continue;
                }

                try
                {
                    CameraAdapter.StartGrabbing();
                    // Opens the first rate window only once grabbing has started, so the time
                    // spent waiting for readiness does not lower the Fps figure.
                    _stopwatchFps.Restart();
                    LogWriter.Instance.WriteToLog("Camera: grabbing started.");
                    break;
                }
                catch (Exception grabException)
                {
                    LogWriter.Instance.WriteToLog("Camera: start grabbing failed: " + grabException.Message);
                }
            } while (!_exitStartStreamWorker.WaitOne(1000));
        }

        private bool StartStreaming()
        {
            // A worker that exists, even one that has already finished, counts as started until
            // StopStreaming clears it.
            if (_startStreamWorker != null)
            {
                return true;
            }

            // Subscriptions are made before the worker can start grabbing, so the first frames are
            // not missed.
            InitializeGrabbing();

            //start grabbing image frames
            if (CameraAdapter != null)
            {
                try
                {
                    // Counters are reset so that IsGrabbing, which requires FrameCount > 0, stays
                    // false until frames from this session arrive.
                    Fps = 0;
                    _frameCounterFps = 0;
                    FrameCount = 0;
                    LostImages = 0;
                    _exitStartStreamWorker.Reset();
                    _startStreamWorker = new Thread(StartStreamingInBackground);
                    _startStreamWorker.Start();
                    
                    return true; //StartGrabbing in thread
                }
                catch (Exception ex)
                {
                    LogWriter.Instance.WriteToLog("ERROR Camera: start streaming failed - " + ex.Message);
                }
            }

            return false;
        }

        /// <summary>
        ///     Stop streaming
        /// </summary>
        public virtual void StopGrabbing()
        {
            // The flag is set before stopping so that status changes during shutdown do not
            // trigger auto-start.
            _grabbingStopped = true;
            StopStreaming();
        }

        private object syncStreamingThread = new object();
        
        private void StopStreaming()
        {
            // The lock serialises concurrent stops, for example a user call and a status change on
            // the connection thread.
            lock (syncStreamingThread)
            {
                if (_startStreamWorker != null)
                {
                    try
                    {
                        // The signal ends the worker's one-second wait at once, so Join returns
                        // quickly.
                        _exitStartStreamWorker.Set();
                        _startStreamWorker.Join();
                    }
                    catch
                    {

                    }

                    _startStreamWorker = null;
                }

                if (CameraAdapter != null)
                {
                    try
                    {
                        UnInitializeGrabbing();
                        // The adapter is told to stop only if it reports that it is grabbing.
                        // Failures are logged and Fps is reset anyway.
                        if (CameraAdapter.IsGrabbing())
                        {
                            CameraAdapter.StopGrabbing();
                            LogWriter.Instance.WriteToLog("Camera: grabbing stopped.");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWriter.Instance.WriteToLog("ERROR Camera: stop streaming failed - " + ex.Message);
                    }

                    Fps = 0;
                }
            }
        }

        /// <summary>
        ///     Gets or sets the current frames per second
        /// </summary>
        public double Fps { get; set; }

        /// <summary>
        ///     Gets value indicating whether this instance is grabbing images or not
        /// </summary>
        public bool IsGrabbing
        {
            // True only after at least one frame has been counted in this session and the adapter
            // reports grabbing.
            get { return FrameCount > 0 && CameraAdapter != null && CameraAdapter.IsGrabbing(); }
        }

        protected override void OnStatusChanged(ConnectionStatus status)
        {
            // Runs on whichever thread changed the status, usually the connection thread. Base
            // logging and the ConnectionStatusChanged event come first.
            base.OnStatusChanged(status);

            if (IsAutoStartGrabbingEnabled)
            {
                // Auto-start on Connected happens only if frames are not already flowing and the
                // user has not stopped grabbing. Leaving Connected stops streaming only if
                // IsGrabbing is true.
                if ((status == ConnectionStatus.Connected) && (!IsGrabbing) && (!_grabbingStopped))
                {
                    StartStreaming(); //non blocking call
                }
                else if ((status < ConnectionStatus.Connected) && (IsGrabbing))
                {
                    StopStreaming();
                }
            }

            if (status == ConnectionStatus.Disconnected)
            {
                // A full disconnect forgets the user's stop, so the next connection auto-starts
                // again.
                _grabbingStopped = false;
            }

            if (Recorder != null)
            {
                Recorder.RefreshProperties();
            }
        }

        protected virtual void OnStreamError(StreamErrorEventArgs args)
        {
            // The connection thread is signalled before logging, so it tears down and then
            // reconnects (or disconnects when AutoReconnect is false) even if no one subscribes to
            // StreamError.
            NonRecoverableErrorDetected();

            if (args != null)
            {
                LogWriter.Instance.WriteToLog(string.Format("ERROR Stream - {0} code ({1}): {2}", CameraDeviceInfo.Name, args.ErrorCode, args.ErrorMessage));
                if (StreamError != null)
                {
                    StreamError(this, args);
                }
            }
        }

        /// <summary>
        ///     Recorder instance to record streaming data
        /// </summary>
        public Valvobex.Atlas.Live.Recorder.Recorder Recorder { get; protected set; }

        /// <summary>
        ///     Enumerate frame rates supported by the device
        /// </summary>
        /// <returns>The list of frame rates supported as strings</returns>
        public List<string> EnumerateFrameRates()
        {
            if (!IsConnected)
            {
                throw new InvalidOperationException("Not connected");
            }
            float[] frameRates = CameraAdapter.GetFrameRates();
            // Invariant culture formats a rate as "7.5" rather than "7,5" on any locale. A null
            // array from the adapter gives an empty list.
            return frameRates != null ? frameRates.ToList().ConvertAll((float element) => element.ToString(System.Globalization.CultureInfo.InvariantCulture)) : new List<string>();
        }

        /// <summary>
        ///     Gets or sets frame rates index. -1 means current value is not a standard one
        /// </summary>
        public int FrameRateIndex
        {
            get
            {
                if (!IsConnected)
                {
                    throw new InvalidOperationException("Not connected");
                }
                return CameraAdapter.GetFrameRateIndex();
            }

            set
            {

                if (!IsConnected)
                {
                    throw new InvalidOperationException("Not connected");
                }
                CameraAdapter.SetFrameRateIndex(value);
            }
        }

        /// <summary>
        ///     Get supported IR resolutions available on the device
        /// </summary>
        /// <returns>List of supported resolutions</returns>
        public List<Size> EnumerateResolutions()
        {
            if (!IsConnected)
            {
                throw new InvalidOperationException("Not connected");
            }
            var resolutions = CameraAdapter.Resolutions();
            return resolutions != null ? resolutions.ToList() : new List<Size>();
        }

        /// <summary>
        ///     Gets or sets the selected IR resolution index
        /// </summary>
        public int SelectedResolutionIndex
        {
            // Unlike the other accessors here, this goes straight to the adapter without a
            // connection check.
            get
            {
                return CameraAdapter.GetResolutionIndex();
            }

            set
            {
                CameraAdapter.SetResolutionIndex(value);
            }
        }
    }
}
