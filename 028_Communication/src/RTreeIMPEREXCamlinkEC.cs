/*
 * Implements a resource tree over an ImperxEC Camlink device and serves as the base that the other
 * camera links override. Image sizing and grabbing, serial Read and Write, ReflectedChar and
 * RetryCount all go through the device object in _GrabDevice, and subclasses redirect them by
 * overriding those members or by replacing that field. StartRecvThread starts a receive thread
 * with the value of ID and creates the _ReadWrite lock, which guards the subscriber map, the
 * result queue and ReflectedChar; each of these takes the lock with a 10 second limit. Disposal
 * disconnects, which stops the receive thread, before any device or buffer is released.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Valvobex.Cronos.Diagnostics.Log;
using Valvobex.Cronos.Net.Communication;

public partial class RTreeIMPEREXCamlinkEC : IResourceTree
{
    #region RTree members
    /// <summary>
    /// Device object, typed as object and cast to ImperxEC at each use in this class; subclasses
    /// replace it with their own device.
    /// </summary>
    protected object _GrabDevice;
    #endregion RTree members

    #region RTreeImplementation members
    /// <summary>
    /// Subscriber paths keyed by the index that AddSubscriber hands out; created on the first
    /// subscription and guarded by _ReadWrite.
    /// </summary>
    protected System.Collections.Generic.SortedList<int, string> _mapSubscribers = null;
    /// <summary>
    /// Dequeued one item at a time by ReadSubscriptions, which treats a null queue as empty.
    /// </summary>
    protected System.Collections.Generic.Queue<ResourceEventArgs> _QueueSubscribtionResult = null;
    protected System.Threading.AutoResetEvent _ReadAnswerEvent = null;
    /// <summary>
    /// A new lock object is created by each StartRecvThread call. Monitor.TryEnter throws on a null
    /// object, so the locking members need StartRecvThread to have run first.
    /// </summary>
    protected object _ReadWrite = null;
    /// <summary>
    /// Unmanaged answer buffer owned by this object and released with Marshal.FreeCoTaskMem in
    /// StopRecvThread or on disposal.
    /// </summary>
    protected unsafe byte* m_chAnswer = null;
    protected Thread m_RecvThread = null;
    protected bool m_CloseRecvThread = false;
    protected object m_ComPort = null;
    protected object m_MonitorFrameReceiving = null;
    protected int m_nTimeOutGetValue = 0;
    protected int m_nTimeOutSetValue = 0;
    protected int m_nCommandSentCount = 0;
    protected int m_nCommandErrorCount = 0;
    protected int m_nCommandRetryCount = 0;
    #endregion RTreeImplementation members

    public RTreeIMPEREXCamlinkEC(): base()
    {
        try
        {
            _GrabDevice = new ImperxEC();
            m_ComPort = new object();
            m_MonitorFrameReceiving = new object();
            m_nTimeOutGetValue = 10000;
            m_nTimeOutSetValue = 120000;
            m_nCommandSentCount = 0;
            m_nCommandErrorCount = 0;
            m_nCommandRetryCount = 0;
        }
        catch (Exception)
        {
            base.Dispose(true);
            throw;
        }
    }



    private unsafe void FreeUnManagedResources()
    {
        // Runs the virtual Disconnect, including any subclass override, so the receive thread and
        // the device are stopped before the device and the answer buffer are released.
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

        if (_mapSubscribers != null)
        {
            _mapSubscribers.Clear();
            System.IDisposable disposable = this._mapSubscribers as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        _mapSubscribers = null;
        
        if (_QueueSubscribtionResult != null)
        {
            System.IDisposable disposable = this._QueueSubscribtionResult as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        _QueueSubscribtionResult = null;

        if (m_chAnswer != null)
        {
            // After freeing, the field is set to null so that StopRecvThread or a second disposal
            // does not free the same buffer again.
            Marshal.FreeCoTaskMem((IntPtr)m_chAnswer);
        }
        m_chAnswer = null;
        if (m_ComPort != null)
        {
            IDisposable dspItem = m_ComPort as IDisposable;
            if (dspItem != null)
                dspItem.Dispose();
        }
        m_ComPort = null;

        if (m_MonitorFrameReceiving != null)
        {
            IDisposable dspItem = m_MonitorFrameReceiving as IDisposable;
            if (dspItem != null) dspItem.Dispose();
        }
        m_MonitorFrameReceiving = null;
        GC.SuppressFinalize(this);
    }


    public override void Disconnect()
    {
        this.StopRecvThread();
        if (_GrabDevice != null)
        {
            ((ImperxEC)_GrabDevice).Disconnect();
        }
    }


    public override unsafe int AddSubscriber(sbyte *path)
    {
        int nIndex = 0;
        // The path is registered only when SetValueBool returns 0; otherwise nothing is stored and
        // 0 is returned.
        if (this.SetValueBool(path, true) == 0)
        {
            // Waits at most 10 seconds for the lock and throws TimeoutException instead of
            // blocking indefinitely.
            bool lReturn = Monitor.TryEnter(_ReadWrite, TimeSpan.FromMilliseconds(10000));
            if (!lReturn)
            {
                throw new TimeoutException();
            }
            try
            {
                if (_mapSubscribers == null)
                {
                    _mapSubscribers = new SortedList<int, string>();
                }
                // Picks the largest missing key among 2..Count+1, or 1 when the map is empty.
                // Example: map {1} gives 2; map {1,2} gives 3; map {1,3} gives 2.
                nIndex = 1;
                for (int i = 1; i <= _mapSubscribers.Count; i++)
                {
                    if (!_mapSubscribers.ContainsKey(i + 1))
                    {
                        nIndex = i + 1;
                    }
                }
                // new string(sbyte*) reads the path as a null-terminated ANSI string, so the map
                // keeps its own managed copy.
                _mapSubscribers.Add(nIndex, new string(path));
            }
            finally
            {
                Monitor.Exit(_ReadWrite);
            }
        }
        return nIndex;
    }

    public override void RefreshSubscribers()
    {
    }

    public override ResourceEventArgs ReadSubscriptions()
    {
        ResourceEventArgs args = null;
        args = null;
        bool lReturn = Monitor.TryEnter(_ReadWrite, TimeSpan.FromMilliseconds(10000));
        if (!lReturn)
        {
            throw new TimeoutException();
        }
        try
        {
            // A null or empty queue yields null rather than an exception.
            if ((_QueueSubscribtionResult != null) && (_QueueSubscribtionResult.Count > 0))
            {
                args = _QueueSubscribtionResult.Dequeue();
            }
            else
            {
                args = null;
            }
        }
        finally
        {
            Monitor.Exit(_ReadWrite);
        }
        if(args == null)
        {
            // Sleeping 50 ms when nothing was queued paces callers that poll in a loop, as
            // RTreeCommunication.Subscriber does.
            System.Threading.Thread.Sleep(50);
        }
        return args;
    }

    public override bool SetGrabbSize(uint dwPoint, uint dwLine, uint bitDepth, uint lineInfoSize, uint dwModulo)
    {
        bool pValue = ((ImperxEC)_GrabDevice).SetSize(dwPoint, dwLine, bitDepth, lineInfoSize, dwModulo);
        return pValue;
    }

    public override bool GetImage(IntPtr imageBuff, IntPtr infoBuff, uint timeout, System.IntPtr pqwimageTime, ref ulong qwImageCount, uint dwNbrImageToGet)
    {
        bool pValue = false;
        if (_GrabDevice == null)
            pValue = false;
        else
            pValue = ((ImperxEC)_GrabDevice).Grab(imageBuff, infoBuff, timeout, pqwimageTime, ref qwImageCount, dwNbrImageToGet);
        return pValue;
    }

    public override int TimeOutGetValue
    {
        get
        {
            int dwValue = m_nTimeOutGetValue;
            return dwValue;
        }

        set
        {
            m_nTimeOutGetValue = value;
        }
    }

    public override int TimeOutSetValue
    {
        get
        {
            int dwValue = m_nTimeOutSetValue;
            return dwValue;
        }

        set
        {
            m_nTimeOutSetValue = value;
        }
    }

    public override void ResetCommandCounter()
    {
        m_nCommandSentCount = 0 ;
        m_nCommandErrorCount = 0;
        m_nCommandRetryCount = 0;
    }

    public override int CommandSentCount
    {
        get 
        {
            int dwValue = m_nCommandSentCount;
            return dwValue;
       }
    }
    public override int CommandErrorCount
    {
        get
        {
            int dwValue = m_nCommandErrorCount;
            return dwValue;
        }
    }
    public override int CommandRetryCount
    {
        get
        {
            int dwValue = m_nCommandRetryCount;
            return dwValue;
        }
    }


    protected virtual byte ReflectedChar
    {
        get 
        {
            byte chValue = 0;
            // Reads and writes of ReflectedChar on the device are serialized with the same lock as
            // the subscriber map, under the same 10 second limit.
            bool lReturn = Monitor.TryEnter(_ReadWrite, TimeSpan.FromMilliseconds(10000));
            if (!lReturn)
            {
                throw new TimeoutException();
            }
            try
            {
                chValue = ((ImperxEC)_GrabDevice).ReflectedChar; 
            }
            finally
            {
                Monitor.Exit(_ReadWrite);
            }
            return chValue;
        }
        set 
        {
            bool lReturn = Monitor.TryEnter(_ReadWrite, TimeSpan.FromMilliseconds(10000));
            if (!lReturn)
            {
                throw new TimeoutException();
            }
            try
            {
                ((ImperxEC)_GrabDevice).ReflectedChar = value;
            }
            finally
            {
                Monitor.Exit(_ReadWrite);
            }
        }
    }

    /// <summary>
    /// Unlike ReflectedChar, RetryCount goes to the device without taking _ReadWrite.
    /// </summary>
    protected virtual int RetryCount
    {
        get 
        {
            int intValue = ((ImperxEC)_GrabDevice).RetryCount;
            return intValue;
        }
        set 
        {
            ((ImperxEC)_GrabDevice).RetryCount = value;
        }
    }
    /// <summary>
    /// Passed to RecvThread as its start argument; each subclass returns its own value.
    /// </summary>
    protected virtual int ID
    {
        get { return 1;}
    }

    protected virtual unsafe bool Read(System.IntPtr buffer, uint* size, uint dwTimeOut)
    {
        bool pValue = ((ImperxEC)_GrabDevice).Read(buffer, size, dwTimeOut);
        return pValue;
    }

    protected virtual unsafe bool Write(System.IntPtr buffer, uint* size)
    {
        bool pValue = ((ImperxEC)_GrabDevice).Write(buffer, size);
        return pValue;
    }


    protected unsafe void StartRecvThread()
    {
        // Any running receive thread is stopped first, which also frees its answer buffer if that
        // thread ended, so the fields below start from a clean state.
        this.StopRecvThread();
        m_chAnswer = null;
        // A new lock and a non-signaled AutoResetEvent are created on each start, replacing those
        // used by the previous thread.
        _ReadWrite = new object();
        _ReadAnswerEvent = new AutoResetEvent(false);
        this.m_CloseRecvThread = false;
        this.m_RecvThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(this.RecvThread));
        this.m_RecvThread.Priority = System.Threading.ThreadPriority.Highest;
        this.m_RecvThread.Name = "VALVOBEX Communication reception(Camlink)";
        this.m_RecvThread.Start(ID);
    }

    protected unsafe void StopRecvThread()
    {
        if (this.m_RecvThread != null)
        {
            // Asks the thread to leave by setting the flag, waits 5 seconds, then aborts it and
            // waits 5 more; exceptions from Join or Abort are ignored.
            this.m_CloseRecvThread = true;
            bool ended = true;
            try
            {
                if (!this.m_RecvThread.Join(5000))
                {
                    ended = false;
                    this.m_RecvThread.Abort();
                    ended = this.m_RecvThread.Join(5000);
                }
            }
            catch (Exception)
            {
            }
            this.m_RecvThread = null;
            _ReadAnswerEvent = null;
            // The answer buffer is freed only when the thread was seen to end; if it did not end,
            // the pointer is dropped without being freed.
            if (this.m_chAnswer != null && ended)
            {
                Marshal.FreeCoTaskMem((IntPtr)m_chAnswer);
            }
            m_chAnswer = null;
        }
    }

    protected override void Dispose([System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool b)
    {
        // Managed disposal runs the local cleanup and then always reaches base.Dispose(true), even
        // if that cleanup throws.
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
