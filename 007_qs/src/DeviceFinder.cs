/*
 * Managed side of a native engine. Native code calls ProfileChangedCallback and
 * UnmanagedNetMessageCallback, which turn the callback data into ProfileEventArgs or
 * ValueChangedEventArgs. Both then invoke the registered handlers on the calling thread with this
 * engine as sender. Event accessors lock on the instance so that concurrent subscriptions do not
 * overwrite each other. Close shuts the native engine before releasing the GCHandles of the buffer
 * and event delegates, and Dispose7 routes disposal through Cleanup.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// BufferReceivedCallback and EventCallback are the signatures native code uses to report buffers
/// and profile events, each with a user context pointer.
/// </summary>
public unsafe delegate void BufferReceivedCallback(NativeBuffer* buffer, void* data);
public unsafe delegate void EventCallback(tProfileCallbackInfo* callbackData, void* data);

/// <summary>
/// Native engine raising profile, message and status events
/// </summary>
public partial class NativeEngine : IDisposable
{
    // References to the registered event handlers
    private EventHandler<ProfileEventArgs> profileChangedHandler;
    private EventHandler<MessageEventArgs> messageReceivedHandler;
    private EventHandler<ValueChangedEventArgs> valueChangedHandler;

    // Registered native callbacks
    private BufferReceivedCallback onBufferReceived;
    /// <summary>
    /// Each GCHandle is paired with the delegate field above it, and Close releases them together.
    /// Because a handle is freed only when IsAllocated and its delegate is then nulled, a repeated
    /// Close skips both.
    /// </summary>
    private GCHandle onBufferReceivedHandle;
    private EventCallback onEvent;
    private GCHandle onEventHandle;
    private ChangeCallback onChange;
    private GCHandle onChangeHandle;
    private bool isDisposed;
    private unsafe cEngine* m_nativeEngine;

    /// <summary>
    /// Close leaves onChange and its handle alone, so the status callback stays registered after
    /// Close.
    /// </summary>
    public unsafe void Close()
    {
        NativeMethods.cEngine_Close(m_nativeEngine);
        if (this.onBufferReceived != null)
        {
            // Free the GCHandle only after all of the native methods that can reference it have been torn down.
            if (this.onBufferReceivedHandle.IsAllocated)
            {
                this.onBufferReceivedHandle.Free();
            }
            this.onBufferReceived = null;
        }
        if (this.onEvent != null)
        {
            if (this.onEventHandle.IsAllocated)
            {
                this.onEventHandle.Free();
            }
            this.onEvent = null;
        }
    }

    public event EventHandler<ProfileEventArgs> ProfileChanged
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            profileChangedHandler += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            profileChangedHandler -= value;
        }
    }

    protected void OnProfileChanged(object sender, ProfileEventArgs eventArgs)
    {
        profileChangedHandler?.Invoke(sender, eventArgs);
    }

    public event EventHandler<MessageEventArgs> MessageReceived
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            messageReceivedHandler += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            messageReceivedHandler -= value;
        }
    }

    protected void OnMessageReceived(object sender, MessageEventArgs eventArgs)
    {
        messageReceivedHandler?.Invoke(sender, eventArgs);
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
    /// Function invoked by callbacks from native code when a profile changes
    /// </summary>
    private unsafe void ProfileChangedCallback(tProfileCallbackInfo* callbackData, void* UserContext)
    {
        ProfileData profile = NativeMethods.CreateProfileData(callbackData);
        // A null result from CreateProfileData is dropped without raising ProfileChanged, so
        // subscribers never receive a null profile.
        if (profile != null)
        {
            ProfileEventArgs eventArgs = new ProfileEventArgs(profile);

            // Invoke registered event handler
            profileChangedHandler?.Invoke(this, eventArgs);
        }
    }

    /// <summary>
    /// Function invoked by callbacks from native code with a status code and message
    /// </summary>
    private unsafe void UnmanagedNetMessageCallback(int type, NativeBuffer* callbackData, void* UserContext)
    {
        ValueChangedEventArgs eventArgs = new ValueChangedEventArgs();
        eventArgs.StatusCode = type;
        // When callbackData is null, handlers get only the status code.
        if (callbackData != null)
        {
            sbyte* text;
            // This reads the string the same way NativeSession does: the uint at byte 20 chooses
            // between following the pointer in the first field (16 or more) and reading the
            // characters inline.
            if (16u <= *(uint*)((byte*)callbackData + 20))
            {
                text = *(sbyte**)callbackData;
            }
            else
            {
                text = (sbyte*)callbackData;
            }
            eventArgs.Text = new String(text);
        }

        // Invoke registered event handler
        valueChangedHandler?.Invoke(this, eventArgs);
    }

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose7(bool disposing)
    {
        // Both branches delegate to Cleanup. Only the disposing branch also suppresses
        // finalization.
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
        this.Dispose7(true);
        GC.SuppressFinalize(this);
    }
}
