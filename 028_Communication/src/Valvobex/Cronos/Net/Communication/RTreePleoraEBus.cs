/*
 * Adds a resource tree whose device comes from a plugin assembly loaded at run time. IPleoraEBus
 * is the contract the plugin type must meet. RTreePleoraEBus loads PlugPleoraEBus.dll from the
 * folder of the executing assembly, creates Valvobex.Cronos.Net.Communication.PlPleoraEBus from
 * it, and stores the result in both m_Thiz and the inherited _GrabDevice. Every override checks
 * m_Thiz for null and returns false, 0 or nothing when loading failed, so the object stays usable
 * without a device.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;
using Valvobex.Cronos.Diagnostics.Log;
using Valvobex.Cronos.Net.Communication;


namespace Valvobex.Cronos.Net.Communication
{
    public abstract class IPleoraEBus
    {
	    /// <summary>
	    /// Connect takes an IP address string; the remaining members mirror the device calls that
	    /// the tree overrides forward.
	    /// </summary>
	    public abstract bool Connect(string strIpAddr);
        
        public abstract void Disconnect();
        public abstract unsafe bool Write(System.IntPtr buffer, uint* size);
        public abstract unsafe bool Read(System.IntPtr buffer, uint* size, uint dwTimeout);
        public abstract bool SetSize(uint dwPoint, uint dwLine, uint bitDepth, uint lineInfoSize, uint dwModulo);
        public abstract bool Grab(IntPtr imageBuff, IntPtr infoBuff, uint timeout, System.IntPtr pqwimageTime, ref ulong qwImageCount, uint dwNbrImageToGet);
        public abstract byte ReflectedChar { get; set; }
        public abstract int RetryCount { get; set; }
    }
}

public class RTreePleoraEBus : RTreeIMPEREXCamlinkEC
{
    /// <summary>
    /// Plugin device, or null when loading failed; every override below checks it before use.
    /// </summary>
    private IPleoraEBus m_Thiz;
    public RTreePleoraEBus():
			base()
    {
        string path = null;
        IPleoraEBus obj = null;
        Assembly DLL = null;
        obj = null;
        bool bCalled = false;
        try
        {
            // The ImperxEC device from the base constructor is replaced by null until the plugin
            // is loaded.
            _GrabDevice = null;
            m_Thiz = null;
            try
            {
                path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if ((path == null) || (path.Length <= 0))
                {
                    // Each early return sets bCalled so the finally block does not dispose the
                    // object; the tree is simply left without a device.
                    bCalled = true;
                    return;
                }
                path = path + "\\PlugPleoraEBus.dll";
                DLL = Assembly.LoadFile(path);
                if (DLL == null)
                {
                    bCalled = true;
                    return;
                }
                // If the created type is not an IPleoraEBus, the cast throws, and the catch below
                // absorbs it like any other load failure.
                obj = (IPleoraEBus)DLL.CreateInstance("Valvobex.Cronos.Net.Communication.PlPleoraEBus");
                if (obj == null)
                {
                    bCalled = true;
                    return;
                }
                m_Thiz = obj;
                _GrabDevice = m_Thiz;
            }
            catch (Exception)
            {
            }
            // Also reached after a swallowed load failure. With m_Thiz null the setter does
            // nothing, so only a plugin that throws here leaves bCalled false and triggers the
            // base cleanup.
            RetryCount = 8;
            bCalled = true;
        }
        finally
        {
            if (!bCalled)
            {
                base.Dispose(true);
            }
        }
    }


    private void FreeUnManagedResources()
    {
        // Disconnect stops the receive thread only while m_Thiz is set, so it has to run before
        // m_Thiz is cleared.
        this.Disconnect();
        if (m_Thiz != null)
        {
            IDisposable dspItem = m_Thiz as IDisposable;
            if (dspItem != null)
            {
                dspItem.Dispose();
            }
        }
        m_Thiz = null;
        _GrabDevice = null;
        GC.SuppressFinalize(this);
    }

    public override void Disconnect()
    {
		// With no device, the receive thread is not stopped here either. This also makes the
		// second call, which comes from the base cleanup after m_Thiz is cleared, return at once.
		if (this.m_Thiz == null)
			return;
        this.StopRecvThread();
        m_Thiz.Disconnect();
    }

    public override bool SetGrabbSize(uint dwPoint, uint dwLine, uint bitDepth, uint lineInfoSize, uint dwModulo)
    {
        bool pValue = false;
        if (m_Thiz == null)
            pValue = false;
        else
            pValue = m_Thiz.SetSize(dwPoint, dwLine, bitDepth, lineInfoSize, dwModulo);
        return pValue;
    }

    public override bool GetImage(IntPtr imageBuff, IntPtr infoBuff, uint timeout, System.IntPtr pqwimageTime, ref ulong qwImageCount, uint dwNbrImageToGet)
    {
        bool pValue = false;
        if (m_Thiz == null)
            pValue = false;
        else
            pValue = m_Thiz.Grab(imageBuff, infoBuff, timeout, pqwimageTime, ref qwImageCount, dwNbrImageToGet);
        return pValue;
    }

    protected override byte ReflectedChar
    {
        get 
        {
            byte bValue = 0;
            if (m_Thiz == null)
                bValue = 0;
            else
                bValue = m_Thiz.ReflectedChar;
            return bValue;
        }
        set 
        {
            if (m_Thiz == null)
				return;
            m_Thiz.ReflectedChar = value;
        }
    }

    protected override int RetryCount
    {
        get
        {
            int lValue = 0;
            if (m_Thiz == null)
                lValue = 0;
            else
                lValue = m_Thiz.RetryCount;
            return lValue;
        }
        set
        {
            if (m_Thiz == null)
				return;
            m_Thiz.RetryCount = value;
        }
    }
    protected override int ID
    {
        get { return 4; }
    }

    protected override unsafe bool Read(System.IntPtr buffer, uint* size, uint dwTimeOut)
    {
        // Exceptions from the plugin are logged as CAMERA_UNKNOWN_ERROR with their message and
        // turned into false, so they do not reach the caller.
        bool data, pValue;
        Exception ex = null;
        if (m_Thiz == null)
            pValue = false;
        else
        {
            data = false;
            try
            {
                data = m_Thiz.Read(buffer, size, dwTimeOut);
            }
            catch (Exception eX)
            {
                ex = eX;
                Logger.LogUserError("CAMERA_UNKNOWN_ERROR", ex.Message);
                data = false;
                return data;
            }
            pValue = data;
        }
        return pValue;
    }

    protected override unsafe bool Write(System.IntPtr buffer, uint* size)
    {
        // Same handling as Read: plugin exceptions are logged and reported as false.
        bool pValue, data;
        Exception ex = null;
        if (m_Thiz == null)
            pValue = false;
        else
        {
            data = false;
            try
            {
                data = m_Thiz.Write(buffer, size);
            }
            catch (Exception eX)
            {
                ex = eX;
                Logger.LogUserError("CAMERA_UNKNOWN_ERROR", ex.Message);
                data = false;
                return data;
            }
            pValue = data;
        }
        return pValue;
    }

    /// <summary>
    /// Releases the plugin first; base.Dispose(true) then runs the inherited cleanup even if the
    /// release throws.
    /// </summary>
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
