/*
 * Keeps a process-wide stack of exit handlers, a set of serializable exception types, and a base
 * frame-format class that tracks which frame is selected. ExitHandlerStack.Instance subscribes one
 * callback to both DomainUnload and ProcessExit. On either event the callback runs every pushed
 * handler under the shared static lock. FrameFormat reads bytes from a stream, or takes swapped
 * buffers from its ImageSync, and passes them to Load while holding the write lock. Navigation
 * methods move currentIndex within 0..frameCount-1 and set frameChanged only when the index moves
 * or new data is loaded.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;
using System.Xml.Linq;
using Valvobex.Cronos.IR.Formats;

internal class ExitHandlerStack : Stack
{
    [SecuritySafeCritical]
    internal void AddHandler(EventHandler handler)
    {
        // lockTaken becomes true only once Monitor.Enter really holds the lock, so the finally
        // block releases it only when it was acquired.
        bool lockTaken = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            RuntimeHelpers.PrepareConstrainedRegions();
            Monitor.Enter(lockObject, ref lockTaken);
            // Prepares the delegate ahead of time so it can run inside the constrained region of
            // OnDomainExit during shutdown.
            RuntimeHelpers.PrepareDelegate(handler);
            this.Push(handler);
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(lockObject);
            }
        }
    }

    [SecurityCritical]
    static ExitHandlerStack() 
    { lockObject = new object(); 
        Instance = new ExitHandlerStack();
    }

    [SecuritySafeCritical]
    private ExitHandlerStack() 
    { EventHandler exitHandler = new EventHandler(OnDomainExit); AppDomain.CurrentDomain.DomainUnload += exitHandler; AppDomain.CurrentDomain.ProcessExit += exitHandler; }

    [PrePrepareMethod, SecurityCritical]
    private void OnDomainExit(object sender, EventArgs e)
    {
        bool lockTaken = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            RuntimeHelpers.PrepareConstrainedRegions();
            Monitor.Enter(lockObject, ref lockTaken);
            // A Stack enumerates from the top, so handlers run newest-first. The stack is
            // enumerated, not popped, so every handler stays registered after it runs.
            foreach (EventHandler handler in this)
            {
                // A handler that throws ends the loop, and the handlers below it do not run; the
                // finally block still releases the lock.
                handler(sender, e);
            }
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(lockObject);
            }
        }
    }

    internal static ExitHandlerStack Instance;
    
	// static lock
    static readonly object lockObject; 
}

namespace a
{
	 [Serializable]
    internal class Exception : System.Exception { protected Exception(SerializationInfo info, StreamingContext context) : base(info, context) { } public Exception(string message, System.Exception innerException) : base(message, innerException) { } public Exception(string message) : base(message) { } }
    /// <summary>
    /// Nested is message text for a second exception raised while handling the one that stopped the
    /// module from loading.
    /// </summary>
    [Serializable]
    internal class ModuleLoadException : System.Exception { protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context) { } public ModuleLoadException(string message, System.Exception innerException) : base(message, innerException) { } public ModuleLoadException(string message) : base(message) { } public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n"; }
    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : System.Exception
    { protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context) { } public OpenMPWithMultipleAppdomainsException() { } }
    /// <summary>
    /// Carries the primary exception as InnerException and the later one as NestedException.
    /// </summary>
    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        private System.Exception nestedException;
        public System.Exception NestedException { get { return nestedException; } set { nestedException = value; } }
        /// <summary>
        /// Reads the same "NestedException" key that GetObjectData writes, so the two keys must
        /// stay identical for a round trip to work.
        /// </summary>
        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context) { NestedException = (System.Exception)info.GetValue("NestedException", typeof(System.Exception)); }
        public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nested) : base(message, innerException) { NestedException = nested; }
        const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
        /// <summary>
        /// A null inner or nested exception prints as an empty block, so the output always has both
        /// marked sections. Example: "\nSomeType: msg\n--- Start of primary exception ---\n...".
        /// </summary>
        public override string ToString() { string nestedText; string innerText; if (this.InnerException != null) { innerText = this.InnerException.ToString(); } else { innerText = string.Empty; } if (this.NestedException != null) { nestedText = this.NestedException.ToString(); } else { nestedText = string.Empty; } return string.Format(formatString, this.GetType(), this.Message != null ? this.Message : string.Empty, innerText != null ? innerText : string.Empty, nestedText != null ? nestedText : string.Empty); }
        [SecurityCritical]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) { base.GetObjectData(info, context); info.AddValue("NestedException", this.NestedException, typeof(System.Exception)); }
    }
}

public unsafe partial class FrameFormat : IDisposable, IFormat
{
    private EventHandler<EventArgs> deleted;

    #region IFormat Members

    protected string sourceName;
    protected string description;
    protected string label;

    /// <summary>
    /// Stays null here; nothing in this class assigns it after construction.
    /// </summary>
    protected SensorFrame header;

    protected ImageSync sync;

    /// <summary>
    /// Selected frame, kept within 0..frameCount-1 by the navigation methods and the SelectedIndex
    /// setter.
    /// </summary>
    protected int currentIndex;

    protected int frameCount;

    /// <summary>
    /// Dirty flag: set when the selection moves or new data is loaded, so consumers can tell the
    /// current frame must be refreshed.
    /// </summary>
    protected bool frameChanged;

    /// <summary>
    /// Unmanaged pointer, null until something assigns it.
    /// </summary>
    protected FrameBuffer* buffer;

    public FrameFormat(string identity)
    {
        sourceName = identity;
        string str = string.Empty;
        description = str;
        label = str;
        this.header = null;
        this.sync = new ImageSync();
        this.currentIndex = 0;
        // Starts at one frame, so navigation on a fresh instance stays at index 0.
        this.frameCount = 1;
        this.frameChanged = true;
        this.buffer = null;
    }

    private void Destroy()
    {
        this.Release();
    }



    public virtual XElement MetaData() {
        return new XElement("Metadata");
    }

    public virtual string Identity
    {
        get
        {
            return this.sourceName;
        }
    }

    public virtual void Open(Stream stream)
    {
        // Reads the whole stream from offset 0; stream.Length throws on streams that cannot seek.
        Open(stream, stream.Length, 0);
    }

    public virtual void Open(Stream stream, long count, long offset)
    {
        // Saved so the caller's stream position is restored in the finally block, even when
        // loading fails.
        long @var = stream.Position;
        this.LockWrite();
        try
        {
            // A count past int.MaxValue throws, so one read loads at most int.MaxValue bytes.
            int num = checked((int)count);
            byte[] bytes = new byte[num];
            stream.Seek(offset, SeekOrigin.Begin);
            int read = 0, n;
            while (read < num && (n = stream.Read(bytes, read, num - read)) != 0) read += n;
            // An empty read skips Load, but the finally block still sets frameChanged.
            if (read != 0)
            {
                this.Load(bytes, 0, read);
            }
        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            stream.Position = @var;
            this.frameChanged = true;
            this.UnlockWrite();
        }
    }

    /// <summary>
    /// sentinalImage is not used, and any exception from Save(stream) is discarded, so the caller
    /// sees no error.
    /// </summary>
    public virtual void Save(Stream stream, Bitmap sentinalImage)
    {
        try
        {
            this.Save(stream);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// metaData is not used, and failures of Save(stream) are discarded.
    /// </summary>
    public virtual void SaveWithMetaData(Stream stream, XElement metaData)
    {
        try
        {
            this.Save(stream);
        }
        catch (Exception)
        {
        }
    }

    void IFormat.Save(Stream stream, XElement metaData)
    {
        this.SaveWithMetaData(stream, metaData);
    }

    public virtual void Save(Stream stream)
    {
        // The base version writes nothing; it only flushes and moves the stream back to where it
        // started.
        long @var = stream.Position;
        try
        {
        }
        catch (Exception)
        {
        }
        finally
        {
            stream.Flush();
            stream.Position = @var;
        }
    }

    public virtual void First()
    {
        // frameChanged is raised only when the index actually moves; calling First again at index
        // 0 leaves it unchanged.
        if (this.currentIndex != 0)
        {
            this.frameChanged = true;
        }
        this.currentIndex = 0;
       
    }

    public virtual void Next()
    {
        int num = this.currentIndex;
        // Stops at the last frame. Example: with frameCount 3 and index 2, Next does nothing.
        if (num < (this.frameCount - 1))
        {
            this.currentIndex = num + 1;
            this.frameChanged = true;
        }
    }

    public virtual void Previous()
    {
        int num = this.currentIndex;
        if (num > 0)
        {
            this.currentIndex = num - 1;
            this.frameChanged = true;
        }
    }

    public virtual void Last()
    {
        // With frameCount 1, num is 0, so Last on a single-frame source never flags a change.
        int num = this.frameCount - 1;
        if (this.currentIndex != num)
        {
            this.frameChanged = true;
        }
        this.currentIndex = num;
    }

    public virtual void LockWrite()
    {
        this.sync.LockWrite();
    }

    public virtual void UnlockWrite()
    {
        this.sync.UnlockWrite();
    }

    public virtual void Lock()
    {
        this.sync.Lock();
    }

    public virtual void Unlock()
    {
        this.sync.Unlock();
    }

    /// <summary>
    /// Marshals the bool result as a single byte for native callers.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool UpdateBackBuffer(byte[] data, int channels, int datatype)
    {
        return this.sync.UpdateBackBuffer(data, channels, datatype);
    }

    public virtual void Swap()
    {
        try
        {
            // sync.Swap hands back the bytes that become current. They are loaded under the write
            // lock, which the finally block releases.
            byte[] imgdata = this.sync.Swap();
            this.sync.LockWrite();
            this.Load(imgdata, 0, imgdata.Length);
        }
        finally
        {
            this.sync.UnlockWrite();
        }
    }

    public virtual void Extract(Marks[] marks, int selectedmark, PresetSettings settings, Stream streamDest, Action<Progress> progressaction, Rectangle interval)
    {

    }

    public virtual void Extract(Marks[] marks, int selectedmark, PresetSettings settings, Stream streamDest, Action<Progress> progressaction)
    {

    }

    

    public virtual void CancelSavingOperation()
    {

    }

    public virtual event EventHandler<EventArgs> _Deleted
    {
        // Synchronized locks on this instance, so concurrent add and remove calls cannot lose a
        // subscriber. Combine and Remove build new delegate objects each time.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.deleted = (EventHandler<EventArgs>)Delegate.Combine(this.deleted, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.deleted = (EventHandler<EventArgs>)Delegate.Remove(this.deleted, value);
        }
    }

    protected virtual void OnDeleted(object sender, EventArgs e)
    {
        // Copying the field first means a subscriber removed on another thread after the null
        // check cannot cause a null call.
        EventHandler<EventArgs> handler = this.deleted;
        if (handler != null)
        {
            handler(sender, e);
        }
    }

    event EventHandler<EventArgs> IFormat.AvailableUnitMayHaveChanged
    {
        // Subscriptions are discarded, so handlers attached through IFormat are never called.
        add { }
        remove { }
    }

    public virtual int SelectedIndex
    {
        get
        {

            return this.currentIndex;

        }
        set
        {

            // An out-of-range value or the current index is ignored without error. Example: with
            // frameCount 5, setting 5 or -1 changes nothing.
            if (((value >= 0) && (value < this.frameCount)) && (this.currentIndex != value))
            {
                this.currentIndex = value;

                this.frameChanged = true;
            }

        }
    }

    public virtual int Count
    {
        get
        {

            return this.frameCount;

        }

    }

    public virtual int SelectedChannelIndex
    {
        get
        {
            // The base class exposes a single channel; the setter ignores its value.
            return 0;
        }
        set
        {
        }
    }

    public virtual LoadParameters LoadParameters
    {
        get
        {
            return default(LoadParameters);
        }
        set
        {
        }
    }

    public virtual string DeletedText
    {
        get
        {

            return string.Empty;
        }
    }

    public virtual bool UseIRIGBTime
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get { return false; }
        [param: MarshalAs(UnmanagedType.U1)]
        set { }
    }

    public virtual void LoadMetaData(IFrame @frame, LoadParameters filter)
    {
        return;
    }

    public virtual void LoadMetaData(IFrame @frame)
    {
        return;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose7([MarshalAs(UnmanagedType.U1)] bool last)
    {
        // Both branches end in Release, because Destroy only calls Release.
        if (last)
        {
            Destroy();
        }
        else
        {
            Release();
        }
    }

    public void Dispose()
    {
        Dispose7(true);
        // Disposal already released resources, so finalization is skipped.
        GC.SuppressFinalize(this);
    }
    #endregion

}
