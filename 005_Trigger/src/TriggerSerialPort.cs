/*
 * Watches the CTS line of a serial port and reports its level through the ITrigger event. Triggers
 * that connect to the same port name share one open SerialPort through a static table. The table
 * maps names to reference-counted wrappers and is locked during every acquire and release. Connect
 * and Disconnect move a trigger between ports. Each trigger subscribes its own PinChanged handler,
 * so every trigger on a port hears CTS changes. The port closes only when its last trigger
 * releases it.
 */
using System;
using System.IO.Ports;
using System.Xml.Linq;
using System.Collections;
using System.Runtime.CompilerServices;
using Valvobex.Cronos.IO.Trigger;


/// <summary>
/// Holds the count of triggers using one port. In the shown code it is changed only while
/// sharedPorts is locked.
/// </summary>
internal class SharedSerialPort
{
    private SerialPort port;
    private int referenceCount;
    private string portName;

    public SharedSerialPort(string portName)
    {
        // Starts at 1 because the creator holds the first reference. For example, two triggers on
        // one port name give a count of 2, and after one releases it the count is 1 and the port
        // stays open.
        this.referenceCount = 1;
        this.portName = portName;
        this.port = new SerialPort();
    }

    public void AddReference()
    {
        this.referenceCount = this.referenceCount + 1;
    }

    public int ReleaseReference()
    {
        this.referenceCount = this.referenceCount - 1;
        // Returns the new count; the caller disposes the port when it reaches 0.
        return this.referenceCount;
    }

    public SerialPort GetPort()
    {
        return this.port;
    }

    public void Open()
    {
        // The SerialPort was created without a name, so the name must be set before Open.
        this.port.PortName = PortName;
        this.port.Open();
    }

    public void Close()
    {
        if (this.port.IsOpen)
        {
            this.port.Close();
        }

    }

    public string PortName
    {
        get
        {
            return this.portName;
        }
    }

    public void DisposePort()
    {
        Close();
        IDisposable disposable = this.port;
        if (disposable != null)
        {
            disposable.Dispose();
        }

        // After this, GetPort returns null.
        port = null;
    }
}

// Trigger on cts.
internal class SerialPortTrigger
    : IDisposable, ITrigger
{
    private EventHandler<TriggerChangedEventArgs> triggerChanged;
    private bool disposed;
    private SharedSerialPort sharedPort;

    public SerialPortTrigger()
    {
        this.disposed = false;
    }

    private void DisposeManaged()
    {
        OnDispose(true);
        GC.SuppressFinalize(this);
    }

    private void DisposeUnmanaged()
    {
        OnDispose(false);
    }
    

    /// <summary>
    /// Lists the port names currently present on the machine, not the connected port. The result is
    /// a trigger element typed as the serial port trigger, containing settings, then ports, then
    /// one port element per name. With no ports the ports element is empty.
    /// </summary>
    public virtual XElement Settings
    {
        get
        {
            XElement ioSettingsXElement = null;
            XElement ioPortXElement = null;
            string[] ioPorts = null;
            string ioPort = null;
            XElement ioPortsXElement = null;
            XElement triggerXElement = null;
            int i = 0;


            ioPortsXElement = new XElement(Valvobex.Cronos.Entities.XmlUtils.XmlNames.IoPortsXName);
            ioPorts = SerialPort.GetPortNames();

            for (i = 0; i < ioPorts.Length; i++)
            {
                ioPort = ioPorts[i];
                ioPortXElement = new XElement(Valvobex.Cronos.Entities.XmlUtils.XmlNames.IoPortXName);
                ioPortXElement.SetAttributeValue(Valvobex.Cronos.Entities.XmlUtils.XmlNames.IoNameXName, ioPort);
                ioPortsXElement.Add(ioPortXElement);

            }

            ioSettingsXElement = new XElement(Valvobex.Cronos.Entities.XmlUtils.XmlNames.IoSettingsXName);
            ioSettingsXElement.Add(ioPortsXElement);

            triggerXElement = new XElement(Valvobex.Cronos.Entities.XmlUtils.XmlNames.IoTriggerXName);
            triggerXElement.SetAttributeValue(Valvobex.Cronos.Entities.XmlUtils.XmlNames.IoTypeXName, Valvobex.Cronos.Entities.XmlUtils.XmlNames.IoSerialPortTriggerXName);
            triggerXElement.Add(ioSettingsXElement);

            return triggerXElement;
        }
    }

    public virtual bool State
    {
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        get
        {
            bool result;
            try
            {

                // With no port connected, the getter falls through and returns false.
                if (this.sharedPort != null)
                {
                    result = this.sharedPort.GetPort().CtsHolding;
                    return result;
                }


            }
            catch (InvalidOperationException)
            {
                object[] args = new object[0];
                Valvobex.Cronos.Diagnostics.Log.Logger.LogUserError("ERROR_SERIAL_PORT_CLOSED", "Port is closed", args);
                // A closed port is logged as a user error, then the exception is rethrown to the
                // caller.
                throw;
            }
            result = false;
            return result;
        }
    }


    // Methods
    public virtual void Connect(XElement settings)
    {
        string portName = null;
        // Releasing first keeps a reconnect from leaking a reference on the old port.
        ReleasePort();
        // Reads the port name from the name attribute of the element passed in. A missing
        // attribute throws NullReferenceException after the old port is already released.
        portName = settings.Attribute(Valvobex.Cronos.Entities.XmlUtils.XmlNames.IoNameXName).Value;
        AcquirePort(portName);
    }

    public virtual void Disconnect()
    {

        ReleasePort();
    }
    #region Events
    public virtual event EventHandler<TriggerChangedEventArgs> TriggerChanged
    {
        // Synchronized locks on this instance, so concurrent adds and removes don't lose handlers.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.triggerChanged = (EventHandler<TriggerChangedEventArgs>)System.Delegate.Combine(this.triggerChanged, value);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.triggerChanged = (EventHandler<TriggerChangedEventArgs>)System.Delegate.Remove(this.triggerChanged, value);
        }
    }

    [SpecialName]
    protected virtual void RaiseTriggerChanged(object sender, TriggerChangedEventArgs args)
    {
        EventHandler<TriggerChangedEventArgs> eventHandler = null;
        // Copying to a local keeps a concurrent removal from making the delegate null between the
        // check and the call.
        eventHandler = this.triggerChanged;
        if (eventHandler != null)
        {
            eventHandler(sender, args);
        }
        
    }

    private void OnDispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
        // Releases the port only on the first explicit dispose. Because disposed is set either
        // way, later calls do nothing.
        if (!this.disposed && disposing)
        {
            ReleasePort();
        }
        disposed = true;
    }
    #endregion Events

    private void AcquirePort(string portName)
    {
        try
        {
            System.Threading.Monitor.Enter(sharedPorts);

            if (sharedPorts.ContainsKey(portName))
            {
                sharedPort = (SharedSerialPort)sharedPorts[portName];
                sharedPort.AddReference();

            }
            else
            {
                sharedPort = new SharedSerialPort(portName);
                // RtsEnable is set only when the port is first opened. Later triggers reuse the
                // port with whatever state it already has.
                sharedPort.GetPort().RtsEnable = true;
                sharedPort.Open();
                sharedPorts.Add(portName, sharedPort);
            }

            // Each trigger adds its own handler, whether the port is new or shared.
            sharedPort.GetPort().PinChanged += new SerialPinChangedEventHandler(OnPinChanged);
        }
        finally
        {
            System.Threading.Monitor.Exit(sharedPorts);
        }

    }


    private void ReleasePort()
    {
        try
        {
            System.Threading.Monitor.Enter(sharedPorts);

            if (this.sharedPort != null)
            {
                // A new delegate with the same target and method compares equal, so this removes
                // the handler added in AcquirePort.
                sharedPort.GetPort().PinChanged -= new SerialPinChangedEventHandler(OnPinChanged);
                // When the last trigger leaves, the port is closed, disposed and removed from the
                // table, so the next acquire reopens it.
                if (sharedPort.ReleaseReference() == 0)
                {
                    sharedPort.DisposePort();
                    sharedPorts.Remove(sharedPort.PortName);
                }
                sharedPort = null;
            }
        }
        finally
        {
            System.Threading.Monitor.Exit(sharedPorts);
        }
    }

    private void OnPinChanged(object sender, SerialPinChangedEventArgs e)
    {
        // Other pin changes are ignored.
        if (e.EventType == SerialPinChange.CtsChanged)
        {
            // Runs on the thread SerialPort uses for its events. It reports the level read now,
            // with this trigger as sender and no XML data.
            RaiseTriggerChanged(this, new TriggerChangedEventArgs(sharedPort.GetPort().CtsHolding, null));
        }
    }

    protected virtual void DisposeCore([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            DisposeManaged();
        }
        else
        {
            DisposeUnmanaged();
        }

    }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Static, so it is shared by all triggers. Keys are port names. It also serves as the lock for
    /// acquire and release.
    /// </summary>
    private static Hashtable sharedPorts = new Hashtable();
}
