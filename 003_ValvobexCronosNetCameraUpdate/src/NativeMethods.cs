/*
 * Declares the P/Invoke surface of the native update engine, all in one DLL and all using the
 * Cdecl convention. Create yields a handle that almost every other call takes as its first
 * argument, and Destroy ends it. Register/UnRegister pairs hand managed delegates to native code
 * as callbacks. Query functions either return a value directly or fill a caller-supplied
 * StringBuilder whose length is passed alongside it, while the remaining calls start work or set
 * options on the handle.
 */
using System;
using System.Security;
using System.Text;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.Net.CameraUpdate
{
    /// <summary>
    /// This implements dllimports that are needed in interop process.
    /// </summary>
    public class NativeMethods
    {
        /// <summary>
        /// argc is passed as the element count for argv, and SizeParamIndex = 0 names it as the
        /// array's size. Each string crosses as a null-terminated ANSI char pointer, so for new[] {
        /// "app", "/q" } argc is 2.
        /// </summary>
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern SafeFIFHandle Create(Int32 argc, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 0)] String[] argv);

        /// <summary>
        /// Takes a raw IntPtr instead of SafeFIFHandle, making it the one entry point that is
        /// called with the bare native pointer.
        /// </summary>
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Destroy(IntPtr h);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RegisterProgressCallback(SafeFIFHandle h, ProgressCallbackFunc Callback, IntPtr @object);

        /// <summary>
        /// Mirrors RegisterProgressCallback's parameters. The same pairing of a register call and
        /// an unregister call with identical argument types repeats for each callback kind below.
        /// </summary>
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void UnRegisterProgressCallback(SafeFIFHandle h, ProgressCallbackFunc Callback, IntPtr @object);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RegisterStatusLogCallback(SafeFIFHandle h, StatusLogCallbackFunc Callback, IntPtr @object);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void UnRegisterStatusLogCallback(SafeFIFHandle h, StatusLogCallbackFunc Callback, IntPtr @object);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RegisterTelnetEventCallback(SafeFIFHandle h, TelnetEventCallbackFunc Callback, IntPtr @object);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void UnRegisterTelnetEventCallback(SafeFIFHandle h, TelnetEventCallbackFunc Callback, IntPtr @object);
        
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RegisterFIFEngineEventCallback(SafeFIFHandle h, FIFEngineEventCallbackFunc Callback, IntPtr @object);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void UnRegisterFIFEngineEventCallback(SafeFIFHandle h, FIFEngineEventCallbackFunc Callback, IntPtr @object);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RegisterStateChangedCallback(SafeFIFHandle h, StateChangedCallbackFunc Callback, IntPtr @object);
        
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void UnRegisterStateChangedCallback(SafeFIFHandle h, StateChangedCallbackFunc Callback, IntPtr @object);
        
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RegisterExecutionCompleteCallback(SafeFIFHandle h, ExecutionCompleteCallbackFunc Callback, IntPtr @object);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void UnRegisterExecutionCompleteCallback(SafeFIFHandle h, ExecutionCompleteCallbackFunc Callback, IntPtr @object);

        /// <summary>
        /// Declared ahead of its register counterpart; declaration order has no effect, since each
        /// entry point is bound by its method name.
        /// </summary>
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void UnRegisterCommandResponseCallback(SafeFIFHandle h, CommandResponseCallbackFunc Callback, IntPtr @object);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RegisterCommandResponseCallback(SafeFIFHandle h, CommandResponseCallbackFunc Callback, IntPtr @object);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void UnRegisterCommandIndexChangedCallback(SafeFIFHandle h, CommandIndexChangedCallbackFunc Callback, IntPtr @object);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RegisterCommandIndexChangedCallback(SafeFIFHandle h, CommandIndexChangedCallbackFunc Callback, IntPtr @object);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RegisterCurrentOperationCallback(SafeFIFHandle h, CurrentOperationCallbackFunc Callback, IntPtr @object);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void UnRegisterCurrentOperationCallback(SafeFIFHandle h, CurrentOperationCallbackFunc Callback, IntPtr @object);

        /// <summary>
        /// The explicit LPStr overrides CharSet.Auto for this parameter, so the file name is sent
        /// as a null-terminated ANSI string, and characters outside the current ANSI code page are
        /// converted lossily. The ReturnCode enum is read back from its underlying integer.
        /// </summary>
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern ReturnCode Open(SafeFIFHandle h, [In, MarshalAs(UnmanagedType.LPStr)] String fileName);

        /// <summary>
        /// The engine's state comes back as a States value, read from the enum's underlying integer
        /// type.
        /// </summary>
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern States GetCurrentState(SafeFIFHandle h);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Execute(SafeFIFHandle h);

        /// <summary>
        /// The count is an unsigned 32-bit value matching the UInt32 index taken by
        /// GetFileListItem, so a caller can walk indices from 0 to count - 1. A count of 0 means no
        /// item is fetched.
        /// </summary>
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U4)]
        public static extern UInt32 GetFileListSize(SafeFIFHandle h);
        
        /// <summary>
        /// Writes the item into lpBuffer. nBufferLength tells native code how much room there is,
        /// so it must not exceed the StringBuilder's capacity; for example, pass new
        /// StringBuilder(260) with 260. The builder is marshaled as an ANSI buffer despite
        /// CharSet.Auto because of the LPStr attribute.
        /// </summary>
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFileListItem(SafeFIFHandle h, [MarshalAs(UnmanagedType.U4)] UInt32 index, [MarshalAs(UnmanagedType.LPStr)] StringBuilder lpBuffer, [MarshalAs(UnmanagedType.U4)] UInt32 nBufferLength);

        /// <summary>
        /// Follows the same count-then-index pattern as the file list and pairs with
        /// GetCommandListItem.
        /// </summary>
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U4)]
        public static extern UInt32 GetCommandListSize(SafeFIFHandle h);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetCommandListItem(SafeFIFHandle h, [MarshalAs(UnmanagedType.U4)] UInt32 index, [MarshalAs(UnmanagedType.LPStr)] StringBuilder lpBuffer, [MarshalAs(UnmanagedType.U4)] UInt32 nBufferLength);

        /// <summary>
        /// Unlike Open, this returns a plain Int32 rather than a ReturnCode.
        /// </summary>
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 GetOpenStatus(SafeFIFHandle h);

        /// <summary>
        /// Uses the same buffer-and-length convention as GetFileListItem, and the later getters
        /// that take a StringBuilder follow it too.
        /// </summary>
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetConnectionString(SafeFIFHandle h, [MarshalAs(UnmanagedType.LPStr)] StringBuilder lpBuffer, [MarshalAs(UnmanagedType.U4)] UInt32 nBufferLength);

        /// <summary>
        /// The connection text is sent as an ANSI string through the LPStr override, like the other
        /// string inputs.
        /// </summary>
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetConnectionString(SafeFIFHandle h, [In, MarshalAs(UnmanagedType.LPStr)] String ipAddress);
        
        /// <summary>
        /// UnmanagedType.I1 reads a one-byte bool. Without it, the default Boolean return
        /// marshaling would read a four-byte Win32 BOOL. IsQuiet, IsUpdateMode and IsMinimized use
        /// the same attribute.
        /// </summary>
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern Boolean HasConnection(SafeFIFHandle h);

        /// <summary>
        /// Takes an input file name only; CreateBackupFileName is the call that fills a buffer with
        /// a name.
        /// </summary>
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Backup(SafeFIFHandle h, [In, MarshalAs(UnmanagedType.LPStr)] String fileName);

        /// <summary>
        /// Returns nothing and takes no buffer, so whatever it produces is not delivered through
        /// this call's signature.
        /// </summary>
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetVersions(SafeFIFHandle h);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void CreateBackupFileName(SafeFIFHandle h, [MarshalAs(UnmanagedType.LPStr)] StringBuilder lpBuffer, [MarshalAs(UnmanagedType.U4)] UInt32 nBufferLength);

        /// <summary>
        /// bUseTempCashe is marshaled as a single byte through I1, together with the usual buffer
        /// and its length.
        /// </summary>
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetRootFolder(SafeFIFHandle h, [MarshalAs(UnmanagedType.LPStr)] StringBuilder lpBuffer, [MarshalAs(UnmanagedType.U4)] UInt32 nBufferLength, [MarshalAs(UnmanagedType.I1)] Boolean bUseTempCashe);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern Boolean IsQuiet(SafeFIFHandle h);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern Boolean IsUpdateMode(SafeFIFHandle h);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern Boolean IsMinimized(SafeFIFHandle h);

        /// <summary>
        /// force carries no MarshalAs, so it is marshaled as the default four-byte Win32 BOOL,
        /// unlike the one-byte I1 flag of GetRootFolder.
        /// </summary>
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetForceGetHwTypeExe(SafeFIFHandle h, Boolean force);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetFIFCommandFileName(SafeFIFHandle h, [MarshalAs(UnmanagedType.LPStr)] StringBuilder lpBuffer, [MarshalAs(UnmanagedType.U4)] UInt32 nBufferLength);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetLogFileName(SafeFIFHandle h, [MarshalAs(UnmanagedType.LPStr)] StringBuilder lpBuffer, [MarshalAs(UnmanagedType.U4)] UInt32 nBufferLength);

        /// <summary>
        /// command is passed in as an ANSI string, and the resource text comes back in lpBuffer,
        /// bounded by nBufferLength.
        /// </summary>
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetResource(SafeFIFHandle h, [In, MarshalAs(UnmanagedType.LPStr)] String command, [MarshalAs(UnmanagedType.LPStr)] StringBuilder lpBuffer, [MarshalAs(UnmanagedType.U4)] UInt32 nBufferLength);

        /// <summary>
        /// Like GetVersions, it has no return value and no output buffer.
        /// </summary>
        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetKitCRC(SafeFIFHandle h);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetSessionSaveFilePath(SafeFIFHandle h, [MarshalAs(UnmanagedType.LPStr)] StringBuilder lpBuffer, [MarshalAs(UnmanagedType.U4)] UInt32 nBufferLength);

        [DllImport("Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetSessionRootPath(SafeFIFHandle h, [MarshalAs(UnmanagedType.LPStr)] StringBuilder lpBuffer, [MarshalAs(UnmanagedType.U4)] UInt32 nBufferLength);
    }
}
