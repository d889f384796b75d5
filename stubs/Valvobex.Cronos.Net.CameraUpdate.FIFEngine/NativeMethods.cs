// Stand-in for the DllImport entry points of the native engine
// Valvobex.Cronos.Net.CameraUpdate.FIFEngine.dll (003's src/NativeMethods.cs, left out of the
// build). Same signatures for every entry point FIFEngine calls; each forwards to the managed
// FIFEngineStandIn behind the handle.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Valvobex.Cronos.Net.CameraUpdate
{
    public class NativeMethods
    {
        private static FIFEngineStandIn E(SafeFIFHandle h)
        {
            return (FIFEngineStandIn)GCHandle.FromIntPtr(h.DangerousGetHandle()).Target;
        }

        private static void Put(StringBuilder lpBuffer, uint nBufferLength, string value)
        {
            value = value ?? string.Empty;
            lpBuffer.Length = 0;
            lpBuffer.Append(value.Length < nBufferLength ? value : value.Substring(0, (int)nBufferLength - 1));
        }

        public static SafeFIFHandle Create(Int32 argc, String[] argv)
        {
            var engine = new FIFEngineStandIn(argv);
            return new SafeFIFHandle(GCHandle.ToIntPtr(GCHandle.Alloc(engine)));
        }

        public static void Destroy(IntPtr h)
        {
            GCHandle handle = GCHandle.FromIntPtr(h);
            ((FIFEngineStandIn)handle.Target).Destroy();
            handle.Free();
        }

        public static void RegisterProgressCallback(SafeFIFHandle h, ProgressCallbackFunc Callback, IntPtr @object) { E(h).Register(Callback, @object); }
        public static void UnRegisterProgressCallback(SafeFIFHandle h, ProgressCallbackFunc Callback, IntPtr @object) { E(h).UnRegister(Callback); }
        public static void RegisterStatusLogCallback(SafeFIFHandle h, StatusLogCallbackFunc Callback, IntPtr @object) { E(h).Register(Callback, @object); }
        public static void UnRegisterStatusLogCallback(SafeFIFHandle h, StatusLogCallbackFunc Callback, IntPtr @object) { E(h).UnRegister(Callback); }
        public static void RegisterFIFEngineEventCallback(SafeFIFHandle h, FIFEngineEventCallbackFunc Callback, IntPtr @object) { E(h).Register(Callback, @object); }
        public static void UnRegisterFIFEngineEventCallback(SafeFIFHandle h, FIFEngineEventCallbackFunc Callback, IntPtr @object) { E(h).UnRegister(Callback); }
        public static void RegisterStateChangedCallback(SafeFIFHandle h, StateChangedCallbackFunc Callback, IntPtr @object) { E(h).Register(Callback, @object); }
        public static void UnRegisterStateChangedCallback(SafeFIFHandle h, StateChangedCallbackFunc Callback, IntPtr @object) { E(h).UnRegister(Callback); }
        public static void RegisterExecutionCompleteCallback(SafeFIFHandle h, ExecutionCompleteCallbackFunc Callback, IntPtr @object) { E(h).Register(Callback, @object); }
        public static void UnRegisterExecutionCompleteCallback(SafeFIFHandle h, ExecutionCompleteCallbackFunc Callback, IntPtr @object) { E(h).UnRegister(Callback); }
        public static void RegisterCommandResponseCallback(SafeFIFHandle h, CommandResponseCallbackFunc Callback, IntPtr @object) { E(h).Register(Callback, @object); }
        public static void UnRegisterCommandResponseCallback(SafeFIFHandle h, CommandResponseCallbackFunc Callback, IntPtr @object) { E(h).UnRegister(Callback); }
        public static void RegisterCommandIndexChangedCallback(SafeFIFHandle h, CommandIndexChangedCallbackFunc Callback, IntPtr @object) { E(h).Register(Callback, @object); }
        public static void UnRegisterCommandIndexChangedCallback(SafeFIFHandle h, CommandIndexChangedCallbackFunc Callback, IntPtr @object) { E(h).UnRegister(Callback); }
        public static void RegisterCurrentOperationCallback(SafeFIFHandle h, CurrentOperationCallbackFunc Callback, IntPtr @object) { E(h).Register(Callback, @object); }
        public static void UnRegisterCurrentOperationCallback(SafeFIFHandle h, CurrentOperationCallbackFunc Callback, IntPtr @object) { E(h).UnRegister(Callback); }

        public static ReturnCode Open(SafeFIFHandle h, String fileName) { return E(h).Open(fileName); }
        public static States GetCurrentState(SafeFIFHandle h) { return E(h).State; }
        public static void Execute(SafeFIFHandle h) { E(h).Execute(); }
        public static UInt32 GetFileListSize(SafeFIFHandle h) { return (uint)E(h).Files.Count; }
        public static void GetFileListItem(SafeFIFHandle h, UInt32 index, StringBuilder lpBuffer, UInt32 nBufferLength) { Put(lpBuffer, nBufferLength, E(h).Files[(int)index]); }
        public static UInt32 GetCommandListSize(SafeFIFHandle h) { return (uint)E(h).Commands.Count; }
        public static void GetCommandListItem(SafeFIFHandle h, UInt32 index, StringBuilder lpBuffer, UInt32 nBufferLength) { Put(lpBuffer, nBufferLength, E(h).Commands[(int)index]); }
        public static Int32 GetOpenStatus(SafeFIFHandle h) { return (int)E(h).OpenStatus; }
        public static void GetConnectionString(SafeFIFHandle h, StringBuilder lpBuffer, UInt32 nBufferLength) { Put(lpBuffer, nBufferLength, E(h).ConnectionString); }
        public static void SetConnectionString(SafeFIFHandle h, String ipAddress) { E(h).ConnectionString = ipAddress; }
        public static void Backup(SafeFIFHandle h, String fileName) { E(h).Backup(fileName); }
        public static void GetVersions(SafeFIFHandle h) { E(h).Request = FIFEngineStandIn.Requests.Versions; }
        public static void CreateBackupFileName(SafeFIFHandle h, StringBuilder lpBuffer, UInt32 nBufferLength) { Put(lpBuffer, nBufferLength, E(h).BackupFileName); }
        public static void SetForceGetHwTypeExe(SafeFIFHandle h, Boolean force) { E(h).ForceGetHwTypeExe = force; }
        public static void GetFIFCommandFileName(SafeFIFHandle h, StringBuilder lpBuffer, UInt32 nBufferLength) { Put(lpBuffer, nBufferLength, E(h).FifPath); }
        public static void GetLogFileName(SafeFIFHandle h, StringBuilder lpBuffer, UInt32 nBufferLength) { Put(lpBuffer, nBufferLength, E(h).LogFile); }
        public static void GetResource(SafeFIFHandle h, String command, StringBuilder lpBuffer, UInt32 nBufferLength) { Put(lpBuffer, nBufferLength, E(h).GetResource(command)); }
        public static void GetKitCRC(SafeFIFHandle h) { E(h).Request = FIFEngineStandIn.Requests.KitCrc; }
        public static void GetSessionSaveFilePath(SafeFIFHandle h, StringBuilder lpBuffer, UInt32 nBufferLength) { Put(lpBuffer, nBufferLength, E(h).SessionSavePath); }
        public static void GetSessionRootPath(SafeFIFHandle h, StringBuilder lpBuffer, UInt32 nBufferLength) { Put(lpBuffer, nBufferLength, E(h).SessionRootPath); }
    }

    // Stand-in side of the engine handle: the native Create would hand the pointer to the marshaler.
    public partial class SafeFIFHandle
    {
        internal SafeFIFHandle(IntPtr engine) : this()
        {
            SetHandle(engine);
        }
    }
}
