/*
 * Manages one camera connection through a dedicated worker thread. Connect stores the device info
 * and starts ThreadCameraConnection. That thread creates the adapter through the factory and
 * connects, retrying every TimelapseReconnect ms. Once connected, it waits on exit, wake-up and
 * non-recoverable-error events with a 3-second timeout, sending a heartbeat at most every 2
 * seconds, and dispatches remote commands when woken. On an error or a failed heartbeat it
 * disposes the adapter and reconnects, or stops when AutoReconnect is false. Every status change
 * goes through the ConnectionStatus setter, which calls OnStatusChanged on the worker thread, and
 * Disconnect signals the worker to exit and joins it.
 */
#region

using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Valvobex.Atlas.Live.Discovery;
using Valvobex.Atlas.Live.DeviceProtocols.Common;
using Valvobex.Atlas.Live.Interfaces;
using Valvobex.Atlas.Live.Log;
using Valvobex.Atlas.Live.Remote;
using Valvobex.Atlas.Live.Security;

#endregion

namespace Valvobex.Atlas.Live.Device
{
    /// <summary>
    ///     CameraBase represents a generic VALVOBEX camera and handles all fundamental commands required to control a camera
    /// </summary>
    public class CameraBase : IDisposable
    {
        /// <summary>
        /// Held by DisposeCamera while the adapter is disconnected and disposed. Subclasses can
        /// lock it to keep the adapter from being torn down during their own calls.
        /// </summary>
        protected object LockDevice = new object();

        protected ICameraAdapter Device;
        private readonly ManualResetEvent _exitConnectionThread = new ManualResetEvent(false);
        private readonly ManualResetEvent _wakeUpConnectionThread = new ManualResetEvent(false);
        private readonly ManualResetEvent _nonRecoverableErrorDetected = new ManualResetEvent(false);
        private Thread _connectionWorker;
        private ConnectionStatus _connectionStatus;

        /// <summary>
        /// Restarted at each connect and each heartbeat. CheckDevice compares it against
        /// TimeoutCheckForHeartbeat.
        /// </summary>
        protected Stopwatch CheckHeartbeat = new Stopwatch();
        protected const int TimeoutCheckForHeartbeat = 2000;

        /// <summary>
        /// Static, so every camera instance shares one command library.
        /// </summary>
        internal static DeviceCommandsLibrary CmdLibrary = new DeviceCommandsLibrary(CommandLibraries.BalthazarCommandsLibrary);
        /// <summary>
        /// The order is fixed: WaitAny returns the array index, and the worker treats 0 as exit and
        /// 2 as a non-recoverable error.
        /// </summary>
        private readonly WaitHandle[] _waitMultiple;

        /// <summary>
        ///     Creates a CameraBase instance
        ///     <para>Sample code for creating a new instance of camera, assigning it to an adapter and connecting to it</para>
        ///     <para>using (var cam = new CameraBase())</para>
        ///     <para>{</para>
        ///     <para>if (HelperCamera.IsCameraConnected(IpAddress))</para>
        ///     <para>{</para>
        ///     <para>cam.Connect(HelperCamera.GetTestCamera());</para>
        ///     <para>// Get some data from the camera here</para>
        ///     <para>cam.Disconnect();</para>
        ///     <para>}</para>
        ///     <para>}</para>
        /// </summary>
        public CameraBase()
        {
            // Defaults: retry a failed connection every 3000 ms, and reconnect after errors.
            TimelapseReconnect = 3000;
            _connectionStatus = ConnectionStatus.Disconnected;
            AutoReconnect = true;

            RemoteControl = new RemoteControl(this);
            Diagnostics = new Diagnostics(this);

            _waitMultiple = new WaitHandle[3];
            _waitMultiple[0] = _exitConnectionThread;
            _waitMultiple[1] = _wakeUpConnectionThread;
            _waitMultiple[2] = _nonRecoverableErrorDetected;
        }

        /// <summary>
        ///     Connects to the camera
        /// </summary>
        /// <param name="camera">Information regarding the camera to connect to</param>
        /// <param name="securityParameters">Object containing security credentials for secure camera connection</param>
        public virtual void Connect(CameraDeviceInfo camera, SecurityParameters securityParameters = null)
        {
            SecurityParameters = securityParameters;
            CameraDeviceInfo = camera;
            ConnectCamera();
        }

        internal void ConnectCamera()
        {
            // Stops any running worker before starting a new one, so only one connection thread
            // serves the instance.
            if (ConnectionStatus != ConnectionStatus.Disconnected && _connectionWorker != null)
            {
                var worker = _connectionWorker;
                Disconnect();
                // Disconnect has already joined and cleared the worker, so this join uses the
                // saved reference. If it times out, the adapter is disposed and the status field
                // is set directly, without raising a status event.
                if (!worker.Join(10000))
                {
                    LogWriter.Instance.WriteToLog(string.Format("ERROR Camera - {0}: Failed to disconnect device", CameraDeviceInfo.Name));
                    DisposeCamera();
                    _connectionWorker = null;
                    _connectionStatus = ConnectionStatus.Disconnected;
                }
            }

            // Pending remote commands are cleared so none carry over into the new connection.
            RemoteControl.Clear();
            StartConnectionWorker();
        }

        protected virtual void DisposeCamera()
        {
            // Waits up to 10 s for the device lock. Device is set to null even if the lock is
            // never obtained, so the next connect attempt builds a fresh adapter.
            if (System.Threading.Monitor.TryEnter(LockDevice, TimeSpan.FromSeconds(10)))
            {
                try
                {
                    if (Device != null)
                    {
                        // Handlers are removed before disposal so the old adapter can no longer
                        // report errors into this instance. Any exception is passed on as a
                        // DeviceError event.
                        if (Device.IsConnected())
                        {
                            Device.Disconnect();
                        }
                        Device.DeviceError -= _device_DeviceError;
                        Device.NonRecoverableError -= Device_NonRecoverableError;
                        Device.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    DeviceErrorEventArgs deviceErrorEventArgs = new DeviceErrorEventArgs {ErrorMessage = ex.Message};
                    OnDeviceError(deviceErrorEventArgs);
                }
                finally
                {
                    System.Threading.Monitor.Exit(LockDevice);
                }
            }
            Device = null;
        }

        /// <summary>
        ///     Diagnostics object for the camera
        /// </summary>
        public Diagnostics Diagnostics { get; protected set; }

        /// <summary>
        ///     Disconnects the camera
        /// </summary>
        public virtual void Disconnect()
        {
            // Waits without a timeout for the worker, which leaves its loop and disposes the
            // adapter before ending.
            if (_connectionWorker != null)
            {
                _exitConnectionThread.Set();
                _connectionWorker.Join();
                _connectionWorker = null;
            }
        }

        private void StartConnectionWorker()
        {
            // All three events are reset so that a signal left from the previous worker cannot end
            // or disturb the new one at once.
            _exitConnectionThread.Reset();

            _wakeUpConnectionThread.Reset();

            _nonRecoverableErrorDetected.Reset();

            _connectionWorker = new Thread(ThreadCameraConnection) {Priority = ThreadPriority.AboveNormal};
            _connectionWorker.Start();
        }

        /// <summary>
        /// Makes the worker's WaitAny return index 1, so remote commands are dispatched right away
        /// instead of after the 3-second timeout.
        /// </summary>
        internal void WakeUpConnectionThread()
        {
            _wakeUpConnectionThread.Set();
        }

        /// <summary>
        /// Makes WaitAny return index 2, which forces a teardown followed by a reconnect or a stop.
        /// </summary>
        internal void NonRecoverableErrorDetected()
        {
            _nonRecoverableErrorDetected.Set();
        }

        /// <summary>
        ///     Time to wait in ms when connection to camera never succeeds and tries again.
        /// </summary>
        public int TimelapseReconnect { get; set; }

        
        /// <summary>
        /// Runs until the exit event is set or a reconnect is not allowed. Whatever ends the loop,
        /// including an exception, it then disposes the adapter, ends in Disconnected and resets
        /// the error event for the next worker.
        /// </summary>
        private void ThreadCameraConnection()
        {
            ConnectionStatus = ConnectionStatus.Connecting;

            try
            {
                while (!_exitConnectionThread.WaitOne(0))
                {
                    if (ConnectionStatus == ConnectionStatus.Connecting)
                    { //Try to connect to the camera
                        // On success the heartbeat timer restarts before the status becomes
                        // Connected, so the first heartbeat is due 2 s later. On failure the
                        // adapter is discarded and the thread waits TimelapseReconnect ms,
                        // returning early on exit.
                        if (ConnectDevice())
                        {
                            SetTimerCheckDevice();
                            ConnectionStatus = ConnectionStatus.Connected;
                        }
                        else
                        {
                            DisposeCamera();
                            _exitConnectionThread.WaitOne(TimelapseReconnect);
                        }
                    }
                    else if (ConnectionStatus >= ConnectionStatus.Connected)
                    {
                        // 258 is WaitHandle.WaitTimeout. With a 3000 ms timeout and a 2000 ms
                        // heartbeat interval, an idle connection sends one heartbeat per timeout.
                        var signaled = WaitHandle.WaitAny(_waitMultiple, 3000);
                        if (signaled == 0)
                        {
                            // Index 0 is the exit signal. Continuing lets the loop condition see
                            // it and leave.
                            continue;
                        }

                        // Short-circuit: when the error event fired, no heartbeat is sent.
                        // CheckDevice runs only on a wake-up or a timeout.
                        if ((signaled == 2) || (!CheckDevice()))
                        {
                            if (AutoReconnect)
                            {
                                ConnectionStatus = ConnectionStatus.Connecting;
                            }
                            else
                            {
                                ConnectionStatus = ConnectionStatus.Disconnecting;
                                break;
                            }

                            DisposeCamera();
                            // The error signal is cleared after teardown so the next connected
                            // wait does not trip over it again.
                            _nonRecoverableErrorDetected.Reset();
                            continue;
                        }

                        // Only a wake-up reaches this point. The event is reset before
                        // dispatching, so a wake-up that arrives during dispatch is kept for the
                        // next wait.
                        if (signaled != 258) 
                        {
                            _wakeUpConnectionThread.Reset();
                            RemoteControl.DispatchCommands();
                            ProcessData();
                        }
                    }
                    else
                    {
                        ConnectionStatus = ConnectionStatus.Disconnecting;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.Instance.WriteToLog(string.Format("ERROR Camera - {0}: connection thread - {1}", CameraDeviceInfo.Name, ex.Message));
            }

            ConnectionStatus = ConnectionStatus.Disconnecting;

            DisposeCamera();
            ConnectionStatus = ConnectionStatus.Disconnected;

            _nonRecoverableErrorDetected.Reset();
        }

        protected virtual void ProcessData()
        {
        }

        public RemoteControl RemoteControl { get; protected set; }

        private void SetTimerCheckDevice()
        {
            CheckHeartbeat.Restart();
        }

        protected virtual bool CheckDevice()
        { //Sends a heartbeat command
            // Throttles heartbeats: within 2000 ms of the last one, the connection is assumed to
            // be alive.
            if (CheckHeartbeat.ElapsedMilliseconds > TimeoutCheckForHeartbeat)
            {
                SetTimerCheckDevice();
                return Device.Heartbeat();
            }
            return true; //Don't need to send a heartbeat yet..
        }

        protected virtual bool ConnectToCamera()
        {
            if (CameraDeviceInfo != null)
            {
                //Determine what stream to use
                if (CameraDeviceInfo.Identity is VALVOBEXCameraAdapter.Identity identity)
                {
                    if (identity.Formats != null)
                    {
                        foreach (var sf in identity.Formats)
                        {
                            // Picks the first format that matches the requested stream type: for
                            // Argb a non-IsFFF format, for ValvobexFileFormat an IsFFF format not
                            // named "DFVI", and for Dual the one named "DFVI". If none matches,
                            // SelectedFormat is left as it was.
                            if ((CameraDeviceInfo.SelectedStreamingFormat == ImageFormat.Argb) && (!sf.IsFFF))
                            {
                                identity.SelectedFormat = sf;
                                break;
                            }
                            else if ((CameraDeviceInfo.SelectedStreamingFormat == ImageFormat.ValvobexFileFormat) && (sf.IsFFF && sf.Name != "DFVI"))
                            {
                                identity.SelectedFormat = sf;
                                break;
                            }
                            else if ((CameraDeviceInfo.SelectedStreamingFormat == ImageFormat.Dual) && (sf.Name == "DFVI"))
                            {
                                identity.SelectedFormat = sf;
                                break;
                            }
                        }
                    }
                }

                // RemoteControl is initialised only after the adapter has connected. Without
                // device info this returns false and the worker retries.
                if (Device.Connect(CameraDeviceInfo, SecurityParameters))
                {
                    RemoteControl.Initialize();
                    return true;
                }
            }
            return false;
        }

        private bool ConnectDevice()
        {
            try
            {
                // Reuses Device if it is still set, otherwise asks the factory. Handlers are
                // attached on each attempt, and DisposeCamera detaches them when the attempt
                // fails.
                CreateDeviceFromFactory();
                Device.DeviceError += _device_DeviceError;
                Device.NonRecoverableError += Device_NonRecoverableError;
                return ConnectToCamera();
            }
            catch (Exception ex)
            {
                // Connect failures are logged only at debug level, because the worker retries
                // every TimelapseReconnect ms.
                LogWriter.Instance.WriteToLog(Image.Interfaces.LogLevel.Debug, ex.Message);
            }

            return false;
        }

        internal virtual void CreateDeviceFromFactory()
        {
            if (Device == null)
            {
                Device = CameraFactory.Create(CameraDeviceInfo);
            }
        }

        private void Device_NonRecoverableError(object sender, NonRecoverableErrorEventArgs args)
        {
            // The worker is signalled first, then the error is reported to DeviceError
            // subscribers.
            NonRecoverableErrorDetected();

            if (args != null)
            {
                DeviceErrorEventArgs deviceErrorEventArgs = new DeviceErrorEventArgs {ErrorMessage = args.ErrorMessage, ErrorCode = args.ErrorCode};
                OnDeviceError(deviceErrorEventArgs);
            }
        }

        private void _device_DeviceError(object sender, Interfaces.DeviceErrorEventArgs e)
        {
            DeviceErrorEventArgs deviceErrorEventArgs = new DeviceErrorEventArgs { ErrorMessage = e.ErrorMessage, ErrorCode = e.ErrorCode };

            OnDeviceError(deviceErrorEventArgs);
        }

        internal ICameraAdapter CameraAdapter { get { return Device; } }


        /// <summary>
        ///     Determines if the camera will attempt to reconnect after a non recoverable error
        /// </summary>
        public bool AutoReconnect { get; set; }


        /// <summary>
        ///     Information regarding the camera you are connecting to
        /// </summary>
        public CameraDeviceInfo CameraDeviceInfo { get; internal set; }

        /// <summary>
        ///     Object containing security credentials for secure camera connection
        /// </summary>
        public SecurityParameters SecurityParameters { get; set; }
        protected virtual void OnStatusChanged(ConnectionStatus status)
        {
            LogWriter.Instance.WriteToLog(string.Format("EVENT Camera: ConnectionStatusChanged - {0}", status));
            if (ConnectionStatusChanged != null)
            {
                ConnectionStatusChanged(this, new ConnectionStatusChangedEventArgs(status));
            }
        }

        protected virtual void OnDeviceError(DeviceErrorEventArgs args)
        {
            // Throws on null. Otherwise it logs the error with the camera name and then raises
            // DeviceError on the caller's thread.
            if (args == null)
            {
                throw new InvalidOperationException("args is null");
            }

            LogWriter.Instance.WriteToLog(string.Format("ERROR Camera - {0} code ({1}): {2}", CameraDeviceInfo.Name, args.ErrorCode, args.ErrorMessage));
            if (DeviceError != null)
            {
                DeviceError(this, args);
            }
        }

        /// <summary>
        ///     Determines if the camera is currently connected
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return (ConnectionStatus == ConnectionStatus.Connected);
            }
        }
        /// <summary>
        ///     ConnectionStatus represents the status of the camera
        /// </summary>
        public ConnectionStatus ConnectionStatus
        {
            get
            {
                return _connectionStatus;
            }
            protected set
            {
                // The event is raised only on a real change, so setting the same status again does
                // not call OnStatusChanged twice.
                if (_connectionStatus != value)
                {
                    _connectionStatus = value;
                    OnStatusChanged(_connectionStatus);
                }
            }
        }

        /// <summary>
        ///     ConnectionStatusChanged will Notify when the connection status of the camera has changed
        ///     <para>This event might be called from a different thread</para>
        /// </summary>
        public event EventHandler<ConnectionStatusChangedEventArgs> ConnectionStatusChanged;

        /// <summary>
        ///     DeviceError will Notify when unexpected communications error has happened
        ///     <para>This event might be called from a different thread</para>
        /// </summary>
        public event EventHandler<DeviceErrorEventArgs> DeviceError;

        #region IDisposable Members

        /// <summary>
        ///     Disposes and cleans up the camera
        /// </summary>
        public virtual void Dispose()
        {
            // Does nothing when there is no running worker. Otherwise Disconnect signals the
            // worker and waits for it to end.
            if (ConnectionStatus == ConnectionStatus.Disconnected || _connectionWorker == null)
            {
                return;
            }

            Disconnect();

            if (_connectionWorker != null)
            {
                _connectionWorker.Join(10000);
            }
        }
        #endregion

        /// <summary>
        ///     Get the version of the assembly.
        /// </summary>
        public static string Version
        {
            get
            {
                FileVersionInfo myFileVersionInfo = GetVer();

                if (myFileVersionInfo == null)
                {
                    return string.Empty;
                }

                return myFileVersionInfo.FileVersion;
            }
        }

        private static FileVersionInfo GetVer()
        {
            Assembly a = Assembly.GetExecutingAssembly();
            // Location is empty for an assembly loaded from bytes, and then Version returns an
            // empty string.
            if (a.Location != string.Empty)
            {
                return FileVersionInfo.GetVersionInfo(a.Location);
            }
            return null;
        }
    }
}
