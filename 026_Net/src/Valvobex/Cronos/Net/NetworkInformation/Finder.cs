/*
 * Discovers devices through several scan threads, native callbacks and plugin finders, and keeps a
 * shared list of identity XML elements. DeviceFound, DeviceLost and DeviceUpdated are raised as
 * devices appear, vanish or change. Raw DeviceInfo or Device records become XML through
 * DeviceInfoToIdentityXML and DeviceToIdentityXML. Updates are keyed by DeviceId and removals by
 * Name, and each read or change of _Devices after construction is done under a Monitor lock on the
 * list itself. StopScan signals every selected scanner before waiting on any of them, and Dispose
 * stops everything and disposes the plugins. GetDevices is a separate one-shot synchronous scan
 * that does not touch the shared list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Threading;
using System.Xml.Linq;

using Valvobex.Cronos.Net;
using Valvobex.Cronos.Net.Communication;
using Valvobex.Cronos.Entities.XmlUtils;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Valvobex.Cronos.Net.NetworkInformation
{
    public partial class Finder : IDisposable
    {
        #region Private Fields
        /// <summary>
        /// Delegate and GCHandle pairs for the native Bonjour callbacks; UninitBonjourSub unsets
        /// the callbacks before freeing the handles.
        /// </summary>
        private NativeHandlerBonjourResolveReply _resolver;
        private GCHandle _reply;
        private NativeHandlerBonjourDeviceReply _bonjourdevreply;
        private GCHandle _devreply;
        /// <summary>
        /// Set by DisposeInternal on both paths, so cleanup runs at most once.
        /// </summary>
        private bool _bDisposed;
        /// <summary>
        /// Shared device list that also serves as its own lock object; Devices, OnDeviceLost and
        /// AddDevice lock it.
        /// </summary>
        private List<XElement> _Devices;
        /// <summary>
        /// Native scanner used by the Bonjour calls; while it is null, UninitBonjourSub does
        /// nothing.
        /// </summary>
        private unsafe NativeScanner* _Pointer;
        private Thread _BonjourDNSSDScanThread;
        /// <summary>
        /// Stop flag for the Bonjour thread; cleared when that thread is started.
        /// </summary>
        private bool _threadbonjourterminate;
        private Thread _ValvobexCaptureScanThread;
        /// <summary>
        /// Stop flag polled by the capture thread; set by StopValvobexCaptureDevicesScanThread.
        /// </summary>
        private bool _threadcapturedevterminate;
        private Thread _ValvobexPleoraScanThread;
        /// <summary>
        /// Set to tell the Pleora thread to stop; a new event is created on each start.
        /// </summary>
        private AutoResetEvent _evtPleoraScan;
        private Thread _ValvobexAllScanThread;
        /// <summary>
        /// Set to tell the network adapter thread to stop; a new event is created on each start.
        /// </summary>
        private AutoResetEvent _evtAdaptersScan;
        /// <summary>
        /// ATS scanner polled by the ATS thread; disposed and cleared in
        /// StopValvobexAtsDevicesScanThread.
        /// </summary>
        private ValvobexAtsCamera _AtsLibrary;
        private Thread _ValvobexATSScanThread;
        /// <summary>
        /// Loop condition of ScanValvobexAtsDevicesProc; the loop ends once this is true.
        /// </summary>
        private bool _threadatsterminate;
        private Thread _ValvobexCamlinkScanThread;
        /// <summary>
        /// Set to tell the CamLink thread to stop.
        /// </summary>
        private AutoResetEvent _evtScan;
        /// <summary>
        /// Created on the first plugin start; null means no plugins have been loaded yet.
        /// </summary>
        private DeviceFinderFactory _devFactory;
        /// <summary>
        /// Finders created by the factory; they persist across stops and are disposed only in
        /// DisposeInternal.
        /// </summary>
        private List<IDeviceFinder> _plugins;
        private Thread _ValvobexPleoraEBusScanThread;
        /// <summary>
        /// Stop flag for the Pleora eBus thread; false while the thread should keep running.
        /// </summary>
        private bool _threadPleoraEBus;
        #endregion

        #region Public Events
        /// <summary>
        /// DeviceFound is raised without changing _Devices, while DeviceUpdated follows an upsert
        /// into the list and DeviceLost follows a removal from it.
        /// </summary>
        public event EventHandler<DeviceFoundEventArgs> DeviceFound;
        public event EventHandler<DeviceLostEventArgs> DeviceLost;
        public event EventHandler<DeviceUpdatedEventArgs> DeviceUpdated;
        #endregion

        #region Public Methods
        public Finder()
        {
            this._bDisposed = false;
            // The list must exist from construction because every later access locks on it.
            this._Devices = new List<XElement>();
            unsafe
            {
                this._Pointer = null;
            }
            this._BonjourDNSSDScanThread = null;
            this._ValvobexCaptureScanThread = null;
            this._ValvobexPleoraScanThread = null;
            this._ValvobexAllScanThread = null;
            this._AtsLibrary = null;
            this._ValvobexATSScanThread = null;
            this._devFactory = null;
            this._plugins = new List<IDeviceFinder>();
            this._ValvobexPleoraEBusScanThread = null;
        }

        ~Finder()
        {
            // Finalizer path: DisposeInternal(false) only marks the object disposed and does not
            // touch threads or plugins.
            this.Dispose(false);
        }

        #region Public Properties
        public List<XElement> Devices
        {
            get 
            {
                // The copy below is made under the lock, so callers can enumerate it while scan
                // threads change _Devices; the copy shares the same XElement objects and does not
                // clone them.
                List<XElement> list = new List<XElement>();
                Object lockObj = this._Devices;
                Monitor.Enter(this._Devices);
                try
                {
                    list = new List<XElement>(this._Devices);
                }
                finally
                {
                    Monitor.Exit(lockObj);
                }
                return list;
            }
        }
        #endregion

        public void StartScan()
        {
            this.StartScan(ScanDevicesFlag.SCAN_DEVICES_ALL);
        }

        /// <summary>
        /// Runs two passes over the selected flags. In pass 0, bShouldWait is true and each stopper
        /// only signals its thread and returns. In pass 1, bShouldWait is false and each stopper
        /// joins and clears its thread. This way all scanners begin shutting down together instead
        /// of one after another. Plugin finders are stopped in pass 1 only.
        /// </summary>
        public void StopScan(ScanDevicesFlag dwFlag)
        {
            bool bShouldWait;
            int i;
            i = 0;
            while(i < 2) 
            {
                if(i == 0) 
                {
                    bShouldWait = true;
                }
                else
                {
                    bShouldWait = false;
                }
                // Each flag bit is tested on its own, so any combination of bits stops exactly the
                // matching scanners.
                if((dwFlag & ScanDevicesFlag.SCAN_DEVICES_ATS) == ScanDevicesFlag.SCAN_DEVICES_ATS)
                {
                    this.StopValvobexAtsDevicesScanThread(bShouldWait);
                }
                if((dwFlag & ScanDevicesFlag.SCAN_DEVICES_PLEORA) == ScanDevicesFlag.SCAN_DEVICES_PLEORA)
                {
                    this.StopValvobexPleoraDevicesScanThread(bShouldWait);
                }
                if((dwFlag & ScanDevicesFlag.SCAN_DEVICES_CAMLINK) == ScanDevicesFlag.SCAN_DEVICES_CAMLINK)
                {
                    this.StopValvobexCamLinkDevicesScanThread(bShouldWait);
                }
                if((dwFlag & ScanDevicesFlag.SCAN_DEVICES_CAPTURE) == ScanDevicesFlag.SCAN_DEVICES_CAPTURE)
                {
                    this.StopValvobexCaptureDevicesScanThread(bShouldWait);
                }
                if((dwFlag & ScanDevicesFlag.SCAN_DEVICES_BONJOUR) == ScanDevicesFlag.SCAN_DEVICES_BONJOUR)
                {
                    this.StopBonjourScanDeviceScanThread(bShouldWait);
                }
                if((dwFlag & ScanDevicesFlag.SCAN_DEVICES_NET_ADAPTERS) == ScanDevicesFlag.SCAN_DEVICES_NET_ADAPTERS)
                {
                    this.StopEvlaTixworkAdaptersDevicesScanThread(bShouldWait);
                }
                if((dwFlag & ScanDevicesFlag.SCAN_DEVICES_PLEORA_EBUS) == ScanDevicesFlag.SCAN_DEVICES_PLEORA_EBUS)
                {
                    this.StopValvobexPleoraEBusDevicesScanThread(bShouldWait);
                }
                if((dwFlag & ScanDevicesFlag.SCAN_DEVICES_PLUGINS) == ScanDevicesFlag.SCAN_DEVICES_PLUGINS)
                {
                    this.StopValvobexPluginFindersScanThread(bShouldWait);
                }
                ++i;
            }
            return ;
        }

        public void StopScan()
        {
            this.StopScan(ScanDevicesFlag.SCAN_DEVICES_ALL);
        }

        /// <summary>
        /// Runs a blocking scan with fresh, temporary scanner instances, separate from the
        /// background threads and from _Devices. Capture results come first, then network adapter
        /// results. Flag bits other than those two are ignored, and an empty list is returned when
        /// neither bit is set.
        /// </summary>
        public List<XElement> GetDevices(ScanDevicesFlag dwFlag, [MarshalAs(UnmanagedType.U1)] bool extendedInfo)
        {
            List<XElement> local1;
            EvlaTixworkScanner c;
            CCaptureDevice c2;
            List<XElement> result = null;
            c2 = null;
            List<DeviceInfo> devices = null;
            c = null;
            result = new List<XElement>();
            if((dwFlag & ScanDevicesFlag.SCAN_DEVICES_CAPTURE) == ScanDevicesFlag.SCAN_DEVICES_CAPTURE)
            {
                c2 = new CCaptureDevice();
                c2.Initialize();
                // extendedInfo is passed straight through to the capture scanner.
                devices = c2.GetDevices(extendedInfo);
                foreach(DeviceInfo dev in devices)
                {
                    result.Add(this.DeviceInfoToIdentityXML(dev));
                }
                c2.UnInitialize();
            }
            if((dwFlag & ScanDevicesFlag.SCAN_DEVICES_NET_ADAPTERS) == ScanDevicesFlag.SCAN_DEVICES_NET_ADAPTERS)
            {
                c = new EvlaTixworkScanner();
                bool bDispose = false;
                try
                {
                    c.Initialize();
                    // Only the devices this scan reports as added, relative to the new scanner's
                    // starting list, are collected.
                    c.Scan();
                    foreach(DeviceInfo dev in c.GetAddedDevices())
                    {
                        result.Add(this.DeviceInfoToIdentityXML(dev));
                    }
                    c.UnInitialize();
                    bDispose = true;
                }
                finally
                {
                    // The finally disposes only when the body did not finish; a successful run is
                    // disposed right after the try instead, so each path disposes the scanner
                    // once.
                    if(!bDispose)
                    {
                        c.Dispose();
                    }
                }
                c.Dispose();
            }
            local1 = result;
            return local1;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Add XmlUtils.IdentityXmlMessageV2 describing a device
        /// </summary>
        /// <param name="device">XmlUtils.IdentityXmlMessageV2 xXML</param>
        protected virtual void OnDeviceFound(XElement device)
        {
            // Raises DeviceFound only; unlike OnDeviceUpdated, the element is not added to
            // _Devices.
            DeviceFoundEventArgs data = null;
            data = new DeviceFoundEventArgs();
            data.FoundDevice = device;
            // The delegate is read once into a local, so an unsubscribe between the null check and
            // the call cannot cause a null call.
            EventHandler<DeviceFoundEventArgs> handler = this.DeviceFound;
            if(handler != null)
            {
                handler(this, data);
            }
            return ;
        }

        /// <summary>
        /// Remove XmlUtils.IdentityXmlMessageV2 describing a device
        /// </summary>
        /// <param name="device">XmlUtils.IdentityXmlMessageV2 from removed device</param>
        protected virtual void OnDeviceLost(XElement device)
        {
            // Removes every entry whose IdentityXml Name equals the argument's Name and raises
            // DeviceLost once for each entry removed, passing the stored element rather than the
            // argument. Matching uses Name, whereas AddDevice keys on DeviceId.
            int i;
            XElement xElement = null;
            DeviceLostEventArgs e = null;
            object lockObj = this._Devices;
            Monitor.Enter(this._Devices);
            try
            {
                // Walking from the end keeps the indexes of entries not yet visited valid while
                // Remove shifts the later ones down; ToArray makes a fresh copy on each read.
                i = this._Devices.ToArray().Length - 1;
                while(i >= 0)
                {
                    xElement = this._Devices.ToArray()[i];
                    if(new IdentityXml(xElement).Name == new IdentityXml(device).Name)
                    {
                        this._Devices.Remove(xElement);
                        e = new DeviceLostEventArgs();
                        e.LostDevice = xElement;
                        // Handlers run while the lock is held, so a handler that blocks also
                        // blocks Devices, AddDevice and other removals on other threads.
                        EventHandler<DeviceLostEventArgs> handler = this.DeviceLost;
                        if(handler != null)
                        {
                            handler(this, e);
                        }
                    }
                    i--;
                }
            }
            finally
            {
                Monitor.Exit(lockObj);
            }
            return ;
        }

        /// <summary>
        /// Add/update XmlUtils.IdentityXmlMessageV2 describing a device
        /// </summary>
        /// <param name="device">XmlUtils.IdentityXmlMessageV2 from added device</param>
        protected virtual void OnDeviceUpdated(XElement device)
        {
            DeviceUpdatedEventArgs data = null;
            // AddDevice returns true on every path, so DeviceUpdated fires for both newly added
            // and replaced entries, after the list change and outside the lock.
            if(this.AddDevice(device))
            {
                data = new DeviceUpdatedEventArgs();
                data.UpdatedDevice = device;
                EventHandler<DeviceUpdatedEventArgs> handler = this.DeviceUpdated;
                if(handler != null)
                {
                    handler(this, data);
                }
            }
            return ;
        }

        /// <summary>
        /// Upserts by DeviceId: the first entry with a matching DeviceId is replaced by the new
        /// element, and otherwise the element is appended. For example, [A(id 1), B(id 2)] plus
        /// C(id 2) becomes [A, C].
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected virtual bool AddDevice(XElement device)
        {
            int i;
            bool result;
            IdentityXml xmlCurrentDevice;
            IdentityXml xmlNewDevice = null;
            xmlCurrentDevice = null;
            xmlNewDevice = new IdentityXml(device);
            // The search, the in-place replacement and the append all run under the list lock.
            {
                object lockObj = this._Devices;
                Monitor.Enter(this._Devices);
                try
                {
                    for(i = 0; i < this._Devices.Count; i++)
                    {
                        // Each stored element is parsed into an IdentityXml again for every
                        // comparison.
                        xmlCurrentDevice = new IdentityXml(this._Devices[i]);
                        if(xmlCurrentDevice.DeviceId == xmlNewDevice.DeviceId)
                        {
                            this._Devices[i] = device;
                            // Returning inside try still runs the finally, so the lock is released
                            // on this path too.
                            return true;
                        }
                    }
                    this._Devices.Add(device);
                }
                finally
                {
                    Monitor.Exit(lockObj);
                }
            }
            result = true;
            return result;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Both paths go through DisposeInternal, but only the disposing path stops scans and
        /// disposes plugins.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if(disposing)
            {
                this.DisposeInternal(true);
                GC.SuppressFinalize(this);
            }
            else
            {
                this.DisposeInternal(false);
            }
        }

        /// <summary>
        /// Copies a DeviceInfo field by field into a new IdentityXml and returns its XMLData. The
        /// URI is "device:" followed by DeviceId, so DeviceId "123" gives "device:123". IsAvailable
        /// is cast to AccessStatus and stored as its member name; a value with no named member is
        /// stored as its number in text. ModelName, SubnetMask and DefaultGateway are assigned only
        /// when non-empty, so otherwise IdentityXml keeps its own value for them.
        /// </summary>
        protected XElement DeviceInfoToIdentityXML(DeviceInfo info)
        {
            IdentityXml xmlServer = null;
            XElement resultXML;

            xmlServer = new IdentityXml();

            xmlServer.HwType = info.HwType;
            xmlServer.Name = info.Name;
            xmlServer.DisplayName = info.DisplayName;
            xmlServer.MACAddress = info.MACAddress;
            xmlServer.IP = info.IPAddress;
            xmlServer.Hostname = info.Hostname;
            xmlServer.Description = info.Description;
            xmlServer.InterfaceIndex = info.InterfaceIndex;
            xmlServer.Identifier = info.Identifier;
            xmlServer.URI = new Uri("device:" + info.DeviceId).ToString();
            xmlServer.SerialNumber = info.SerialNumber;
            xmlServer.SWVersion = info.Version;
            xmlServer.Error = info.Error;
            xmlServer.ScanType = info.ScanType;
            xmlServer.IsAvailable = ((AccessStatus)info.IsAvailable).ToString();
            xmlServer.IsIpConfigurationValid = info.IsIPConfigurationValid;
            xmlServer.DeviceId = info.DeviceId;

            if(!String.IsNullOrEmpty(info.CameraModel))
            {
                xmlServer.ModelName = info.CameraModel;
            }

            if(!String.IsNullOrEmpty(info.SubnetMask))
            {
                xmlServer.SubnetMask = info.SubnetMask;
            }

            if(!String.IsNullOrEmpty(info.DefaultGateway))
            {
                xmlServer.DefaultGateway = info.DefaultGateway;
            }

            xmlServer.SupportsIpSettings = info.SupportsIpSettings;
            xmlServer.IsWireless = info.IsWireless;
            xmlServer.AdapterName = info.InterfaceName;
            xmlServer.AdapterMAC = info.InterfaceMac;
            resultXML = xmlServer.XMLData;
            return resultXML;
        }

        /// <summary>
        /// Convert Device to XmlUtils.IdentityXmlMessageV2 message
        /// </summary>
        protected XElement DeviceToIdentityXML(Device device)
        {
            // Only Name is copied, and Name is the field OnDeviceLost matches on.
            IdentityXml xmlServer = null;
            XElement resultXML;

            xmlServer = new IdentityXml();
            xmlServer.Name = device.Name;
            resultXML = xmlServer.XMLData;
            return resultXML;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Cleanup runs only on the first call with disposing true. It stops all scans, disposes
        /// each plugin that implements IDisposable, nulls each slot, and clears the list.
        /// _bDisposed is set on both paths, so a second Dispose does nothing.
        /// </summary>
        private void DisposeInternal([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if(!(this._bDisposed) && disposing)
            {
                // Scans are stopped before plugins are disposed; StopScan's second pass calls
                // StopScan on each plugin.
                this.StopScan(ScanDevicesFlag.SCAN_DEVICES_ALL);
                if(this._plugins != null)
                {
                    int i;
                    i = 0;
                    while(i < this._plugins.Count)
                    {
                        if(this._plugins[i] != null)
                        {
                            IDisposable disposable;
                            disposable = this._plugins[i] as IDisposable;
                            if(disposable != null)
                            {
                                disposable.Dispose();
                            }
                        }
                        this._plugins[i] = null;
                        ++i;
                    }
                    this._plugins.Clear();
                }
            }
            this._bDisposed = true;
            return ;
        }

        /// <summary>
        /// Tears down native Bonjour in a fixed order: uninitialize, unset both native callbacks,
        /// then free the GCHandles and drop the delegates. This way native code stops calling back
        /// before what it calls into is released.
        /// </summary>
        private unsafe void UninitBonjourSub()
        {
            if(this._Pointer != null)
            {
                UnsafeNativeMethods.C_Bonjour_UnInitialize(this._Pointer);
                UnsafeNativeMethods.C_Bonjour_SetDeviceReply(this._Pointer, null);
                UnsafeNativeMethods.C_Bonjour_SetResolveReply(this._Pointer, null);
                // IsAllocated guards Free, which throws on a handle that is not allocated.
                if(this._reply.IsAllocated)
                {
                    this._reply.Free();
                }
                this._resolver = null;
                if(this._devreply.IsAllocated)
                {
                    this._devreply.Free();
                }
                this._bonjourdevreply = null;
            }
            return ;
        }

        /// <summary>
        /// Native update callback: a null record is ignored; otherwise it is converted to
        /// DeviceInfo, then to identity XML, and passed to the managed OnDeviceUpdated, which
        /// upserts it and raises DeviceUpdated.
        /// </summary>
        private unsafe void OnDeviceUpdated(NativeDeviceInfo* pdevInfo)
        {
            if(pdevInfo == null)
            {
            }
            else
            {
                this.OnDeviceUpdated(this.DeviceInfoToIdentityXML(this.NativeDeviceInfoToDeviceInfo(pdevInfo)));
            }
            return ;
        }

        /// <summary>
        /// Native Bonjour device callback that reads the event record at fixed byte offsets. The
        /// byte at offset 88 chooses found (nonzero) or lost, the byte at 89 gives MoreComing, and
        /// the name comes from a native string record at offset 4. Found events raise DeviceFound
        /// and then release the native event; lost events go to OnDeviceLost, which removes entries
        /// by Name, and the native event is not released here.
        /// </summary>
        private unsafe void OnDeviceReply(NativeDeviceEvent* pDevEvent)
        {
            Device device = null;
            if(pDevEvent == null)
            {
            }
            else
            {
                device = new Device();
                device.MoreComing = *((byte*) pDevEvent + 89) != 0;
                device.Name = new string(UnsafeNativeMethods.GetNativeString((NativeRecord2*) ((byte*) pDevEvent + 4)));
                if(*((byte*) pDevEvent + 88) != 0)
                {
                    this.OnDeviceFound(this.DeviceToIdentityXML(device));
                    UnsafeNativeMethods.C_Bonjour_DevEventArgs_Dispose(this._Pointer, pDevEvent);
                }
                else
                {
                    this.OnDeviceLost(this.DeviceToIdentityXML(device));
                }
            }
            return ;
        }

        /// <summary>
        /// Clears the stop flag before creating the thread, so a thread started after an earlier
        /// stop does not exit at once; the thread runs at BelowNormal priority.
        /// </summary>
        private void StartBonjourScanDeviceScanThread()
        {
            this._threadbonjourterminate = false;
            this._BonjourDNSSDScanThread = new Thread(new ParameterizedThreadStart(this.ScanBonjourDevicesProc));
            this._BonjourDNSSDScanThread.Priority = ThreadPriority.BelowNormal;
            this._BonjourDNSSDScanThread.Name = "VALVOBEX Bonjour Scanning Thread";
            this._BonjourDNSSDScanThread.Start();
            return ;
        }

        private void StartValvobexScanCaptureDevicesScanThread()
        {
            this._threadcapturedevterminate = false;
            this._ValvobexCaptureScanThread = new Thread(new ParameterizedThreadStart(this.ScanCaptureDevicesProc));
            this._ValvobexCaptureScanThread.Name = "VALVOBEX Scan Capture Devices";
            this._ValvobexCaptureScanThread.Priority = ThreadPriority.BelowNormal;
            this._ValvobexCaptureScanThread.Start();
            return ;
        }

        /// <summary>
        /// A null field means the thread was never started or was already joined. With bShouldWait
        /// true, the method only raises the stop flag and keeps the field for StopScan's second
        /// pass. With false, it waits up to 15000 ms, then aborts and waits up to 5000 ms more,
        /// swallowing any exception (including Abort being unsupported on the runtime), and clears
        /// the field.
        /// </summary>
        private void StopValvobexCaptureDevicesScanThread([MarshalAs(UnmanagedType.U1)] bool bShouldWait)
        {
            if(this._ValvobexCaptureScanThread == null)
            {
                return ;
            }
            this._threadcapturedevterminate = true;
            if(bShouldWait)
            {
                return ;
            }
            if(!(this._ValvobexCaptureScanThread.Join(0x3a98)))
            {
                try
                {
                    this._ValvobexCaptureScanThread.Abort();
                    this._ValvobexCaptureScanThread.Join(0x1388);
                }
                catch(Exception)
                {
                }
            }
            this._ValvobexCaptureScanThread = null;
            return ;
        }

        private void StartValvobexScanPleoraDevicesScanThread()
        {
            // A new unsignalled event is created on each start, so a Set left over from an earlier
            // stop cannot end the new thread.
            this._evtPleoraScan = new AutoResetEvent(false);
            this._ValvobexPleoraScanThread = new Thread(new ParameterizedThreadStart(this.ScanValvobexPleoraDevicesProc));
            this._ValvobexPleoraScanThread.Name = "VALVOBEX Scan Pleora Devices";
            this._ValvobexPleoraScanThread.Priority = ThreadPriority.BelowNormal;
            this._ValvobexPleoraScanThread.Start();
            return ;
        }

        /// <summary>
        /// Same two-step stop as the capture thread, but it signals through _evtPleoraScan instead
        /// of a flag.
        /// </summary>
        private void StopValvobexPleoraDevicesScanThread([MarshalAs(UnmanagedType.U1)] bool bShoudWait)
        {
            if(this._ValvobexPleoraScanThread == null)
            {
                return ;
            }
            this._evtPleoraScan.Set();
            if(bShoudWait)
            {
                return ;
            }
            if(!(this._ValvobexPleoraScanThread.Join(0x3a98)))
            {
                try
                {
                    this._ValvobexPleoraScanThread.Abort();
                    this._ValvobexPleoraScanThread.Join(0x1388);
                }
                catch(Exception)
                {
                }
            }
            this._ValvobexPleoraScanThread = null;
            return ;
        }

        private void StartEvlaTixworkAdaptersDevicesScanThread()
        {
            this._evtAdaptersScan = new AutoResetEvent(false);
            this._ValvobexAllScanThread = new Thread(new ParameterizedThreadStart(this.ScanEvlaTixworkAdaptersDevicesProc));
            this._ValvobexAllScanThread.Name = "Scan Valvobex Network adapters";
            this._ValvobexAllScanThread.Priority = ThreadPriority.BelowNormal;
            this._ValvobexAllScanThread.Start();
            return ;
        }

        /// <summary>
        /// Same two-step stop as the capture thread, but it signals through _evtAdaptersScan; a
        /// null field makes it do nothing.
        /// </summary>
        private void StopEvlaTixworkAdaptersDevicesScanThread([MarshalAs(UnmanagedType.U1)] bool bShouldWait)
        {
            if(this._ValvobexAllScanThread == null)
            {
            }
            else
            {
                this._evtAdaptersScan.Set();
                if(bShouldWait == false)
                {
                    if(!(this._ValvobexAllScanThread.Join(0x3a98)))
                    {
                        try
                        {
                            this._ValvobexAllScanThread.Abort();
                            this._ValvobexAllScanThread.Join(0x1388);
                        }
                        catch(Exception)
                        {
                        }
                    }
                    this._ValvobexAllScanThread = null;
                }
            }
            return ;
        }

        private void StartValvobexAtsDevicesScanThread()
        {
            this._threadatsterminate = false;
            this._ValvobexATSScanThread = new Thread(new ParameterizedThreadStart(this.ScanValvobexAtsDevicesProc));
            this._ValvobexATSScanThread.Name = "VALVOBEX ATS Devices Scanning Thread";
            this._ValvobexATSScanThread.Priority = ThreadPriority.BelowNormal;
            this._ValvobexATSScanThread.Start();
            return ;
        }

        /// <summary>
        /// On the signal-only pass with a running thread, the method returns before the library
        /// block, so the library is not disposed while the thread may still use it. The library is
        /// disposed on the joining pass, or at once when no thread exists. Exceptions from Dispose
        /// are swallowed.
        /// </summary>
        private void StopValvobexAtsDevicesScanThread([MarshalAs(UnmanagedType.U1)] bool bShouldWait)
        {
            if(this._ValvobexATSScanThread != null)
            {
                this._threadatsterminate = true;
                if(bShouldWait)
                {
                    return ;
                }
                if(!(this._ValvobexATSScanThread.Join(0x3a98)))
                {
                    try
                    {
                        this._ValvobexATSScanThread.Abort();
                        this._ValvobexATSScanThread.Join(0x1388);
                    }
                    catch(Exception)
                    {
                    }
                }
                this._ValvobexATSScanThread = null;
            }
            try
            {
                if(this._AtsLibrary != null)
                {
                    IDisposable disposable;
                    disposable = this._AtsLibrary as IDisposable;
                    if(disposable != null)
                    {
                        disposable.Dispose();
                    }
                    this._AtsLibrary = null;
                }
            }
            catch(Exception)
            {
            }
            return ;
        }

        /// <summary>
        /// Polls the ATS library about once a second until _threadatsterminate is set. The do-while
        /// runs at least one Scan, and stopping can take the sleep time plus one Scan. A failed
        /// Scan leaves oldDev unchanged.
        /// </summary>
        private void ScanValvobexAtsDevicesProc(object param)
        {
            DeviceInfo device;
            IEnumerator enumerator;
            AtsDevice dev;
            // Identity XML reported by the previous successful Scan, used to detect cameras that
            // disappeared.
            List<XElement> oldDev = null;
            enumerator = null;
            int i;
            XElement devOld = null;
            bool bFound;
            AtsDevice dev2;
            IdentityXml xIDevOld = null;
            dev2 = null;
            dev = null;
            device = null;
            oldDev = new List<XElement>();
            do
            {
                if(this._AtsLibrary.Scan())
                {
                    enumerator = this._AtsLibrary.m_DeviceList.GetEnumerator();
                    // Each old entry whose DeviceId matches no current camera serial number is
                    // reported lost. Because Name is built from the serial number as well,
                    // OnDeviceLost's Name match removes the matching entry.
                    for(i = oldDev.Count - 1; i >= 0; i--)
                    {
                        devOld = oldDev[i];
                        xIDevOld = new IdentityXml(devOld);
                        bFound = false;
                        // The enumerator is rewound for each old entry, so every old entry is
                        // compared against the full current list.
                        enumerator.Reset();
                        while(enumerator.MoveNext())
                        {
                            dev2 = (AtsDevice) enumerator.Current;
                            if(xIDevOld.DeviceId == dev2.m_strCameraSerialNumber)
                            {
                                bFound = true;
                                break;
                            }
                        }
                        if(!bFound)
                        {
                            this.OnDeviceLost(devOld);
                        }
                    }
                    enumerator.Reset();
                    // oldDev is rebuilt from scratch, so it always mirrors the latest successful
                    // Scan.
                    oldDev.Clear();
                    // Every current camera goes through OnDeviceUpdated on each cycle, so
                    // DeviceUpdated fires for unchanged cameras too. For serial "S1", DeviceId is
                    // "S1" and Name is "VALVOBEX ATS Camera ser. S1".
                    while(enumerator.MoveNext())
                    {
                        dev = (AtsDevice) enumerator.Current;
                        device = new DeviceInfo();
                        device.InterfaceIndex = dev.m_nInterfaceIndex;
                        device.Description = dev.m_strInterfaceName;
                        device.DeviceId = dev.m_strCameraSerialNumber;
                        // The identifier is a fixed string, and MAC, IP and host name are the
                        // literal "NA" for every ATS entry.
                        device.Identifier = "ATS,IPORT,IP,1.0.0,IP,1.0.0";
                        device.Name = "VALVOBEX ATS Camera ser. " + dev.m_strCameraSerialNumber;
                        device.MACAddress = "NA";
                        device.IPAddress = "NA";
                        device.Hostname = "NA";
                        device.ScanType = "SCAN_DEVICES_ATS";
                        // Two separate conversions are made, so the element kept in oldDev and the
                        // one stored in _Devices are distinct objects.
                        oldDev.Add(this.DeviceInfoToIdentityXML(device));
                        this.OnDeviceUpdated(this.DeviceInfoToIdentityXML(device));
                    }
                }
                Thread.Sleep(0x3e8);
            }
            while(!this._threadatsterminate);
        }

        private void StartValvobexCamLinkDevicesScanThread()
        {
            // A new unsignalled event is created on each start, for the same reason as the Pleora
            // event.
            this._evtScan = new AutoResetEvent(false);
            this._ValvobexCamlinkScanThread = new Thread(new ParameterizedThreadStart(this.ScanValvobexCamlinkDevicesProc));
            this._ValvobexCamlinkScanThread.Name = "Scan CamLink adapters";
            this._ValvobexCamlinkScanThread.Priority = ThreadPriority.BelowNormal;
            this._ValvobexCamlinkScanThread.Start();
            return ;
        }

        /// <summary>
        /// Plugins are loaded only on the first call. The factory reads from the process's current
        /// directory, creates one finder per ID, and attaches the three handlers to each finder.
        /// Later calls reuse the same finders, so handlers are attached once. Then StartScan is
        /// called on each non-null plugin.
        /// </summary>
        private void StartPluginLibrariesFindersScanThreads()
        {
            int i;
            List<string> sPluginIDs = null;
            if(this._devFactory == null)
            {
                this._devFactory = new DeviceFinderFactory(".\\");
                sPluginIDs = this._devFactory.DeviceFinders;
                for(i = 0; i < sPluginIDs.Count; i++)
                {
                    this._plugins.Add(this._devFactory.CreateDeviceFinder(sPluginIDs[i]));
                }
                for(i = 0; i < this._plugins.Count; i++)
                {
                    this._plugins[i].DeviceFound += new EventHandler<DeviceFinderEventArgs>(this.plugin_DeviceFound);
                    this._plugins[i].DeviceLost += new EventHandler<DeviceFinderEventArgs>(this.plugin_DeviceLost);
                    this._plugins[i].DeviceUpdated += new EventHandler<DeviceFinderEventArgs>(this.plugin_DeviceUpdated);
                }
            }
            i = 0;
            while(i < this._plugins.Count)
            {
                if(this._plugins[i] != null)
                {
                    this._plugins[i].StartScan();
                }
                ++i;
            }
            return ;
        }

        private void StartValvobexPleoraEBusDevicesScanThread()
        {
            // Cleared before the thread starts, so a restart after a stop keeps running.
            this._threadPleoraEBus = false;
            this._ValvobexPleoraEBusScanThread = new Thread(new ParameterizedThreadStart(this.ScanValvobexPleoraEBusDevicesProc));
            this._ValvobexPleoraEBusScanThread.Name = "VALVOBEX Scan Pleora eBus Devices";
            this._ValvobexPleoraEBusScanThread.Priority = ThreadPriority.BelowNormal;
            this._ValvobexPleoraEBusScanThread.Start();
            return ;
        }

        /// <summary>
        /// Same two-step stop as the capture thread, using the _threadPleoraEBus flag; a null field
        /// makes it do nothing.
        /// </summary>
        private void StopValvobexPleoraEBusDevicesScanThread([MarshalAs(UnmanagedType.U1)] bool bShouldWait)
        {
            if(this._ValvobexPleoraEBusScanThread == null)
            {
            }
            else
            {
                this._threadPleoraEBus = true;
                if(bShouldWait == false)
                {
                    if(!(this._ValvobexPleoraEBusScanThread.Join(0x3a98)))
                    {
                        try
                        {
                            this._ValvobexPleoraEBusScanThread.Abort();
                            this._ValvobexPleoraEBusScanThread.Join(0x1388);
                        }
                        catch(Exception)
                        {
                        }
                    }
                    this._ValvobexPleoraEBusScanThread = null;
                }
            }
            return ;
        }

        /// <summary>
        /// Plugin events go to the same handlers as the built-in scanners, so plugin devices share
        /// _Devices and the public events.
        /// </summary>
        private void plugin_DeviceFound(object sender, DeviceFinderEventArgs e)
        {
            this.OnDeviceFound(e.device);
            return ;
        }

        private void plugin_DeviceLost(object sender, DeviceFinderEventArgs e)
        {
            this.OnDeviceLost(e.device);
            return ;
        }

        private void plugin_DeviceUpdated(object sender, DeviceFinderEventArgs e)
        {
            this.OnDeviceUpdated(e.device);
            return ;
        }

        /// <summary>
        /// Ignores StopScan's first pass (exiting true) and calls StopScan on each non-null plugin
        /// in the second. Plugins stay loaded, so a later start reuses them.
        /// </summary>
        private void StopValvobexPluginFindersScanThread([MarshalAs(UnmanagedType.U1)] bool exiting)
        {
            int i;
            if(exiting)
            {
            }
            else
            {
                i = 0;
                while(i < this._plugins.Count)
                {
                    if(this._plugins[i] != null)
                    {
                        this._plugins[i].StopScan();
                    }
                    ++i;
                }
            }
            return ;
        }

        /// <summary>
        /// Same two-step stop as the capture thread, but it signals through _evtScan.
        /// </summary>
        private void StopValvobexCamLinkDevicesScanThread([MarshalAs(UnmanagedType.U1)] bool bShouldWait)
        {
            if(this._ValvobexCamlinkScanThread == null)
            {
                return ;
            }
            this._evtScan.Set();
            if(bShouldWait)
            {
                return ;
            }
            if(!(this._ValvobexCamlinkScanThread.Join(0x3a98)))
            {
                try
                {
                    this._ValvobexCamlinkScanThread.Abort();
                    this._ValvobexCamlinkScanThread.Join(0x1388);
                }
                catch(Exception)
                {
                }
            }
            this._ValvobexCamlinkScanThread = null;
            return ;
        }

        #endregion
    }
}
