/*
 * WinForms list of discovered thermal cameras. Start creates a ThermalCameraScanner and subscribes
 * to its found and lost events, and each handler posts its work to the control's UI thread with
 * BeginInvoke. A found device adds one row, while a lost device clears the list and rebuilds it
 * from the scanner's Cameras. Double-clicking a row stores its DeviceIdentifier in SelectedDevice
 * and raises DeviceSelectedEvent. Stop, also called on disposal, unsubscribes, stops and disposes
 * the scanner and then empties the list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using Valvobex.Atlas.Live.Remote;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Live.Discovery;
using Valvobex.Atlas.Live.Interfaces;
using Valvobex.Atlas.Live.DeviceProtocols.Common;

namespace Valvobex.Atlas.Live.WinForms
{
    public class ThermalScannerControl : UserControl
    {
        private ThermalCameraScanner scanner = null;

        private IContainer components = null;
        private ListView listViewDevices;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;

        public ThermalScannerControl()
        {
            InitializeComponent();
        }

        public DeviceIdentifier SelectedDevice { get; set; }
        public event EventHandler<EventArgs> DeviceSelectedEvent;

        #region Primary Actions
        public void Start(Interface interfaces)
        {
            // A second Start while a scanner exists is ignored, even with different interfaces;
            // Stop must be called first to change them.
            if (this.scanner == null)
            {
                this.scanner = new ThermalCameraScanner();
                this.scanner.DeviceFound += this.Scanner_DeviceFound;
                this.scanner.DeviceLost += this.Scanner_DeviceLost;

                this.scanner.Start(interfaces);
            }
        }

        private void OnDeviceLost()
        {
            // A delegate queued by BeginInvoke can run after Stop has cleared the scanner, so this
            // returns instead of reading Cameras from null.
            if (this.scanner == null)
            {
                return;
            }
            this.listViewDevices.Items.Clear();
            PopulateListView();
        }

        private void OnDeviceFound(DeviceIdentifier deviceIdentifier)
        {
            // Rows hold Name, Device ID and Interface in that column order; Tag keeps the
            // identifier so a double-click can read it back.
            var item = new ListViewItem(string.Format("{0}", deviceIdentifier.Name));
            item.SubItems.Add(deviceIdentifier.DeviceId);
            item.SubItems.Add(deviceIdentifier.Interface.ToString());
            item.Tag = deviceIdentifier;
            this.listViewDevices.Items.Add(item);
        }
        #endregion

        #region Helpers
        private void PopulateListView()
        {
            foreach (var device in this.scanner.Cameras)
            {
                var item = new ListViewItem(string.Format("{0}", device.Name));
                item.SubItems.Add(device.DeviceId);
                item.SubItems.Add(device.Interface.ToString());
                item.Tag = device;
                this.listViewDevices.Items.Add(item);
            }
        }
        #endregion

        #region Events

        private void Scanner_DeviceLost(object sender, Discovery.CameraLostEventArgs e)
        {
            // BeginInvoke queues the call on the control's UI thread and returns without waiting;
            // it needs the control's window handle to exist.
            this.BeginInvoke((Action)(() => { OnDeviceLost(); }));
        }

        private void Scanner_DeviceFound(object sender, Discovery.CameraDiscoveredEventArgs e)
        {
            this.BeginInvoke((Action)(() => { OnDeviceFound(e.Device); }));
        }
        #endregion

        public void Stop()
        {
            if (this.scanner != null)
            {
                // Handlers are detached before the scanner is stopped, so no new rows are posted
                // during shutdown.
                this.scanner.DeviceFound -= this.Scanner_DeviceFound;
                this.scanner.DeviceLost -= this.Scanner_DeviceLost;

                this.scanner.Stop();
                this.scanner.Dispose();
                this.scanner = null;
            }

            this.listViewDevices.Items.Clear();
        }

        #region Internals
        private void listViewDevices_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var items = this.listViewDevices.SelectedItems;
            // With several rows selected, only the first is used.
            if (items.Count > 0)
            {
                var item = items[0];
                var device = (DeviceIdentifier)item.Tag;
                // SelectedDevice is set before the event fires, so handlers can read it.
                this.SelectedDevice = device;
                this.DeviceSelectedEvent?.Invoke(this, new EventArgs());
            }
        }

        private void Dispose()
        {
            Stop();
            base.Dispose();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stops the scanner only on explicit disposal, not from a finalizer.
                Stop();
            }
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the details-view list with three columns, anchors it to all four edges so it
        /// resizes with the control, and wires the double-click handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.listViewDevices = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.SuspendLayout();
            // 
            // listViewDevices
            // 
            this.listViewDevices.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listViewDevices.Columns.AddRange(new ColumnHeader[] {
                this.columnHeader1,
                this.columnHeader2,
                this.columnHeader3});
            this.listViewDevices.HideSelection = false;
            this.listViewDevices.Location = new Point(0, 0);
            this.listViewDevices.Name = "listViewDevices";
            this.listViewDevices.Size = new Size(652, 243);
            this.listViewDevices.TabIndex = 2;
            this.listViewDevices.UseCompatibleStateImageBehavior = false;
            this.listViewDevices.View = View.Details;
            this.listViewDevices.MouseDoubleClick += new MouseEventHandler(this.listViewDevices_MouseDoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width = 227;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Device ID";
            this.columnHeader2.Width = 149;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Interface";
            this.columnHeader3.Width = 120;
            // 
            // ThermalScannerControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.listViewDevices);
            this.Name = "ThermalScannerControl";
            this.Size = new Size(655, 246);
            this.ResumeLayout(false);
        }
    }
}
