/*
 * Managed signatures for the callbacks the native camera-update engine invokes. Each uses the
 * Cdecl convention and receives the registration context pointer first. String arguments are
 * marshalled as ANSI strings. A delegate passed to native code must stay referenced for as long as
 * the engine may call it, or the garbage collector can reclaim it.
 */
using System;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.Net.CameraUpdate
{
    // Callbacks the engine calls; the first argument is the context pointer given at registration.

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void StatusLogCallbackFunc(IntPtr obj, StatusLogMessages id, [MarshalAs(UnmanagedType.LPStr)] string msg, [MarshalAs(UnmanagedType.LPStr)] string param);

    /// <summary>
    /// Reports progress through two engine-defined parameters and the current position.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ProgressCallbackFunc(IntPtr obj, int param1, int param2, int current);

    /// <summary>
    /// The int returned is the host's answer to the event, of the kind that result names.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int FIFEngineEventCallbackFunc(IntPtr obj, [MarshalAs(UnmanagedType.LPStr)] string msg, FIFEngineEvents ev, FIFEngineEventsResult result);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void StateChangedCallbackFunc(IntPtr obj, States oldState, States newState);

    /// <summary>
    /// exitCode is OK (0) on success.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ExecutionCompleteCallbackFunc(IntPtr obj, ReturnCode exitCode);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandResponseCallbackFunc(IntPtr obj, [MarshalAs(UnmanagedType.LPStr)] string response);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CurrentOperationCallbackFunc(IntPtr obj, Operation currentOperation, [MarshalAs(UnmanagedType.LPStr)] string param);

    /// <summary>
    /// Reports the position of the command being executed out of max.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandIndexChangedCallbackFunc(IntPtr obj, int max, int current);
}
