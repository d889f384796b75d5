/*
 * Provides the main window, which connects the user to a FIF engine that opens an installation
 * package and runs it against a chosen camera. Cameras are gathered into the adapter combo box
 * from two sources: network adapters found by a MAC-prefix check, and a local scanner that raises
 * DeviceFound. The current combo selection decides the engine's connection string and which
 * buttons are enabled. Engine events can arrive on other threads, so every handler first marshals
 * itself onto the UI thread before it touches controls.
 */
#region

using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Valvobex.Cronos.Net.CameraUpdate;
using System.Text;
using PribeBex;

#endregion

namespace RennoTo
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Combo box placeholder text, always kept at index 0; AddDevice uses index 0 to tell that
        /// no real camera has been chosen yet.
        /// </summary>
        const string NoCameraSelected = "No Camera Selected";
        /// <summary>
        /// Path of the package the user opened, or null until one is opened; ButtonBackupClick
        /// reopens it once a backup finishes.
        /// </summary>
        private string _fileName;
        private readonly IFIFEngine _engine;
        /// <summary>
        /// Mirrors the Scan network check box; it is only written in this class.
        /// </summary>
        private bool _enableNetworkScan;

        private readonly LocalScanner _scanner = new LocalScanner();

        /// <summary>
        /// Order matters: controls must exist before the engine is wired, and the engine must exist
        /// before SelectedIndex is set, because that fires ComboBoxAdaptersSelectedIndexChanged,
        /// which reads _engine.
        /// </summary>
        public Form1()
        {
            InitializeComponent();

            _engine = new FIFEngine(Environment.GetCommandLineArgs());
            _engine.LogEvent += EngineLog;
            _engine.ProgressEvent += EngineProgressEvent;

            _engine.EngineEvent += EngineEnginEvent;

            _engine.StateChanged += EngineStateChanged;
            _engine.ExecutionCompleted += EngineExecutionCompleted;
            _engine.CurrentOperation += EngineCurrentOperation;
            _engine.CommandIndexChangedEvent += EngineCommandIndexChangedEvent;

            // The placeholder goes in before any scan so that AddDevice finds index 0 selected and
            // auto-selects the first camera found.
            comboBoxAdapters.Items.Add(NoCameraSelected);
            comboBoxAdapters.SelectedIndex = 0;
            _engine.VersionsResponse += EngineCommandResponse;

            _scanner.DeviceFound += ScannerDeviceFound;

            ScanAdapters();
            ScanLocalUvc();

            // If the engine already reports a command file name after construction, the form
            // displays it the same way as a file picked through the dialog.
            _fileName = _engine.FIFCommandFileName;
            if (!string.IsNullOrEmpty(_fileName))
            {
                AfterOpen();
            }
        }

        /// <summary>
        /// Uses the synchronous Invoke, so the engine thread waits until the overall bar is
        /// updated. Current is clamped into 0..Max, and Maximum is set before Value so that Value
        /// stays in range; for example, Current 12 with Max 10 becomes 10.
        /// </summary>
        void EngineCommandIndexChangedEvent(object sender, CommandIndexChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new EventHandler<CommandIndexChangedEventArgs>(EngineCommandIndexChangedEvent), sender, e);
                return;
            }

            try
            {
                if (e.Current < 0) e.Current = 0;
                if (e.Current > e.Max) e.Current = e.Max;
                progressBarOverall.Maximum = e.Max;
                progressBarOverall.Value = e.Current;
            }
            catch (Exception)
            {
                // Any exception from setting the bar is swallowed here; when a debugger is
                // attached, execution stops at this line.
                Debugger.Break();
            }
        }     

        /// <summary>
        /// Shows the operation's enum name (format "G") and then each parameter after a space, so
        /// an operation X with parameters a and b reads "X a b".
        /// </summary>
        private void EngineCurrentOperation(object sender, CurrentOperationEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<CurrentOperationEventArgs>(EngineCurrentOperation), sender, e);
                return;
            }

            labelCurrentOp.Text = e.CurrentOperation.ToString("G");

            if (e.Paramter != null && e.Paramter.Length > 0)
            {
                foreach (var p in e.Paramter)
                {
                    labelCurrentOp.Text += " " + p;
                }
            }
        }

        /// <summary>
        /// Re-enables Run FIF, which RunFifClick disabled, and appends the numeric exit code to the
        /// log.
        /// </summary>
        private void EngineExecutionCompleted(object sender, ExecutionCompletedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ExecutionCompletedEventArgs>(EngineExecutionCompleted), sender, e);
                return;
            }

            buttonRunFif.Enabled = true;
            textBoxLog.Text += Environment.NewLine + e.ExitCode.ToString("G");
            // Selection
            textBoxLog.SelectionStart = textBoxLog.Text.Length;
            // The caret is moved to the end of the text first, so this scrolls the newest line
            // into view; Refresh repaints at once instead of waiting for the message loop.
            textBoxLog.ScrollToCaret();
            textBoxLog.Refresh();
        }

        /// <summary>
        /// A state of the fif has been changed.
        /// </summary>
        void EngineStateChanged(object sender, StateChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<StateChangedEventArgs>(EngineStateChanged), sender, e);
                return;
            }
            // The handler is invoked only on the UI thread, after marshalling.
            OnStateChangedCallback(e.OldState, e.NewState);
        }

        private void OnStateChangedCallback(States oldState, States newState)
        {
            
        }

        /// <summary>
        /// Uses Invoke rather than BeginInvoke because the answer is written back into e.RetVal;
        /// the write must finish before control returns to the code that raised the event.
        /// </summary>
        private void EngineEnginEvent(object sender, EngineEventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new EventHandler<EngineEventArgs>(EngineEnginEvent), sender, e);
                return;
            }
            e.RetVal = OnFifEngineEventCallback(e.Message, e.EngineEvents, e.Result);
        }

        /// <summary>
        /// Turns an engine question into a dialog and returns the chosen DialogResult as an int,
        /// for example 4 for Retry or 6 for Yes. It returns 0 (DialogResult.None) for every case
        /// that shows no dialog or whose choice is not returned.
        /// </summary>
        private int OnFifEngineEventCallback(string msg, FIFEngineEvents ev, FIFEngineEventsResult result)
        {
            switch (ev)
            {
                // This case, CANTOPEN and NOSUCHFILE ask only when the engine requests a YESNO
                // result; otherwise they fall through to return 0.
                case FIFEngineEvents.FIF_RETSTRING:
                    if (result == FIFEngineEventsResult.YESNO)
                    {
                        return (int)MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Stop);
                    }
                    break;
                // Always asks, whatever the requested result type.
                case FIFEngineEvents.FIF_SWAPINFO:
                    return (int)MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Stop);
                case FIFEngineEvents.FIF_CANTOPEN:
                    if (result == FIFEngineEventsResult.YESNO)
                    {
                        return (int)MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Stop);
                    }
                    break;
                case FIFEngineEvents.FIF_NOSUCHFILE:
                    if (result == FIFEngineEventsResult.YESNO)
                    {
                        return (int)MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Stop);
                    }
                    break;
                case FIFEngineEvents.FIF_RESERVED:
                    return (int)MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                case FIFEngineEvents.FIF_RESPONSE_NO_OSIMG:
                    if (result == FIFEngineEventsResult.YESNO)
                    {
                        return (int)MessageBox.Show(msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                    break;
                case FIFEngineEvents.FIF_RESPONSE_TIMEOUT:
                    if (result == FIFEngineEventsResult.YESNO)
                    {
                        // The timeout box is informational only; its result is discarded and 0 is
                        // returned.
                        MessageBox.Show("RESPONSE_TIMEOUT");
                    }
                    break;
                case FIFEngineEvents.FIF_RESPONSE_UNKNOWN:
                    break;
                default:
                    break;
            }

            return 0;
        }


        /// <summary>
        /// Clamps in this order: Current is at least 0, Max is at least Min, then Current is within
        /// Min..Max. For example, Min 5, Max 3, Current 1 gives Max 5 and Current 5. The changes
        /// are written into the shared event args.
        /// </summary>
        void EngineProgressEvent(object sender, ProgressEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ProgressEventArgs>(EngineProgressEvent), sender, e);
                return;
            }

            try
            {
                if (e.Current < 0) e.Current = 0;
                if (e.Max < e.Min) e.Max = e.Min;
                if (e.Current > e.Max) e.Current = e.Max;
                if (e.Current < e.Min) e.Current = e.Min;

                // Maximum is set before Minimum and Value so that each assignment sees a range
                // that already contains the clamped value.
                progressBar1.Maximum = e.Max;
                progressBar1.Minimum = e.Min;
                progressBar1.Value = e.Current;
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }

        /// <summary>
        /// Appending to Text rebuilds the whole string each time, so every message costs time in
        /// proportion to the log's length.
        /// </summary>
        void EngineLog(object sender, LogEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<LogEventArgs>(EngineLog), sender, e);
                return;
            }
            textBoxLog.Text += Environment.NewLine + e.Message;
            // Selection
            textBoxLog.SelectionStart = textBoxLog.Text.Length;
            textBoxLog.ScrollToCaret();
            textBoxLog.Refresh();
        }

        /// <summary>
        /// A cancelled dialog leaves both the engine and _fileName unchanged.
        /// </summary>
        private void OpenClick(object sender, EventArgs e)
        {
            using (FileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    _fileName = dialog.FileName;
                    _engine.Open(_fileName);
                    AfterOpen();
                }
            }
        }

        /// <summary>
        /// Refreshes the status text, the displayed path and the button states after any open,
        /// including the reopen done after a backup.
        /// </summary>
        private void AfterOpen()
        {
            UpdateStatusText();
            // The box is enabled only for the assignment and is then disabled again, so the path
            // stays read-only.
            textBoxFIF.Enabled = true;
            textBoxFIF.Text = _fileName;
            textBoxFIF.Enabled = false;

            UpdateButtonEnabling();

            // Creates a new ToolTip on every call, so the full path can be read even when the box
            // is too narrow to show it.
            ToolTip tp = new ToolTip() { AutoPopDelay = 3000, InitialDelay = 1000, ReshowDelay = 500, ShowAlways = true }; 
            tp.SetToolTip(textBoxFIF, textBoxFIF.Text);
        }

        private void RunFifClick(object sender, EventArgs e)
        {
            // Clears the log before the run; Run FIF stays disabled until EngineExecutionCompleted
            // enables it again.
            textBoxLog.Text = string.Empty;
            _engine.Execute();
            buttonRunFif.Enabled = false;
        }

        private void CheckBoxScanNetWorkCheckedChanged(object sender, EventArgs e)
        {
            _enableNetworkScan = checkBoxScanNetWork.Checked;
            if (_enableNetworkScan)
            {
                // Selecting the box only stores the flag and shows this notice; no network scan is
                // started from here.
                MessageBox.Show("Scan of network cameras disabled due complicated binary dependencies.");
            }
        }

        /// <summary>
        /// Adds a camera unless one is already listed. A device without an IP address is matched by
        /// Hostname; otherwise it is matched by IPAddress. A copy of the device is stored, not the
        /// instance that was passed in.
        /// </summary>
        void AddDevice(CameraInfo device)
        {
            // Scan results can arrive from other threads; in that case the call is re-posted to
            // the form's thread and this invocation returns.
            if (comboBoxAdapters.InvokeRequired)
            {
                BeginInvoke(new Action<CameraInfo>(AddDevice), device);
                return;
            }

            CameraInfo foo = null;
            if (string.IsNullOrEmpty(device.IPAddress))
            {
                foo = comboBoxAdapters.Items.OfType<CameraInfo>().FirstOrDefault(a => a.Hostname == device.Hostname);
            }
            else
            {
                foo = comboBoxAdapters.Items.OfType<CameraInfo>().FirstOrDefault(a => a.IPAddress == device.IPAddress);
            }
            if (foo == null)
            {
                var dev = new CameraInfo(device);
                comboBoxAdapters.Items.Add(dev);
                // Selects the new camera only while the placeholder is selected, so the first
                // camera found becomes active and a user's later choice is kept; the selection
                // change fires ComboBoxAdaptersSelectedIndexChanged.
                if (comboBoxAdapters.SelectedIndex == 0)
                {
                    comboBoxAdapters.SelectedItem = dev;
                }
            }
        }

        /// <summary>
        /// Asks for the FIF package that drives the backup and then for the output file; cancelling
        /// either dialog returns before the engine is touched.
        /// </summary>
        private void ButtonBackupClick(object sender, EventArgs e)
        {
            string fifFileName = string.Empty;
            using (FileDialog dialog = new OpenFileDialog())
            {
			    dialog.Title = "Backup FIF filename";
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    fifFileName = dialog.FileName;
                }
                else
                {
                    return;
                }
            }
            string resultFileName = string.Empty;
            using (FileDialog dialog = new SaveFileDialog())
            {
			    dialog.Title = "Resulting backup of camera";
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    resultFileName = dialog.FileName;
                }
                else
                {
                    return;
                }
            }
            try
            {
                // Backup takes the concrete FIFEngine, so the cast throws InvalidCastException if
                // _engine is any other IFIFEngine implementation.
                using (Backup bu = new Backup((FIFEngine)_engine, fifFileName, resultFileName))
                {
                    if (bu.Run())
                        MessageBox.Show("Backup OK");
                    else
                        MessageBox.Show("Backup failed");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Backup failed" + Environment.NewLine + ex.Message);
                // The error is shown first and then rethrown; the finally block still runs before
                // the exception leaves this handler.
                throw;
            }
            finally
            {
                // Backup leaves the engine on its deleted temporary package; go back to the user's.
                _engine.Open(_fileName ?? string.Empty);
                AfterOpen();
            }
        }

        /// <summary>
        /// Appends a status line only when the engine is IDLE, and clears the per-step progress bar
        /// at the same time. An OpenStatus value not listed below appends an empty string.
        /// </summary>
        void UpdateStatusText()
        {
            if (_engine.CurrentState == States.IDLE)
            {
                // Status bar cleanup
                progressBar1.Minimum = 0;
                progressBar1.Minimum = 0;
                progressBar1.Value = 0;

                string strOpenStatus = string.Empty;
                switch (_engine.OpenStatus)
                {
                    case OpenStatus.UNKNOWN:
                        strOpenStatus = "(IDS_NO_ARCHIVE_FILE)";
                        break;
                    case OpenStatus.ARCHIVE_WRONG_MIME:
                        strOpenStatus = "(IDS_ILLEGAL_FILE)";
                        break;
                    case OpenStatus.ARCHIVE_FORMAT_ERROR:
                        strOpenStatus = "(IDS_FILE_FORMAT_ERROR)";
                        break;
                    case OpenStatus.ARCHIVE_FAILED_OPEN:
                        strOpenStatus = "(IDS_ARCHIVE_FAILED_OPEN)";
                        break;
                    case OpenStatus.ARCHIVE_OPEN:
                        strOpenStatus = "The VALVOBEX Installation file has been accepted.\r\n";
                        break;
                }
                textBoxLog.Text += strOpenStatus;
            }
        }

        /// <summary>
        /// Resets the list to just the placeholder; setting index 0 clears the connection string
        /// and disables the camera buttons before both scans add cameras again.
        /// </summary>
        private void ButtonRefreshClick(object sender, EventArgs e)
        {
            comboBoxAdapters.Items.Clear();
            comboBoxAdapters.Items.Add(NoCameraSelected);
            comboBoxAdapters.SelectedIndex = 0;
            ScanAdapters();
            ScanLocalUvc();
        }

        private void ComboBoxAdaptersSelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtonEnabling();
            InitConnectionStringfromGui();
        }

        /// <summary>
        /// Prefers the IP address over the hostname. The placeholder string clears the connection
        /// string, and a camera with neither value leaves the previous string in place.
        /// </summary>
        private void InitConnectionStringfromGui()
        {
            var cameraInfo = comboBoxAdapters.SelectedItem as CameraInfo;
            if (cameraInfo != null)
            {
                if (!string.IsNullOrEmpty(cameraInfo.IPAddress))
                {
                    _engine.ConnectionString = cameraInfo.IPAddress;
                }
                else if (!string.IsNullOrEmpty(cameraInfo.Hostname))
                {
                    _engine.ConnectionString = cameraInfo.Hostname;
                }
            }
            else if (comboBoxAdapters.SelectedItem is string)
            {
                _engine.ConnectionString = "";
            }
        }

        /// <summary>
        /// Files and CMD depend only on an open package. Backup, Versions and Check installation
        /// need only a selected camera, and Run FIF needs both a camera and an open package.
        /// </summary>
        void UpdateButtonEnabling()
        {
            var cameraInfo = comboBoxAdapters.SelectedItem as CameraInfo;

            var fifIsOpen = _engine.OpenStatus == OpenStatus.ARCHIVE_OPEN;
            buttonGetCommandList.Enabled = fifIsOpen;
            buttonGetFileList.Enabled = fifIsOpen;

            if (cameraInfo != null)
            {
                if (_engine.OpenStatus == OpenStatus.ARCHIVE_OPEN)
                {
                    buttonRunFif.Enabled = true;
                }
                else
                {
                    buttonRunFif.Enabled = false;
                }
                buttonBackup.Enabled = true;
                buttonVersions.Enabled = true;
                buttonCheckInstallation.Enabled = true;
            }
            else
            {
                buttonRunFif.Enabled = false;
                buttonBackup.Enabled = false;
                buttonVersions.Enabled = false;
                buttonCheckInstallation.Enabled = false;
            }
        }
        
        void ScanAdapters()
        {
            foreach (var ad in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {
                var macAddressBytes = ad.GetPhysicalAddress().GetAddressBytes();
                if (macAddressBytes.Length > 2 && macAddressBytes[0] == 0 && macAddressBytes[1] == 0x40 && macAddressBytes[2] == 0x7F)
                {
                    var ipProperties = ad.GetIPProperties();
                    foreach (var ipAddress in ipProperties.UnicastAddresses)
                    {
                        if (!System.Net.IPAddress.IsLoopback(ipAddress.Address) && ipAddress.Address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetworkV6)
                        {
                            var ipbytes = ipAddress.Address.GetAddressBytes();
                            // The byte increment is unchecked, so a last octet of 255 wraps to 0
                            // without changing the third octet.
                            ipbytes[3]++;
                            var newIpAddress = new System.Net.IPAddress(ipbytes);
                            AddDevice(new CameraInfo() {
                                Description = ad.Description,
                                IPAddress = newIpAddress.ToString(),
                                MACAddress = BitConverter.ToString(macAddressBytes),
                                Name = ad.Name
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The result arrives later through VersionsResponse, which EngineCommandResponse handles.
        /// </summary>
        private void ButtonVersionsClick(object sender, EventArgs e)
        {
            _engine.GetVersions();
        }

        /// <summary>
        /// Writes the formatted versions to the log through EngineLog, which marshals itself, and
        /// posts the message box so the raising thread is not blocked while it is open.
        /// </summary>
        void EngineCommandResponse(object sender, VersionsResponseEventArgs e)
        {
            string message = "\r\n\r\n***** VERSIONS *****\r\n";
            message += string.Format("\r\nProduct Identification: {0}", e.ProductIdentification);
            message += string.Format("\r\nSw Combination: {0}", e.SwCombination);
            message += string.Format("\r\nAppkit: {0}", e.AppKit);
            message += string.Format("\r\nBootloader: {0}", e.Bootloader);
            message += string.Format("\r\nConfkit: {0}", e.ConfKit);
            message += string.Format("\r\nOsImgkit: {0}", e.OsImgKit);
            message += string.Format("\r\nProdkit: {0}", e.ProdKit);
            message += string.Format("\r\nSerial Number: {0}", e.SerialNumber);
            message += string.Format("\r\nApplication up status: {0}", e.UpStatus);
            message += "\r\n\r\n***** VERSIONS *****\r\n\r\n";
            EngineLog(this, new LogEventArgs(message));
            this.BeginInvoke(() => MessageBox.Show(message));
        }


        /// <summary>
        /// Each camera found is delivered through DeviceFound to ScannerDeviceFound and then to
        /// AddDevice, which removes duplicates.
        /// </summary>
        void ScanLocalUvc()
        {
            _scanner.ScanLocalUvc();
        }

        void ScannerDeviceFound(object sender, LocalScanner.DeviceFoundEventArgs e)
        {
            AddDevice(e.DeviceInfo);
        }        

        /// <summary>
        /// The checkbox state is passed to the engine as soon as it changes, so it applies to the
        /// next engine operation.
        /// </summary>
        private void CheckBoxForceGetHwTypeCheckedChanged(object sender, EventArgs e)
        {
            _engine.SetForceGetHwTypeExe(checkBoxForceGetHwType.Checked);
        }

        /// <summary>
        /// Shows each command of the open package on its own line; the button is enabled only when
        /// an archive is open.
        /// </summary>
        private void ButtonGetCommandListClick(object sender, EventArgs e)
        {
            var commands = new StringBuilder();
            foreach (var c in _engine.FIFCommands)
            {
                commands.AppendLine(c);
            }
            MessageBox.Show(commands.ToString());
        }

        private void ButtonGetFileListClick(object sender, EventArgs e)
        {
            var fileList = new StringBuilder();
            foreach (var c in _engine.FIFFileFiles)
            {
                fileList.AppendLine(c);
            }
            MessageBox.Show(fileList.ToString());
        }

        /// <summary>
        /// Opens the log file with the shell's associated program, but only when the path is set
        /// and the file exists.
        /// </summary>
        private void buttonLog_Click(object sender, EventArgs e)
        {
            if (_engine != null)
            {
                var log = _engine.Logfile;
                if (!string.IsNullOrEmpty(log))
                {
                    if (System.IO.File.Exists(log))
                    {
                        Process.Start(_engine.Logfile);
                    }
                }
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            MessageBox.Show(_engine.Logfile);
            MessageBox.Show(_engine.BackUpFileName);
            MessageBox.Show(_engine.FIFCommandFileName);
            MessageBox.Show(_engine.FIFCommands.ToList()[0].ToString());
        }

        /// <summary>
        /// Reloads the connection string from the current selection first, so the request goes to
        /// the camera shown. A null or empty response is replaced by a fixed notice.
        /// </summary>
        private void ButtonResourceClick(object sender, EventArgs e)
        {
            InitConnectionStringfromGui();
            var res = textBoxResource.Text;
            var foo = _engine.GetResource(res);
            labelResourceValue.Text = !string.IsNullOrEmpty(foo) ? foo : "no simple string as response";
        }

        /// <summary>
        /// Resets the result label when the resource name is edited, so an old value is not shown
        /// next to a new name.
        /// </summary>
        private void OnResourceCommandChanged(object sender, EventArgs e)
        {
            labelResourceValue.Text = "<result>";
        }

        private void buttonCheckInstallation_Click(object sender, EventArgs e)
        {
            _engine.CheckInstallation();
        }
    }
}
