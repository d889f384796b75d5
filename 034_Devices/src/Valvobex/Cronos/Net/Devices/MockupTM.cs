using System;
using System.Threading;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Valvobex.Cronos.DeviceProtocols.Common;
using Valvobex.Cronos.Entities.XmlUtils;
using System.Xml.Linq;


namespace Valvobex.Cronos.Net.Devices
{
    public partial class MockupTM : IDevice, IDisposable, IGrabContinous
    {
        public virtual event EventHandler<CommandExecutedEventArgs> CommandExecuted;

        public virtual event EventHandler<GrabContinousFailedEventArgs> Failed;

        public virtual event EventHandler<GrabContinousCompletedEventArgs> Completed;

        public virtual event EventHandler<CalibratingEventArgs> Calibrating;

        private CronosTmSpecification cronosTmSpecification;

        private bool grabbing;

        private Thread _thread;

        private bool _stopRequested;

        private bool _connected;

        private int _frameCounter;

        private ulong _timestamp;

        private unsafe NativeCronosDevice* _cronosDevice;

        private unsafe NativeDocument* _doc;

        private unsafe NativeTable* _table;

        private IdentityXml _identity;

        public unsafe MockupTM()
        {
            // The native pointers start out null until ConnectInternal or grabbing assigns them.
            grabbing = false;
            _connected = false;
            _frameCounter = 0;
            _cronosDevice = null;
            _doc = null;
            _table = null;
        }

        private void InternalFinalize()
        {
            ReleaseResources(true);
            GC.SuppressFinalize(this);
        }

        private void InternalDispose()
        {
            ReleaseResources(false);
        }

        #region Device Properties

        /// <summary>
        /// Gets the identifier of the device.
        /// </summary>
        public virtual unsafe string Identifier
        {
            get
            {
                // A new string is built from the identifier characters on every read.
                return new string(GetIdentifierChars());
            }
        }

        #endregion

        #region Connection

        /// <summary>
        /// Connects to the device using the selected format in the XML data.
        /// <para>
        /// Expects XML from the <see cref="Valvobex.Cronos.Entities.XmlUtils.IdentityXml"/> xml class.
        /// </para>
        /// </summary>
        public virtual void Connect(XElement xml)
        {
            // A second Connect while connected throws instead of replacing the current format.
            if (IsConnected())
            {
                throw new InvalidOperationException("Already connected");
            }

            var connect = new IdentityXml(xml);
            // This is stored before the format is checked, so it still holds the rejected XML when
            // Connect throws.
            _identity = connect;

            var format = connect.SelectedFormatId;
            if (string.IsNullOrEmpty(format))
            {
                throw new InvalidOperationException("Missing format specifier");
            }
            // The whole format string must match one of the three known identifiers, compared
            // ordinally and ignoring case. Any other value is rejected before ConnectInternal
            // runs.
            if (string.Compare(format, "9EFA1540-29AA-4411-BABF-629AA02F37A6;TM;EX845", StringComparison.OrdinalIgnoreCase) == 0)
            {
                cronosTmSpecification = CronosTmSpecification.CronosTm845;
            }
            else if (string.Compare(format, "30E835B2-9269-4209-8897-6639EA8F2BEB;TM;MO297", StringComparison.OrdinalIgnoreCase) == 0)
            {
                cronosTmSpecification = CronosTmSpecification.CronosTmMo297;
            }
            else if (string.Compare(format, "92B674F8-6DA6-4417-B191-372FCC3A157B;TM;ML2", StringComparison.OrdinalIgnoreCase) == 0)
            {
                cronosTmSpecification = CronosTmSpecification.CronosTmMo2;
            }
            else
            {
                throw new InvalidOperationException("Unknown format specifier");
            }

            // The connected flag is set only after ConnectInternal returns, so a throw here leaves
            // the device disconnected.
            ConnectInternal();
            this._connected = true;
        }

        /// <summary>
        /// Disconnects from the device.
        /// </summary>
        public virtual void Disconnect()
        {
            // Calling this while not connected is a no-op and does not wait.
            if (IsConnected())
            {
                _connected = false;
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Returns true if connected to a camera or false if not connected.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsConnected()
        {
            return _connected;
        }

        #endregion

        #region Live

        public virtual HeartbeatState Heartbeat()
        {
            // This reports only the connected flag set by Connect and Disconnect.
            if (IsConnected())
                return HeartbeatState.Ok;


            return HeartbeatState.NotConnected;
        }

        /// <summary>
        /// Reads the high performance setting of the camera.
        /// </summary>
        public virtual void HighPerformance(XElement settings)
        {
            var xmlData = new HighPerformanceXml(settings);
            bool highPerformanceMode = xmlData.IsEnabled;
        }

        /// <summary>
        /// Accepts a command for the device and returns its XML data.
        /// <para>
        /// Argument: DEVICE_COMMAND_PARAM_XML_DATA
        /// </para>
        /// </summary>
        public virtual XElement ExecuteCommand(XElement commandXml)
        {
            NativeMethods.Delay(40u);
            // The same XML object wrapped here is returned, with an error set on it if the call
            // inside the try throws.
            var sourceXml = new DeviceCommand(commandXml);

            try
            {
            }
            catch (Exception exc)
            {
                sourceXml.SetError(exc.Message);
            }

            return sourceXml.XmlData;
        }

        #endregion

        #region Grab Data

        /// <summary>
        /// Not supported by this device; always returns null.
        /// </summary>
        public virtual Array Grab()
        {
            return null;
        }


        /// <summary>
        /// Gets an XML structure defining the possible image format supported by the device.
        /// </summary>
        public virtual XElement EnumDataFormats()
        {
            return new ImageFormatXml().XMLData;
        }

        /// <summary>
        /// Selects a new image format at specified index.
        /// <para>
        /// If a grabbing is in progress the grabber thread is restarted.
        /// </para>
        /// </summary>
        public virtual void SelectDataFormat(int index)
        {
            // The grabber is restarted only when a thread is currently held. Otherwise this method
            // does nothing.
            var realIsGrabbing = IsGrabbing();
            if (realIsGrabbing)
            {
                StopGrabbing();
                StartGrabbing();
            }
        }

        /// <summary>
        /// Gets the selected data format index.
        /// </summary>
        public virtual int GetSelectedDataFormat()
        {
            return 0;
        }

        /// <summary>
        /// Starts the grabber thread.
        /// </summary>
        public virtual void Start()
        {
            // Both conditions must hold: connected and not already grabbing.
            if (!IsConnected())
            {
                throw new InvalidOperationException("Not connected");
            }
            if (IsGrabbing())
            {
                throw new InvalidOperationException("Grabbing busy");
            }
            StartGrabbing();
            NativeMethods.Delay(20u);
        }

        /// <summary>
        /// Stops the grabber thread.
        /// </summary>
        public virtual void Stop()
        {
            // This throws whenever no grabber thread is held, whatever the connection state.
            if (!IsGrabbing())
            {
                throw new InvalidOperationException("Grabbing not started");
            }

            StopGrabbing();
            NativeMethods.Delay(20u);
        }

        #endregion

        #region Grab Continous

        public virtual int LapTime { get { return 0; } }

        public virtual int LostFrames { get { return 0; } }

        /// <summary>
        /// Returns true if the grabber thread is running otherwise false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsGrabbing()
        {
            // Grabbing state depends only on whether a thread object is held, not on whether it is
            // still running. It stays true until StopGrabbing clears _thread.
            var result = _thread != null;
            return result;
        }

        #endregion
        
        private void StartGrabbing()
        {
            // This is reset before the new thread is created, so the thread does not start with a
            // stop request left over from the previous StopGrabbing.
            _stopRequested = false;

            var thread = new Thread(new ParameterizedThreadStart(GrabberThreadProc));
            _thread = thread;
            thread.Priority = ThreadPriority.Normal;
            _thread.Name = "VALVOBEX Mockup TM Grabber Thread";
            _thread.Start();
        }

        /// <summary>
        /// The stop flag is set first and the thread then gets up to 3000 ms to finish on its own.
        /// Only after that timeout is it aborted, followed by a 100 ms pause. _thread is always
        /// cleared at the end, so IsGrabbing reports false afterwards either way.
        /// </summary>
        private void StopGrabbing()
        {
            var thread = this._thread;
            if (thread != null)
            {
                _stopRequested = true;
                if (!thread.Join(3000))
                {
                    _thread.Abort();
                    Thread.Sleep(100);
                }
                _thread = null;
            }
        }

        /// <summary>
        /// Frees all related resources, either explicitly or from finalization.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        #region Parameters
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool releasingResources)
        {
            // true goes through InternalFinalize, which releases with true and also suppresses
            // finalization. false releases with false only.
            if (releasingResources)
            {
                InternalFinalize();
            }
            else
            {
                InternalDispose();
            }
        }
        #endregion

        /// <summary>
        /// IDisposable implementation, frees all related resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }

} //END Namespace
