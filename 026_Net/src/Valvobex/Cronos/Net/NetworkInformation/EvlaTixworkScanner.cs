/*
 * Tracks which local network devices appeared or disappeared between scans. Scan takes a fresh
 * device list and compares it by IP address with the list kept from the previous Scan. It fills a
 * removed list with name-only Device records and an added list with the new DeviceInfo entries,
 * then keeps the fresh list as the next baseline. GetAddedDevices and GetRemovedDevices return the
 * lists filled by the most recent Scan. GetDeviceInfo enriches one DeviceInfo by querying the
 * device at a given IP, and UnInitialize releases the native Pleora layer.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using Valvobex.Cronos.Net.Communication;

namespace Valvobex.Cronos.Net.NetworkInformation
{
    public partial class EvlaTixworkScanner : IDisposable
    {
        // Fields
        protected List<DeviceInfo> m_NewDevices;
        /// <summary>
        /// Name-only records for devices that were in the previous Scan but are missing from the
        /// latest one; emptied at the start of each Scan.
        /// </summary>
        protected List<Device> m_RemovedDevices;
        /// <summary>
        /// Device list from the most recent Scan, used as the baseline that the next Scan compares
        /// against.
        /// </summary>
        protected List<DeviceInfo> m_Devices;
        protected Ping m_Ping = new Ping();

        // Methods
        public EvlaTixworkScanner()
        {
        }

        private void _Dispose()
        {
        }


        /// <summary>
        /// Finder.GetDevices calls this after reading GetAddedDevices and before Dispose.
        /// </summary>
        public void UnInitialize()
        {
            UnsafeNativeMethods.UninitPleora();
        }

        public void Scan()
        {
            Device device;
            List<DeviceInfo> localIpDevices = null;
            bool same;
            device = null;
            // Both lists are cleared and reused rather than replaced, so a list already handed out
            // by GetAddedDevices or GetRemovedDevices is emptied and refilled by this call.
            if(this.m_NewDevices == null)
            {
                this.m_NewDevices = new List<DeviceInfo>();
            }
            else
            {
                this.m_NewDevices.Clear();
            }
            if(this.m_RemovedDevices == null)
            {
                this.m_RemovedDevices = new List<Device>();
            }
            else
            {
                this.m_RemovedDevices.Clear();
            }
            // Matching below uses IPAddress string equality only, so a device whose IP changed
            // shows up as one removal plus one addition.
            localIpDevices = this.ScanLocalNetworkDevices();
            // First pass: each previous device with no snapshot entry at the same IP is recorded
            // as removed.
            foreach(DeviceInfo ipDev2 in this.m_Devices)
            {
                // same stays true only when no entry with this IP is found, so true here means
                // "not found".
                same = true;
                foreach(DeviceInfo localIpDev2 in localIpDevices)
                {
                    if(localIpDev2.IPAddress == ipDev2.IPAddress)
                    {
                        same = false;
                        break;
                    }
                }
                if(same)
                {
                    device = new Device();
                    device.Name = ipDev2.Name;
                    device.MoreComing = false;
                    this.m_RemovedDevices.Add(device);
                }
            }
            // Second pass: each snapshot entry whose IP was not in the previous list is added. For
            // example, previous {A, B} and snapshot {B, C} give removed {A} and added {C}.
            foreach(DeviceInfo tmpDevice2 in localIpDevices)
            {
                same = true;
                foreach(DeviceInfo localIpDev2 in this.m_Devices)
                {
                    if(localIpDev2.IPAddress == tmpDevice2.IPAddress)
                    {
                        same = false;
                        break;
                    }
                }
                if(same)
                {
                    this.m_NewDevices.Add(tmpDevice2);
                }
            }
            // The baseline is replaced only after both passes, so both compare against the same
            // previous list.
            this.m_Devices = localIpDevices;
            return ;
        }

        public List<Device> GetRemovedDevices()
        {
            List<Device> local1 = this.m_RemovedDevices;
            return local1;
        }

        public List<DeviceInfo> GetAddedDevices()
        {
            List<DeviceInfo> local1 = this.m_NewDevices;
            return local1;
        }

        /// <summary>
        /// Fills DisplayName, SerialNumber and Version from the device at ip. Returns true only
        /// when Connect succeeds and RTP is enabled; otherwise those fields stay unchanged and the
        /// result is false. An InvalidOperationException is caught and its message is stored in
        /// Error, and the method returns whatever result held at the moment of the throw.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected bool GetDeviceInfo(string ip, DeviceInfo captureDevice)
        {
            RTreeCommander c = null;
            IDisposable disposable;
            bool result;
            InvalidOperationException ex;
            string szValue;
            string szValue2;
            string szValue3;

            szValue3 = null;
            szValue2 = null;
            szValue = null;
            ex = null;
            result = false;
            bool local1;
            try
            {
                c = new RTreeCommander();
                if(c.Connect(default(ConnectionMode), ip, false))
                {
                    if(c.IsRTPEnabled())
                    {
                        szValue3 = c.GetName();
                        captureDevice.DisplayName = szValue3;
                        szValue2 = c.GetSerialNumber();
                        captureDevice.SerialNumber = szValue2;
                        szValue = c.GetSWCombinationVersion();
                        captureDevice.Version = szValue;
                        result = true;
                    }
                    // Disconnect runs after every successful connect, whether or not RTP was
                    // enabled.
                    c.Disconnect();
                }
                disposable = c;
                if(disposable != null)
                {
                    disposable.Dispose();
                }
            }
            catch(InvalidOperationException ex2)
            {
                ex = ex2;
                captureDevice.Error = ex.Message;
            }
            local1 = result;
            return local1;
        }

        /// <summary>
        /// Standard dispose pattern; the managed path calls _Dispose, whose body is empty.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if(disposing)
            {
                this._Dispose();
            }
            return ;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            return ;
        }
    }
}
