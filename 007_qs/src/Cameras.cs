/*
 * Managed wrapper around a native camera session. Each query or command first checks for a native
 * camera pointer and then calls into NativeMethods. The constructor wraps
 * UnmanagedNetMessageCallback in a ChangeCallback delegate held by a GCHandle, and native status
 * reports arrive through it as ValueChanged events. Cleanup calls Disconnect when disposing and
 * then releases that handle. Event subscription is synchronized, and handlers run on the thread
 * that native code uses for the callback.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Defines the function prototypes used for callbacks from native code
public unsafe delegate void BufferCallback(NativeBuffer* buffer);
public unsafe delegate void ProcessCallback(tImageCallbackInfo* callbackData, void* data);
/// <summary>
/// ChangeCallback carries a status code and an optional NativeBuffer holding text.
/// UnmanagedNetMessageCallback in both NativeSession and NativeEngine matches this signature.
/// </summary>
public unsafe delegate void ChangeCallback(int type, NativeBuffer* callbackData, void* data);

/// <summary>
/// Native string buffer
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct NativeBuffer
{
    /// <summary>
    /// The int fields at bytes 16 and 20 of target are zeroed before Buffer_Tidy, so tidying sees
    /// them as zero rather than whatever target held. Buffer_Assign then copies from source with a
    /// start of 0 and uint.MaxValue as the count argument.
    /// </summary>
    public static unsafe void CopyFrom(NativeBuffer* target, NativeBuffer* source)
    {
        *(int*)((byte*)target + 16) = 0;
        *(int*)((byte*)target + 20) = 0;
        NativeMethods.Buffer_Tidy(target, false, 0u);
        NativeMethods.Buffer_Assign(target, source, 0u, uint.MaxValue);
    }

    /// <summary>
    /// Initialize passes true to Buffer_Tidy, where CopyFrom passes false.
    /// </summary>
    public static unsafe void Initialize(NativeBuffer* target)
    {
        NativeMethods.Buffer_Tidy(target, true, 0u);
    }
}

/// <summary>
/// Session with a native device
/// </summary>
public partial class NativeSession : IDisposable
{
    // References to the registered event handlers
    private EventHandler<ElementEventArgs> elementDeletedHandler;
    private EventHandler<DataReceivedEventArgs> dataReceivedHandler;
    private EventHandler<ValueChangedEventArgs> valueChangedHandler;

    // Registered native callbacks
    private BufferCallback onBuffer;
    private GCHandle onBufferHandle;
    private ProcessCallback onProcess;
    private GCHandle onProcessHandle;
    private ChangeCallback onChange;
    private GCHandle onChangeHandle;
    private bool isDisposed;
    /// <summary>
    /// A null pointer means no session. The guarded methods test it before any native call.
    /// </summary>
    private unsafe cCamera* m_nativeCamera;
    private byte[] buffer;
    private ProfileData profile;
    private EncodingSettings settings;

    public unsafe NativeSession()
    {
        isDisposed = false;
        ChangeCallback callback = new ChangeCallback(this.UnmanagedNetMessageCallback);
        this.onChange = callback;
        // Prevent the delegate from being GC'd while there are outstanding references from native code.
        this.onChangeHandle = GCHandle.Alloc(callback);
    }

    public unsafe bool IsConnected()
    {
        if (m_nativeCamera == null)
        {
            return false;
        }

        return NativeMethods.cCamera_IsConnected(m_nativeCamera);
    }

    /// <exception cref="InvalidOperationException">Not connected</exception>
    public unsafe void Flush()
    {
        if (m_nativeCamera == null)
        {
            throw new System.InvalidOperationException("Not connected");
        }

        NativeMethods.cCamera_Flush(m_nativeCamera);
    }

    /// <exception cref="InvalidOperationException">Not connected</exception>
    public unsafe void Reset()
    {
        if (m_nativeCamera == null)
        {
            throw new System.InvalidOperationException("Not connected");
        }

        NativeMethods.cCamera_Reset(m_nativeCamera);
    }

    /// <summary>
    /// Unlike GetState and the other throwing methods, IsReady returns false when there is no
    /// camera. It checks connection first, so cCamera_IsReady is reached only for a connected
    /// camera.
    /// </summary>
    public unsafe bool IsReady()
    {
        if (m_nativeCamera == null || NativeMethods.cCamera_IsConnected(m_nativeCamera) == false)
        {
            return false;
        }

        return NativeMethods.cCamera_IsReady(m_nativeCamera);
    }

    /// <exception cref="InvalidOperationException">Not connected</exception>
    public unsafe int GetState()
    {
        if (m_nativeCamera == null)
        {
            throw new System.InvalidOperationException("Not connected");
        }
        return NativeMethods.cCamera_GetState(m_nativeCamera);
    }

    /// <exception cref="InvalidOperationException">Not connected</exception>
    public unsafe int GetCount()
    {
        if (m_nativeCamera == null)
        {
            throw new System.InvalidOperationException("Not connected");
        }
        return NativeMethods.cCamera_GetCount(m_nativeCamera);
    }

    /// <exception cref="InvalidOperationException">Not connected</exception>
    public unsafe void SetMode(int mode)
    {
        if (m_nativeCamera == null)
        {
            throw new System.InvalidOperationException("Not connected");
        }
        NativeMethods.cCamera_SetMode(m_nativeCamera, mode);
    }

    /// <exception cref="InvalidOperationException">Not connected</exception>
    public unsafe int GetMode()
    {
        if (m_nativeCamera == null)
        {
            throw new System.InvalidOperationException("Not connected");
        }
        return NativeMethods.cCamera_GetMode(m_nativeCamera);
    }

    /// <exception cref="InvalidOperationException">Not connected</exception>
    public unsafe void SetTimeout(int timeout)
    {
        if (m_nativeCamera == null)
        {
            throw new System.InvalidOperationException("Not connected");
        }
        NativeMethods.cCamera_SetTimeout(m_nativeCamera, timeout);
    }

    public unsafe bool HasData()
    {
        return NativeMethods.cCamera_HasData(m_nativeCamera);
    }

    public event EventHandler<ElementEventArgs> ElementDeleted
    {
        // Synchronized accessors lock on this instance, so two threads adding or removing handlers
        // at once cannot lose an update to the delegate field.
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            elementDeletedHandler += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            elementDeletedHandler -= value;
        }
    }

    protected void OnElementDeleted(object sender, ElementEventArgs eventArgs)
    {
        // The ?. operator reads the field once, so a handler removed on another thread just before
        // the call cannot cause a null reference here.
        elementDeletedHandler?.Invoke(sender, eventArgs);
    }

    public event EventHandler<DataReceivedEventArgs> DataReceived
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            dataReceivedHandler += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            dataReceivedHandler -= value;
        }
    }

    protected void OnDataReceived(object sender, DataReceivedEventArgs eventArgs)
    {
        dataReceivedHandler?.Invoke(sender, eventArgs);
    }

    public event EventHandler<ValueChangedEventArgs> ValueChanged
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            valueChangedHandler += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            valueChangedHandler -= value;
        }
    }

    protected void OnValueChanged(object sender, ValueChangedEventArgs eventArgs)
    {
        valueChangedHandler?.Invoke(sender, eventArgs);
    }

    /// <summary>
    /// Function invoked by callbacks from native code with a status code and message
    /// </summary>
    private unsafe void UnmanagedNetMessageCallback(int type, NativeBuffer* callbackData, void* UserContext)
    {
        ValueChangedEventArgs eventArgs = new ValueChangedEventArgs();
        eventArgs.StatusCode = type;
        // When callbackData is null, Text stays null and handlers get only the status code.
        if (callbackData != null)
        {
            sbyte* text;
            // When the uint at byte 20 is 16 or more, the first field is taken as a pointer to the
            // characters; otherwise the characters are read in place from the start of the struct.
            // For example, a value of 10 reads inline and a value of 40 follows the pointer.
            if (16u <= *(uint*)((byte*)callbackData + 20))
            {
                text = *(sbyte**)callbackData;
            }
            else
            {
                text = (sbyte*)callbackData;
            }
            // The string is built from bytes up to the first zero byte at the chosen address.
            eventArgs.Text = new String(text);
        }

        // Invoke registered event handler
        valueChangedHandler?.Invoke(this, eventArgs);
    }

    /// <summary>
    /// isDisposed is set only on the disposing path. A false call releases the handle but leaves
    /// the flag unset. Because the handle release checks IsAllocated and onChange is then nulled, a
    /// later call does not free it twice.
    /// </summary>
    private void Cleanup(bool disposing)
    {
        if (isDisposed)
        {
            return;
        }
        if (disposing)
        {
            this.Disconnect();
            isDisposed = true;
        }
        if (this.onChange != null)
        {
            // Free the GCHandle only after all of the native methods that can reference it have been torn down.
            if (this.onChangeHandle.IsAllocated)
            {
                this.onChangeHandle.Free();
            }
            // Let the GC know that nothing is referencing this anymore.
            this.onChange = null;
        }
    }

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose5(bool disposing)
    {
        // With true, Cleanup disconnects and then releases the callback handle. With false, it
        // only releases the handle and does not call Disconnect.
        if (disposing)
        {
            this.Cleanup(true);
            GC.SuppressFinalize(this);
        }
        else
        {
            this.Cleanup(false);
        }
    }

    public void Dispose()
    {
        // Repeated calls are harmless because Cleanup returns early once isDisposed is set.
        this.Dispose5(true);
        GC.SuppressFinalize(this);
    }
}
