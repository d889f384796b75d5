using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Valvobex.Reporting.Common.Helpers.COM
{
    /// <summary>
    /// COM IPersist, declared by its standard interface id so the runtime can cast COM objects to
    /// it.
    /// </summary>
    [ComImport]
    [Guid("0000010c-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPersist
    {
        void GetClassID(out Guid pClassID);
    }

    /// <summary>
    /// COM IPersistStreamInit; methods must stay in vtable order, since COM binds by slot position,
    /// not by name.
    /// </summary>
    [ComImport]
    [Guid("7FD52380-4E07-101B-AE2D-08002B2EC713")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IPersistStreamInit
    { 
        int GetClassID(out Guid pClassID);
        int IsDirty(); 
        void Load([In] IStream pstm);
        void Save([In] IStream pstm, [In] int fClearDirty);
        void GetSizeMax([Out] ulong[] pcbSize); 
        void InitNew(); 
    }
     

    /// <summary>
    /// COM IPersistStream; interop does not place inherited IPersist methods in the vtable, so
    /// GetClassID is declared again here and all methods follow in vtable order.
    /// </summary>
    [ComImport]
    [Guid("00000109-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPersistStream : IPersist
    {
        new void GetClassID(out Guid pClassID);
        /// <summary>
        /// PreserveSig returns the raw HRESULT, as IsDirty reports its answer through success codes
        /// instead of throwing.
        /// </summary>
        [PreserveSig]
        int IsDirty();
        void Load([In] IStream pStm);
        void Save([In] IStream pStm, [In, MarshalAs(UnmanagedType.Bool)] bool fClearDirty);
        void GetSizeMax(out long pcbSize);
    }

}
