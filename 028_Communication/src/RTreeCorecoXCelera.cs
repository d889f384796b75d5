/*
 * Adapts the Camlink resource tree to a second pair of device objects: image sizing and grabbing
 * go to a CorecoCamlink held in the inherited _GrabDevice, while serial reads, writes,
 * ReflectedChar and RetryCount go to a CorecoSerialApi held in m_SerialApi. The base constructor
 * runs first, and its ImperxEC device is replaced here, so the device calls this class overrides
 * reach the CorecoCamlink. Disposal releases both objects and then lets the base class run its own
 * cleanup.
 */
using System;
using System.Runtime.InteropServices;
using Valvobex.Cronos.Net.Communication;



public class RTreeCorecoXCelera : RTreeIMPEREXCamlinkEC
{
	/// <summary>
	/// Typed as object and cast to CorecoSerialApi at every use; it is set only in the constructor
	/// and cleared on disposal.
	/// </summary>
	private Object m_SerialApi;

    public RTreeCorecoXCelera():base()
    {
        try
        {
            _GrabDevice = new CorecoCamlink();
            this.m_SerialApi = new CorecoSerialApi();
        }
        catch (Exception)
        {
            // Runs the base class cleanup before rethrowing, because a constructor that fails
            // leaves no object for a caller to dispose.
            base.Dispose(true);
            throw;
        }
    }

    private void FreeUnManagedResources()
    {
        // Disconnect runs first, so the receive thread is stopped and both devices are
        // disconnected before they are disposed.
        this.Disconnect();
        if(_GrabDevice != null)
        {
            IDisposable dspItem = _GrabDevice as IDisposable;
            if (dspItem != null)
            {
                dspItem.Dispose();
            }
        }
        _GrabDevice = null;


        if (m_SerialApi != null)
        {
            IDisposable dspItem = m_SerialApi as IDisposable;
            if (dspItem != null)
            {
                dspItem.Dispose();
            }
        }
        m_SerialApi = null;

        GC.SuppressFinalize(this);
    }

    public override void Disconnect()
    {
        this.StopRecvThread();
        // Both null checks matter: base.Dispose(true) runs the base cleanup, and that cleanup
        // calls this override again after both fields have been set to null.
        if (_GrabDevice != null)
        {
            ((CorecoCamlink) _GrabDevice).Disconnect();
        }
        if (this.m_SerialApi != null)
        {
            ((CorecoSerialApi) m_SerialApi).Disconnect();
        }
    }

    public override bool SetGrabbSize(uint dwPoint, uint dwLine, uint bitDepth, uint lineInfoSize, uint dwModulo)
    {
        bool pValue = ((CorecoCamlink)_GrabDevice).SetSize(dwPoint, dwLine, bitDepth, lineInfoSize, dwModulo);
        return pValue;
    }

    public override bool GetImage(IntPtr imageBuff, IntPtr infoBuff, uint timeout, System.IntPtr pqwimageTime, ref ulong qwImageCount, uint dwNbrImageToGet)
    {
        bool pValue = false;
        if (_GrabDevice == null)
            pValue = false;
        else
            pValue = ((CorecoCamlink)_GrabDevice).Grab(imageBuff, infoBuff, timeout, pqwimageTime, ref qwImageCount, dwNbrImageToGet);
        return pValue;
    }

    protected override byte ReflectedChar
    {
        get { return ((CorecoSerialApi)m_SerialApi).ReflectedChar; }
        set { ((CorecoSerialApi)m_SerialApi).ReflectedChar = value; }
    }

    protected override int RetryCount
    {
        get { return ((CorecoSerialApi)m_SerialApi).RetryCount; }
        set { ((CorecoSerialApi)m_SerialApi).RetryCount = value; }
    }
    protected override int ID
    {
        get { return 0;}
    }

    protected override unsafe bool Read(System.IntPtr buffer, uint* size, uint dwTimeOut)
    {
        bool pValue = ((CorecoSerialApi)m_SerialApi).Read(buffer, size, dwTimeOut);
        return pValue;
    }

    protected override unsafe bool Write(System.IntPtr buffer, uint* size)
    {
        bool pValue = ((CorecoSerialApi)m_SerialApi).Write(buffer, size);
        return pValue;
    }

    protected override void Dispose([System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool b)
    {
        if (b)
        {
            try
            {
                FreeUnManagedResources();
            }
            finally
            {
                base.Dispose(true);
            }
        }
        else
        {
            base.Dispose(false);
        }
    }
}
