using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

namespace Valvobex.Cronos.Net.CameraUpdate
{
    /// <summary>
    /// Encapsulates <see cref="NativeMethods"/> inside a convenient .NET class.
    /// </summary>
    public class FIFEngine : IDisposable, IFIFEngine
    {
        /// <summary>
        /// Buffer size, in characters, used when reading any string back from the native engine;
        /// longer values are cut to what the engine writes into this space.
        /// </summary>
        private const int maxStringLength = 4096;

        #region public delegate

        /// <summary>
        /// These delegate fields keep the callbacks reachable for as long as the engine may call
        /// them; a delegate passed to native code with no managed reference can be collected and
        /// the next callback would crash.
        /// </summary>
        public StatusLogCallbackFunc _statusLogCallbackFunc;
        public ProgressCallbackFunc _progressCallbackFunc;
        public FIFEngineEventCallbackFunc _fIFEngineEventCallbackFunc;
        public StateChangedCallbackFunc _stateChangedCallbackFunc;
        public ExecutionCompleteCallbackFunc _executionCompleteCallbackFunc;
        public CommandResponseCallbackFunc _commandResponseCallbackFunc;
        public CurrentOperationCallbackFunc _currentOperationCallbackFunc;
        public CommandIndexChangedCallbackFunc _commandIndexChangedCallbackFunc;

        #endregion public delegate

        #region Private methods and fields

        /// <summary>
        /// Engine handle.
        /// </summary>
        private SafeFIFHandle _handle;

        /// <summary>
        /// Pinned this pointer.
        /// </summary>
        private IntPtr _this;

        /// <summary>
        /// Dispose flag.
        /// </summary>
        private bool _disposed;

        ///<summary>
        ///This mechanism is added to FIFEngine in order to detect
        ///situation. when engine does not produce any events
        ///for extended period of time, so we can treat this situation
        ///as equipment failure.
        ///</summary>
        private Timer _unresponsiveTimer;
        /// <summary>
        /// Milliseconds of silence from the engine before UnresponsiveDevice fires; the short
        /// constructor uses 600000, ten minutes.
        /// </summary>
        private int _unresponsiveTimeout;

        /// <summary>
        /// Returns string from unamanaged world. Uses stack allocated StringBuilder buffer.
        /// </summary>
        /// <param name="action">Action that will do unmanaged call.</param>
        /// <returns>String from unmanaged layer.</returns>
        private string ReceiveString(Action<System.Text.StringBuilder, uint> action)
        {
            // Delegates to the sized overload with the 4096-character default.
            return ReceiveString(maxStringLength, action);
        }

        /// <summary>
        /// Returns string from unamanaged world. Uses stack allocated StringBuilder buffer.
        /// </summary>
        /// <param name="capacity">Size of buffer.</param>
        /// <param name="action">Action that will do unmanaged call.</param>
        /// <returns>String from unmanaged layer.</returns>
        private string ReceiveString(int capacity, Action<System.Text.StringBuilder, uint> action)
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder(capacity);
            // The StringBuilder capacity is passed as the buffer size so the native call never
            // writes past the managed buffer.
            action(result, (uint)result.Capacity);
            return result.ToString();
        }

        #endregion Private methods and fields

        #region Public methods and Events

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="argv">Arguments where [0] = fif_file_name ...</param>
        public FIFEngine(string[] argv) : this(argv, 600000)
        { }

        /// <summary>
        /// Accumulates version lines from command responses between GetVersions and the "VERSIONS
        /// DONE" response.
        /// </summary>
        private VersionsResponseEventArgs Versions = new VersionsResponseEventArgs();
        readonly PowerGuardian _powerGuardian = new PowerGuardian();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="argv">Arguments where [0] = fif_file_name ...</param>
        /// <param name="unresponsiveTimeout">Timeout for unresponsive device on msec.</param>
        public FIFEngine(string[] argv, int unresponsiveTimeout)
        {
            // The argument count is taken from the array, so argv must not be null.
            _handle = NativeMethods.Create(argv.Length, argv);
            // Callbacks are registered right after creation, before any Open or Execute can make
            // the engine raise events.
            RegisterNativeCallbacks();

            // The timer is created stopped; RegisterResponse arms it only once work starts.
            _unresponsiveTimer = new Timer(UnresponsiveDeviceTimeout, null, Timeout.Infinite, Timeout.Infinite);
            _unresponsiveTimeout = unresponsiveTimeout;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // implementing native IDisposable, according to MS guidelines
        private void Dispose(bool disposing)
        {
            // Guards against running the teardown twice; the flag is set in the finally even if a
            // step throws.
            if (!_disposed)
            {
                try
                {
                    try
                    {
                        if (disposing)
                        {
                            try
                            {
                                // Stops the watchdog and power guard first so no timeout fires
                                // while the engine is being torn down.
                                StopRegisterResponse();

                                // Callbacks are removed before the timer and the handle are
                                // released so the engine cannot call into this object afterwards.
                                UnRegisterNativeCallbacks();

                                if (_unresponsiveTimer != null)
                                    _unresponsiveTimer.Dispose();

                                if (_powerGuardian != null)
                                    _powerGuardian.Dispose();

                                if ((_handle != null) && (!(_handle.IsInvalid)))
                                    _handle.Dispose();
                            }
                            finally
                            {
                                // The GCHandle is freed in a finally so it does not leak when an
                                // earlier step throws.
                                ReleaseThis();
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                finally
                {
                    _disposed = true;
                }
            }
        }


        /// <summary>
        /// Get the current state of the FIFEngine
        /// </summary>
        public States CurrentState
        {
            get
            {
                return NativeMethods.GetCurrentState(_handle);
            }
        }


        /// <summary>
        /// Get the Open status of the FIFEngine.
        /// </summary>
        public OpenStatus OpenStatus
        {
            get
            {
                return (OpenStatus)NativeMethods.GetOpenStatus(_handle);
            }
        }


        /// <summary>
        /// Get the engine provided back up file name based on current FIF File.
        /// </summary>
        public string BackUpFileName
        {
            get
            {
                // The buffer is filled by the native call; the returned string ends where the
                // engine ended it.
                return ReceiveString((s, c) => { NativeMethods.CreateBackupFileName(_handle, s, c); ; });
            }
        }


        /// <summary>
        /// Get class provided FIF File Name parsed from the FIF File.
        /// </summary>
        public string FIFCommandFileName
        {
            get
            {
                return ReceiveString((s, c) => { NativeMethods.GetFIFCommandFileName(_handle, s, c); });
            }
        }

        /// <summary>
        /// Gets/sets selected connection for running the FIFEngine.
        /// </summary>        
        public string ConnectionString
        {
            get
            {
                string connectionString = ReceiveString((s, c) => { NativeMethods.GetConnectionString(_handle, s, c); });
                return connectionString;
            }
            set
            {
                NativeMethods.SetConnectionString(_handle, value);
            }
        }


        /// <summary>
        /// Get list of FIF commands from FIFEngine's FIF File Command list
        /// </summary>
        public IEnumerable<string> FIFCommands
        {
            get
            {
                uint count = NativeMethods.GetCommandListSize(_handle);
                List<string> list = new List<string>();
                for (uint i = 0; i < count; i++)
                    list.Add(ReceiveString(maxStringLength, (s, c) => NativeMethods.GetCommandListItem(_handle, i, s, c)));
                return list;
            }
        }


        /// <summary>
        /// Get the file list, which belongs to the current opened FIF archive.
        /// </summary>
        public IEnumerable<string> FIFFileFiles
        {
            get
            {
                uint count = NativeMethods.GetFileListSize(_handle);
                List<string> list = new List<string>();
                for (uint i = 0; i < count; i++)
                    list.Add(ReceiveString(maxStringLength, (s, c) => NativeMethods.GetFileListItem(_handle, i, s, c)));
                return list;
            }
        }


        /// <summary>
        /// Get the FIFCommand file / record count in the FIFCommand file.
        /// </summary>
        public int FIFCommandCount
        {
            get
            {
                return (int)NativeMethods.GetCommandListSize(_handle);
            }
        }


        /// <summary>
        /// Get class provided Log File Name
        /// </summary>
        public string Logfile
        {
            get
            {
                return ReceiveString((s, c) => { NativeMethods.GetLogFileName(_handle, s, c); });
            }
        }


        /// <summary>
        /// Gets the session root path.
        /// </summary>
        public string SessionRootPath
        {
            get
            {
                return ReceiveString((s, c) => { NativeMethods.GetSessionRootPath(_handle, s, c); });
            }
        }


        /// <summary>
        /// Gets the session save path.
        /// </summary>
        public string SessionSavePath
        {
            get
            {
                return ReceiveString((s, c) => { NativeMethods.GetSessionSaveFilePath(_handle, s, c); });
            }
        }


        /// <summary>
        /// Open the given FIF File and perform initial validations.
        /// </summary>
        /// <param name="fileName">fif file name</param>
        /// <returns>ReturnCode.NO_ERROR if succeeded</returns>
        public ReturnCode Open(string fileName)
        {
            return NativeMethods.Open(_handle, fileName);
        }


        /// <summary>
        /// Run the FIFEngine processor.
        /// </summary>
        public void Execute()
        {
            // The watchdog and power-down protection are armed before the native call so a hang
            // during startup is still detected.
            RegisterResponse();
            NativeMethods.Execute(_handle);
        }


        /// <summary>
        ///  Create a backup file for further backup and restoration 
        ///  operations of FIFCommands.
        /// </summary>
        /// <param name="fileName">file name</param>
        public void BackUp(string fileName)
        {
            RegisterResponse();
            NativeMethods.Backup(_handle, fileName);
        }


        /// <summary>
        /// Gets the hardware and firmware versions.  Used for updaters.
        /// Request is asynchronous and when versions obtained it will fire
        /// <see cref="VersionsResponse"/>.  <see cref="Execute"/> will be
        /// called automatically.
        /// </summary>
        public void GetVersions()
        {
            // Old results are cleared before the request so a previous run's versions are not
            // reported again.
            Versions.Clear();
            NativeMethods.GetVersions(_handle);
            // GetVersions only queues the request; Execute runs it and results arrive through the
            // command response callback.
            Execute();
        }


        /// <summary>
        /// Turn on/off forced hardware detection for FIFEngine. By default FIFEngine
        /// assumes that HWType commad will come in FIFCmd.txt, if it is not true
        /// engine will run detection separatetly before running main FIFCmd.txt command
        /// processing. For old models (like S40) this parameter will be specified in FIFCmd.txt
        /// In general case this parameter "ForceGetHwTypeExe" should be always turned on
        /// because new engine can handle situations when HWType presented in
        /// FIFEngine and not presented in FIFCmd.txt.
        /// </summary>
        /// <param name="force">Turn flag on/off.</param>
        public void SetForceGetHwTypeExe(bool force)
        {
            NativeMethods.SetForceGetHwTypeExe(_handle, force);
        }


        /// <summary>
        /// Check installation information. Checks if hardware supports the kit.
        /// The result is presented in log output.
        /// </summary>
        public void CheckInstallation()
        {
            // Queues the kit check; its outcome only appears in log output after Execute runs.
            NativeMethods.GetKitCRC(_handle);
            Execute();
        }


        /// <summary>
        /// GetResource executes a FIF command and returns the response, if any.
        /// </summary>
        /// <param name="command">FIF command to execute</param>
        /// <returns>Response from command</returns>
        public string GetResource(string command)
        {
            return ReceiveString((s, c) => { NativeMethods.GetResource(_handle, command, s, c); });
        }


        /// <summary>
        /// Pin this good for native callbacks as void *
        /// </summary>
        private void PinThis()
        {
            // A normal (not pinned) GCHandle; it gives native code a stable token that maps back
            // to this instance through FIFEngineFromIntPtr.
            GCHandle thisHandle = GCHandle.Alloc(this);
            _this = GCHandle.ToIntPtr(thisHandle);
        }

        /// <summary>
        /// Release this from pinning.
        /// </summary>
        private void ReleaseThis()
        {
            // Zero means never allocated or already freed, so a second call is a no-op.
            if (_this != IntPtr.Zero)
            {
                GCHandle thisHandle = GCHandle.FromIntPtr(_this);
                thisHandle.Free();
                _this = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Values returned to the engine from event callbacks; the order fixes the integers, None =
        /// 0 up to No = 7.
        /// </summary>
        enum ReturnResult
        {
            None = 0,
            OK,
            Cancel,
            Abort,
            Retry,
            Ignore,
            Yes,
            No
        }


        /// <summary>
        /// Register all native callbacks by assigning native methods with delegates.
        /// </summary>
        private void RegisterNativeCallbacks()
        {
            // The handle token must exist before registration because every register call passes
            // it as the callback context.
            PinThis();

            this._statusLogCallbackFunc = MyStatusLogCallbackFunc;
            this._progressCallbackFunc = MyProgressCallbackFunc;
            this._fIFEngineEventCallbackFunc = MyFIFEngineEventCallbackFunc;
            this._stateChangedCallbackFunc = MyStateChangedCallbackFunc;
            this._executionCompleteCallbackFunc = MyExecutionCompleteCallbackFunc;
            this._commandResponseCallbackFunc = MyCommandResponseCallbackFunc;
            this._currentOperationCallbackFunc = MyCurrentOperationCallbackFunc;
            this._commandIndexChangedCallbackFunc = MyCommandIndexChangedCallbackFunc;

            NativeMethods.RegisterStatusLogCallback(_handle, _statusLogCallbackFunc, _this);
            NativeMethods.RegisterProgressCallback(_handle, _progressCallbackFunc, _this);
            NativeMethods.RegisterFIFEngineEventCallback(_handle, _fIFEngineEventCallbackFunc, _this);
            NativeMethods.RegisterStateChangedCallback(_handle, _stateChangedCallbackFunc, _this);
            NativeMethods.RegisterExecutionCompleteCallback(_handle, _executionCompleteCallbackFunc, _this);
            NativeMethods.RegisterCommandResponseCallback(_handle, _commandResponseCallbackFunc, _this);
            NativeMethods.RegisterCurrentOperationCallback(_handle, _currentOperationCallbackFunc, _this);
            NativeMethods.RegisterCommandIndexChangedCallback(_handle, _commandIndexChangedCallbackFunc, _this);
        }

        private void UnRegisterNativeCallbacks()
        {
            NativeMethods.UnRegisterStatusLogCallback(_handle, _statusLogCallbackFunc, _this);
            NativeMethods.UnRegisterProgressCallback(_handle, _progressCallbackFunc, _this);
            NativeMethods.UnRegisterFIFEngineEventCallback(_handle, _fIFEngineEventCallbackFunc, _this);
            NativeMethods.UnRegisterStateChangedCallback(_handle, _stateChangedCallbackFunc, _this);
            NativeMethods.UnRegisterExecutionCompleteCallback(_handle, _executionCompleteCallbackFunc, _this);
            NativeMethods.UnRegisterCommandResponseCallback(_handle, _commandResponseCallbackFunc, _this);
            NativeMethods.UnRegisterCurrentOperationCallback(_handle, _currentOperationCallbackFunc, _this);
            NativeMethods.UnRegisterCommandIndexChangedCallback(_handle, _commandIndexChangedCallbackFunc, _this);
        }

        private void RegisterResponse()
        {
            // Starts power-down protection only once per run; each later call only re-arms the
            // timer.
            if (!_powerGuardian.IsPowerDownProtectionStarted)
                _powerGuardian.Start();

            try
            {
                // Each engine event pushes the timeout forward, so the timer fires only after a
                // full period with no callbacks.
                _unresponsiveTimer.Change(_unresponsiveTimeout, Timeout.Infinite);
            }
            catch (ObjectDisposedException)
            {
                // is normal situation, when device is closed and object is disposed
            }
        }

        private void StopRegisterResponse()
        {
            // Disarms the timer; unlike RegisterResponse this throws if the timer has already been
            // disposed.
            _unresponsiveTimer.Change(Timeout.Infinite, Timeout.Infinite);
            _powerGuardian.Stop();
        }

        private void UnresponsiveDeviceTimeout(object state)
        {
            // Runs on a thread-pool thread, so handlers must marshal to the UI thread themselves.
            InvokeUnresponsiveDeviceEvent(new UnresponsiveDeviceEventArgs(_unresponsiveTimeout));
        }


        #region static method for native events

        public static void MyStateChangedCallbackFunc(IntPtr obj, States oldState, States newState)
        {
            FIFEngine inst = FIFEngineFromIntPtr(obj);
            if (inst != null)
            {
                // Exit and Ready mean the engine is idle, so silence is expected and the watchdog
                // is stopped.
                if (newState == States.EXIT_STATE || newState == States.READY_STATE)
                    inst.StopRegisterResponse();
                else
                    inst.RegisterResponse();

                inst.InvokeStateChanged(new StateChangedEventArgs(oldState, newState));
            }
        }

        public static int MyFIFEngineEventCallbackFunc(IntPtr obj, string msg, FIFEngineEvents ev, FIFEngineEventsResult result)
        {
            FIFEngine inst = FIFEngineFromIntPtr(obj);

            if (inst != null)
            {
                inst.RegisterResponse();
                EngineEventArgs args = new EngineEventArgs(msg, ev, result);
                inst.InvokeEngineEvent(args);
                // Handlers may set RetVal to tell the engine how to continue, such as abort or
                // retry.
                return args.RetVal;
            }
            else
            {
                // With no live instance to ask, the engine gets a fixed answer: abort on failures,
                // No for SHOW, otherwise None.
                return GetDefaultReturnCode(ev, result);
            }
        }
        
        // main progress bar callback
        [System.Diagnostics.DebuggerStepThrough]
        public static void MyProgressCallbackFunc(IntPtr obj, int param1, int param2, int current)
        {
            FIFEngine inst = FIFEngineFromIntPtr(obj);
            if (inst != null)
            {
                inst.RegisterResponse();
                inst.InvokeProgressEvent(new ProgressEventArgs(param1, param2, current));
            }
        }

        // define index of current command
        // currently it is used (*.KIT with sub commands case)
        public static void MyCommandIndexChangedCallbackFunc(IntPtr obj, int max, int current)
        {
            FIFEngine inst = FIFEngineFromIntPtr(obj);
            if (inst != null)
            {
                inst.RegisterResponse();
                inst.InvokeCommandIndexChangedEvent(new CommandIndexChangedEventArgs(max, current));
            }
        }

        public static void MyStatusLogCallbackFunc(IntPtr obj, StatusLogMessages id, string msg, string param)
        {
            FIFEngine inst = FIFEngineFromIntPtr(obj);
            if (inst != null)
            {
                inst.RegisterResponse();
                System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(obj);
                inst.InvokeLogEvent(msg);
            }
        }

        public static void MyExecutionCompleteCallbackFunc(IntPtr obj, ReturnCode exitCode)
        {
            FIFEngine inst = FIFEngineFromIntPtr(obj);
            if (inst != null)
            {
                // Completion ends the run, so the watchdog and power guard stop before handlers
                // see the result.
                inst.StopRegisterResponse();
                inst.InvokeExecutionCompleted(new ExecutionCompletedEventArgs(exitCode));
            }
        }

        public static void MyCurrentOperationCallbackFunc(IntPtr obj, Operation currentOperation, string param)
        {
            FIFEngine inst = FIFEngineFromIntPtr(obj);
            if (inst != null)
            {
                inst.RegisterResponse();
                inst.InvokeCurrentOperationEvent(new CurrentOperationEventArgs(currentOperation, param));
            }
        }

        public static void MyCommandResponseCallbackFunc(IntPtr obj, string response)
        {
            FIFEngine inst = FIFEngineFromIntPtr(obj);
            if (inst != null)
            {
                // This sentinel ends a versions request and publishes the gathered results; other
                // responses are parsed into the same args.
                if (response == "VERSIONS DONE")
                {
                    inst.InvokeCommandResponseEvent(inst.Versions);
                }
                else if (inst.Versions.ParseKitsAndAdd(response))
                {
                    // A kit line marks the up status as "DOWN" instead of being parsed as a
                    // version line.
                    inst.Versions.UpStatus = "DOWN";
                }
                else
                {
                    inst.Versions.ParseAndAdd(response);
                }
            }
        }

        #endregion

        #region static helper methods

        private static FIFEngine FIFEngineFromIntPtr(IntPtr obj)
        {
            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(obj);
            // The as-cast yields null if the handle holds something other than a FIFEngine, and
            // callers then skip the event.
            FIFEngine inst = handle.Target as FIFEngine;

            // Valid instance
            if (inst != null)
            {
                return inst;
            }
            return null;
        }

        private static int GetDefaultReturnCode(FIFEngineEvents ev, FIFEngineEventsResult result)
        {
            switch (ev)
            {
                case FIFEngineEvents.RECONNECT:
                    // RECONNECT, FTP_SAVE, FTP_ADD and BACKUP abort only on FAILED; FAIL always
                    // aborts.
                    return (result == FIFEngineEventsResult.FAILED) ? (int)ReturnResult.Abort : (int)ReturnResult.None;
                case FIFEngineEvents.FAIL:
                    return (int)ReturnResult.Abort;
                case FIFEngineEvents.FTP_SAVE:
                    return (result == FIFEngineEventsResult.FAILED) ? (int)ReturnResult.Abort : (int)ReturnResult.None;
                case FIFEngineEvents.FTP_ADD:
                    return (result == FIFEngineEventsResult.FAILED) ? (int)ReturnResult.Abort : (int)ReturnResult.None;
                case FIFEngineEvents.SHOW:
                    return (int)ReturnResult.No;
                case FIFEngineEvents.BACKUP:
                    return (result == FIFEngineEventsResult.FAILED) ? (int)ReturnResult.Abort : (int)ReturnResult.None;
                default:
                    return (int)ReturnResult.None;
            }
        }

        #endregion

        #region Events

        public event EventHandler<LogEventArgs> LogEvent;
        public event EventHandler<ProgressEventArgs> ProgressEvent;
        public event EventHandler<CommandIndexChangedEventArgs> CommandIndexChangedEvent;
        public event EventHandler<EngineEventArgs> EngineEvent;
        public event EventHandler<StateChangedEventArgs> StateChanged;
        public event EventHandler<ExecutionCompletedEventArgs> ExecutionCompleted;
        public event EventHandler<VersionsResponseEventArgs> VersionsResponse;
        public event EventHandler<CurrentOperationEventArgs> CurrentOperation;
        public event EventHandler<UnresponsiveDeviceEventArgs> UnresponsiveDevice;

        #region Event Invocation

        public void InvokeExecutionCompleted(ExecutionCompletedEventArgs e)
        {
            EventHandler<ExecutionCompletedEventArgs> handler = ExecutionCompleted;
            if (handler != null)
                handler(this, e);
        }

        private void InvokeStateChanged(StateChangedEventArgs e)
        {
            EventHandler<StateChangedEventArgs> handler = StateChanged;
            if (handler != null)
                handler(this, e);
        }

        private void InvokeEngineEvent(EngineEventArgs e)
        {
            EventHandler<EngineEventArgs> handler = EngineEvent;
            if (handler != null)
                handler(this, e);
        }

        private void InvokeProgressEvent(ProgressEventArgs e)
        {
            EventHandler<ProgressEventArgs> handler = ProgressEvent;
            if (handler != null)
                handler(this, e);
        }

        private void InvokeCommandIndexChangedEvent(CommandIndexChangedEventArgs e)
        {
            EventHandler<CommandIndexChangedEventArgs> handler = CommandIndexChangedEvent;
            if (handler != null)
                handler(this, e);
        }

        private void InvokeLogEvent(string msg)
        {
            LogEventArgs e = new LogEventArgs(msg);
            EventHandler<LogEventArgs> handler = LogEvent;
            if (handler != null)
                handler(this, e);
        }

        private void InvokeCommandResponseEvent(VersionsResponseEventArgs args)
        {
            EventHandler<VersionsResponseEventArgs> handler = VersionsResponse;
            if (handler != null)
                handler(this, args);
        }

        private void InvokeCurrentOperationEvent(CurrentOperationEventArgs args)
        {
            EventHandler<CurrentOperationEventArgs> handler = CurrentOperation;
            if (handler != null)
                handler(this, args);
        }
        private void InvokeUnresponsiveDeviceEvent(UnresponsiveDeviceEventArgs args)
        {
            EventHandler<UnresponsiveDeviceEventArgs> handler = UnresponsiveDevice;
            if (handler != null)
                handler(this, args);
        }

        #endregion

        #endregion

        #endregion

        #region Won't be used, maybe one day

        private void DoBackup(string fifFielName, string resultName)
        {
            if (Open(fifFielName) == 0)
            {
                this.Execute();
                return;
            }
        }
        #endregion
    }
}
