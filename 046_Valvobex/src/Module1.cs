/*
 * Declares native entry points for C runtime, Win32 resource, text and GDI calls, plus image,
 * sequence and EXIF routines, and builds managed helpers on them. The allocation helpers share one
 * pattern: a count whose byte size would pass a ulong calls rq, sizes of 4096 bytes or more go to
 * rr, other non-zero sizes go to @new, and zero returns null. A reference-counted lock object is
 * reached through a GCHandle. InitializeLanguageSupport increments ni; OnDomainUnload and
 * CleanupAfterFailure decrement it, run the app exit callback, and call aez only when it reaches
 * zero. Load-failure text sits in a GCHandle at the start of b.LanguageSupport.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Text;
using System.Threading;

internal partial class Module1
{
/// <summary>
/// End of the app-domain exit list. _initatexit_app_domain sets it equal to the begin pointer, so
/// the list starts empty. FixedAddressValueType keeps the field at one address, so native code can
/// hold a pointer to it.
/// </summary>
[FixedAddressValueType]
internal static unsafe delegate*<void>* __onexitend_app_domain;

/// <summary>
/// Raw form of the GCHandle for the lock object. GetLockHandle turns a non-null value back into a
/// GCHandle. SetLockObject zeroes it before it passes the new object to adl.
/// </summary>
[FixedAddressValueType]
internal static unsafe void* lockHandle;

/// <summary>
/// Number of outstanding lock references. AddLockReference resets it to 0 when it creates a new
/// lock object and then adds one. RemoveLockReference calls adn when the count drops back to 0.
/// </summary>
[FixedAddressValueType]
internal static int lockCount;

/// <summary>
/// Capacity of the app-domain exit list, counted in slots. It is set to 32 because 32 slots of 8
/// bytes fill the 256 bytes allocated for the list.
/// </summary>
[FixedAddressValueType]
internal static ulong __exit_list_size_app_domain;

/// <summary>
/// Start of the app-domain exit list. It holds the value EncodePointer returns, not a raw address,
/// so it must pass through DecodePointer before use.
/// </summary>
[FixedAddressValueType]
internal static unsafe delegate*<void>* __onexitbegin_app_domain;

/// <summary>
/// The first OnDomainUnload to pass its guard sets this to 1 through Interlocked.Exchange, so later
/// unload calls return at once. ClearExitStarted puts it back to 0.
/// </summary>
[FixedAddressValueType]
internal static int exitStarted;

/// <summary>
/// Progress of the per-process initialization stage. ResetPerProcessProgress puts it back to
/// NotStarted.
/// </summary>
[FixedAddressValueType]
internal static b.Progress perProcessProgress;

/// <summary>
/// Progress of the per-app-domain initialization stage. ResetPerAppDomainProgress puts it back to
/// NotStarted.
/// </summary>
[FixedAddressValueType]
internal static b.Progress perAppDomainProgress;

/// <summary>
/// While this is 0, OnDomainUnload does nothing, so an unload before initialization completes skips
/// all exit work. ClearModuleInitialized sets it back to 0.
/// </summary>
[FixedAddressValueType]
internal static int moduleInitialized;

/// <summary>
/// ClearInitializedFlag clears this flag; no method here sets it to true.
/// </summary>
[FixedAddressValueType]
internal static bool initializedFlag;

/// <summary>
/// Progress of the native initialization stage. ResetNativeProgress puts it back to NotStarted.
/// </summary>
[FixedAddressValueType]
internal static b.Progress nativeProgress;

/// <summary>
/// Progress of the vtable initialization stage. ResetVtablesProgress puts it back to NotStarted.
/// </summary>
[FixedAddressValueType]
internal static b.Progress vtablesProgress;

/// <summary>
/// Reverses EncodePointer within the same process. An exit-list pointer stored in encoded form must
/// pass through this before it can be dereferenced.
/// </summary>
[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
[SuppressUnmanagedCodeSecurity]
[System.Security.SecurityCritical]
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
public static extern unsafe void* DecodePointer([In] void* _Ptr);

/// <summary>
/// Returns an encoded form of a pointer that only DecodePointer in the same process turns back into
/// the address. _initatexit_m and _initatexit_app_domain store their list addresses this way.
/// </summary>
[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
[SuppressUnmanagedCodeSecurity]
[System.Security.SecurityCritical]
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
public static extern unsafe void* EncodePointer([In] void* _Ptr);

/// <summary>
/// Prepares a critical section for EnterCriticalSection and LeaveCriticalSection. spinCount sets
/// how long a contending thread spins before it blocks.
/// </summary>
[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int InitializeCriticalSectionEx([In] _RTL_CRITICAL_SECTION* criticalSection, [In] uint spinCount, [In] uint flags);

/// <summary>
/// Reports an invalid parameter to the C runtime and does not return to the caller.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void _invalid_parameter_noinfo_noreturn();

/// <summary>
/// Returns the default heap of the calling process.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void* GetProcessHeap();

/// <summary>
/// Releases a block obtained from malloc. A null pointer is accepted and does nothing.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void free([In] void* memory);

/// <summary>
/// Frees a local memory handle. It returns null on success and the handle itself on failure.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void* LocalFree([In] void* memory);

/// <summary>
/// Raises a native C++ exception described by throwInfo. Control does not come back to the caller.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void _CxxThrowException([In] void* exceptionObject, [In] _s__ThrowInfo* throwInfo);

/// <summary>
/// Returns the number of processors available. DetectMultipleProcessors compares the result with 1.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern int omp_get_num_procs();

/// <summary>
/// Destroys a private heap and returns nonzero on success.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int HeapDestroy([In] void* heap);

/// <summary>
/// Returns the address of the calling thread's errno. Writing through it, as CopyMemorySafe does,
/// sets the value that C code reads afterwards.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int* _errno();

/// <summary>
/// Returns the calling thread's last Win32 error code. Read it right after the failing call, before
/// another call overwrites it.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern uint GetLastError();

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void __ExceptionPtrDestroy([In] void* exceptionPtr);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void delete([In] void* memory, [In] ulong size);

/// <summary>
/// Reports an invalid parameter and, unlike the noreturn variant, can return. That is why
/// CopyMemorySafe still reaches its own return statements after calling it.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void _invalid_parameter_noinfo();

/// <summary>
/// Deletes a device context. A nonzero return means success.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int DeleteDC([In] HDC__* dc);

/// <summary>
/// Copies exception message data from source into destination. __std_exception_destroy releases
/// what the copy allocated.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void __std_exception_copy([In] __std_exception_data* source, [In] __std_exception_data* destination);

/// <summary>
/// Ends a GDI+ session, using the token returned when the session started.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void GdiplusShutdown([In] ulong token);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void __ExceptionPtrCopy([In] void* destination, [In] void* source);

/// <summary>
/// Each call must match an earlier EnterCriticalSection on the same thread.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void LeaveCriticalSection([In] _RTL_CRITICAL_SECTION* criticalSection);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void _com_issue_error([In] int hr);

/// <summary>
/// Blocks until the calling thread owns the section. A thread that already owns it can enter again,
/// but must then leave as many times as it entered.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void EnterCriticalSection([In] _RTL_CRITICAL_SECTION* criticalSection);

/// <summary>
/// Overload with a size. DeleteCm uses the overload below, which takes only the pointer.
/// </summary>
[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void DeleteArray([In] void* memory, [In] ulong size);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void DeleteArray([In] void* memory);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void __std_exception_destroy([In] __std_exception_data* data);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void RaiseError([In] sbyte* message);

/// <summary>
/// Returns null when no resource matches. GetStringResourceImage checks for that before going
/// further.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe HRSRC__* FindResourceW([In] HINSTANCE__* module, [In] char* name, [In] char* type);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe HINSTANCE__* GetResourceInstance([In] ATL.CAtlBaseModule* module, [In] int index);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe HRSRC__* FindResourceExW([In] HINSTANCE__* module, [In] char* name, [In] char* type, [In] ushort language);

/// <summary>
/// LoadResource, then LockResource, yields a pointer to the resource bytes, and SizeofResource
/// gives their length. The module handle must be the one the resource was found in.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void* LoadResource([In] HINSTANCE__* module, [In] HRSRC__* resource);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void* LockResource([In] void* resourceData);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe uint SizeofResource([In] HINSTANCE__* module, [In] HRSRC__* resource);

/// <summary>
/// With -1 as wideLength, the conversion runs through the terminating null and counts it. With 0 as
/// multiByteLength, it returns the required size without writing.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int WideCharToMultiByte([In] uint codePage, [In] uint flags, [In] char* wideText, [In] int wideLength, [In] sbyte* multiByteText, [In] int multiByteLength, [In] sbyte* defaultChar, [In][Out] int* usedDefaultChar);

/// <summary>
/// Copies count bytes and gives a correct result even when source and destination overlap.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void* memmove([In] void* destination, [In] void* source, [In] ulong count);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void TIFFClose([In] tiff* file);

/// <summary>
/// Returns a libtiff handle or null on failure. Each handle it returns must go to TIFFClose once.
/// </summary>
[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe tiff* TIFFOpen([In] sbyte* fileName, [In] sbyte* mode);

/// <summary>
/// Compares at most count bytes and stops early at a null byte in either string.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int strncmp([In] sbyte* first, [In] sbyte* second, [In] ulong count);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void __CxxUnregisterExceptionObject([In] void* storage, [In] int rethrow);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern int __CxxQueryExceptionSize();

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int __CxxDetectRethrow([In] void* exceptionPointers);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int __CxxRegisterExceptionObject([In] void* exceptionPointers, [In] void* storage);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int __CxxExceptionFilter([In] void* exceptionPointers, [In] void* type, [In][Out] int adjectives, [In][Out] void* buildObject);

/// <summary>
/// Allocation entry point that every array allocator here uses for non-zero sizes below 4096 bytes.
/// </summary>
[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void* @new([In] ulong size);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void* NewArray([In] ulong size);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe Valvobex.IRSdk.IO.IIO* GetFactoryInterface([In] Valvobex.IRSdk.IO.IRImageIOFactoryPtr* factory);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe Valvobex.IRSdk.IO.IRImageIOFactoryPtr* InitializeFactory([In] Valvobex.IRSdk.IO.IRImageIOFactoryPtr* factory);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void* __RTDynamicCast([In] void* obj, [In] int offset, [In] void* sourceType, [In] void* targetType, [In] int isReference);

/// <summary>
/// Copies at most count characters plus a terminator. destinationSize includes the terminator, and
/// the return is 0 on success.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int strncpy_s([In] sbyte* destination, [In] ulong destinationSize, [In] sbyte* source, [In] ulong count);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe Valvobex.IRSdk.IO.IIO* GetFactory2Interface([In] Valvobex.IRSdk.IO.IRImageIOFactoryPtr2* factory);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe Valvobex.IRSdk.IO.IRImageIOFactoryPtr2* InitializeFactory2([In] Valvobex.IRSdk.IO.IRImageIOFactoryPtr2* factory);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern ulong GetCounterValue();

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool QueryValue([In] int* value);

/// <summary>
/// Returns a pseudo-random value from 0 to RAND_MAX. The sequence depends on the C runtime seed.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern int rand();

/// <summary>
/// Overload for 16-bit pixels sized by width and height. The 8-bit overload below takes a row
/// stride in their place.
/// </summary>
[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void AnalyzeImage([In] ushort* pixels, [In] int width, [In] int height, [In] CRect* area, MTX_IMAGE_ANA_VALUES* values);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void AnalyzeImage([In] byte* pixels, [In] int stride, [In] CRect* area, MTX_IMAGE_ANA_VALUES* values);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void ReportText([In] sbyte* text);

/// <summary>
/// Copies the whole source string and its terminator. A destinationSize too small for both makes it
/// fail without a partial result.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int strcpy_s([In] sbyte* destination, [In] ulong destinationSize, [In] sbyte* source);

/// <summary>
/// Takes the angle in radians; cosf below does the same.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern float sinf([In] float value);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern float cosf([In] float value);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool ConvertValues([In] float* input, [Out] float* output, [In] int count);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool ConvertValue([In] float input, [Out] float* output, [In] int mode);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void ReleaseFactory([In] Valvobex.IRSdk.IO.IRImageIOFactoryPtr* factory);

/// <summary>
/// Wide-character counterpart of strcpy_s. destinationSize is counted in characters, not bytes.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int wcscpy_s([In] char* destination, [In] ulong destinationSize, [In] char* source);

/// <summary>
/// Does not append a null terminator when the source is count characters or longer.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe sbyte* strncpy([In] sbyte* destination, [In] sbyte* source, [In] ulong count);

/// <summary>
/// Returns the current calendar time as a 64-bit count of seconds. It also stores the value through
/// time when that pointer is not null.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe long _time64([In] long* time);

/// <summary>
/// The returned tm is storage owned by the C runtime, and later calls overwrite it. Null comes back
/// for a time that cannot be converted.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe tm* _localtime64([In] long* time);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool CopyPixels([In] ushort* source, [In] int sourceStride, [In][Out] ushort* destination, [In] int destinationStride, [In] int width, [In] int height);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe ushort* AllocatePixels([In] int width, [In] int height, [Out] int* stride);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void FreePixels([In] void* pixels);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool RenderPixels([In] ushort* source, [In] int sourceStride, [In] int sourceWidth, [In] int sourceHeight, [In] int left, [In] int top, [In] int right, [In] int bottom, [In] ushort* table, [In] int tableSize, [In] int destinationWidth, [In] int destinationHeight, [In] int destinationStride, [In] int mode, [In] double scaleX, [In] double scaleY, [In] double shiftX, [In] double shiftY, [In] int flags, [In][Out] byte* destination);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe byte* AllocateBuffer([In] int size);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool ComputeLayout([In] int width, [In] int height, [In] int sourceWidth, [In] int sourceHeight, [In] int left, [In] int top, [In] int right, [In] int bottom, [In] int mode, [In] int flags, [Out] int* result);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool FindByteRange([In] byte* pixels, [In] int stride, [In] int width, [In] int height, [Out] int* minimum, [Out] int* maximum, [In] int left, [In] int top, [In] int size);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool FindPixelRange([In] ushort* pixels, [In] int stride, [In] int width, [In] int height, [Out] int* minimum, [Out] int* maximum, [In] int left, [In] int top, [In] int size);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool FillValues([Out] int* values, [In] int count);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void* malloc([In] ulong size);

/// <summary>
/// On success, writes the address of the bitmap's pixel memory through bits. That memory belongs to
/// the bitmap and is released with it by DeleteObject.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe HBITMAP__* CreateDIBSection([In] HDC__* dc, [In][Out] tagBITMAPINFO* info, [In] uint usage, [In][Out] void** bits, [In] void* section, [In] uint offset);

/// <summary>
/// Fills buffer with up to size bytes describing a GDI object and returns the number of bytes
/// written, or 0 on failure.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int GetObjectW([In] void* handle, [In] int size, [Out] void* buffer);

/// <summary>
/// Returns nonzero on success. An object still selected into a device context should be selected
/// out before it is deleted.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int DeleteObject([In] void* handle);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe Valvobex.IRSdk.IImage* GetSdkImage([In] Valvobex.IRSdk.IIRSDKPtr* sdk);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe Valvobex.IRSdk.IIRSDKPtr* InitializeSdk([In] Valvobex.IRSdk.IIRSDKPtr* sdk);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe Valvobex.IRSdk.SeqBase* InitializeSequence([In] Valvobex.IRSdk.SeqBase* sequence);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void DestroyFormatFff([In] Valvobex.IRSdk.FormatFff* format);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe Valvobex.IRSdk.FormatFff* InitializeFormatFff([In] Valvobex.IRSdk.FormatFff* format);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe Valvobex.IRSdk.IRError* InitializeError([In] Valvobex.IRSdk.IRError* error);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int wcsncpy_s([In] char* destination, [In] ulong destinationSize, [In] char* source, [In] ulong count);

/// <summary>
/// With a null destination, returns the byte count needed, not counting the terminator.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe ulong wcstombs([In] sbyte* destination, [In] char* source, [In] ulong count);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe HDC__* GetCachedDC([In] ATL.CImage.CDCCache* cache);

/// <summary>
/// Copies a rectangle of pixels between device contexts. The result depends on rasterOperation, and
/// nonzero means success.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int BitBlt([In] HDC__* destination, [In] int x, [In] int y, [In] int width, [In] int height, [In] HDC__* source, [In] int sourceX, [In] int sourceY, [In] uint rasterOperation);

/// <summary>
/// Returns the object previously selected into dc. Select it back before the device context is
/// released or deleted.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void* SelectObject([In] HDC__* dc, [In] void* handle);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void ReleaseCachedDC([In] ATL.CImage.CDCCache* cache, [In] HDC__* dc);

/// <summary>
/// Copies count wide characters. It fails without copying when count exceeds destinationSize.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int wmemcpy_s([In] char* destination, [In] ulong destinationSize, [In] char* source, [In] ulong count);

/// <summary>
/// With -1 as multiByteLength, the terminator is converted and counted. With 0 as wideLength, it
/// returns the required character count without writing.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int MultiByteToWideChar([In] uint codePage, [In] uint flags, [In] sbyte* multiByteText, [In] int multiByteLength, [In][Out] char* wideText, [In] int wideLength);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void MagicWandSelect([In] Valvobex.Cronos.ImageProcessing.MagicWand* wand, [In] ushort* pixels, [In] int stride, [In] byte* mask, [In] int maskStride, [In] float tolerance, [In] int x, [In] int y, [In] int width, [In] int height);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void MagicWandSelectRange([In] Valvobex.Cronos.ImageProcessing.MagicWand* wand, [In] ushort* pixels, [In] int stride, [In] byte* mask, [In] int maskStride, [In] float tolerance, [In] int x, [In] int y, [In] int width, [In] int height);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe Valvobex.Cronos.ImageProcessing.MagicWand* InitializeMagicWand([In] Valvobex.Cronos.ImageProcessing.MagicWand* wand);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void FffSetImageParameters([In] Valvobex.IRSdk.FffBase* fff, [In] Valvobex.IRSdk.ImageParameters* parameters);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool FffGetImageParameters([In] Valvobex.IRSdk.FffBase* fff, [In] Valvobex.IRSdk.ImageParameters* parameters);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void FffReset([In] Valvobex.IRSdk.FffBase* fff);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool FffSetArea([In] Valvobex.IRSdk.FffBase* fff, [In] int left, [In] int top, [In] int right, [In] int bottom, [In][MarshalAs(UnmanagedType.U1)] bool update);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void FffSetPair([In] Valvobex.IRSdk.FffBase* fff, [In] short first, [In] short second);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool FffGetHistogram([In] Valvobex.IRSdk.FffBase* fff, [Out] Valvobex.IRSdk.HistogramData* histogram);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool FffQuery1([In] Valvobex.IRSdk.FffBase* fff);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void FffSetOption1([In] Valvobex.IRSdk.FffBase* fff, [In][MarshalAs(UnmanagedType.U1)] bool enabled);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void FffAction1([In] Valvobex.IRSdk.FffBase* fff);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void FffSetImage([In] Valvobex.IRSdk.FffBase* fff, [In] byte* pixels, [In] int stride, [In] int width, [In] int height, [In][MarshalAs(UnmanagedType.U1)] bool copy);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe byte* FffGetImage([In] Valvobex.IRSdk.FffBase* fff, [In][Out] int* size, [Out] bool* owned);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void FffRenderImage([In] Valvobex.IRSdk.FffBase* fff, [In] byte* pixels, [In] int stride, [In] int width, [In] int height, [In] double scale, [In] int panX, [In] int panY);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool FffReadTag([In] Valvobex.IRSdk.FffBase* fff, [In] std.w* data, [In] ushort tag);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void FffWriteTag([In] Valvobex.IRSdk.FffBase* fff, [In] std.w* data, [In] ushort tag);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool FffQuery2([In] Valvobex.IRSdk.FffBase* fff);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe float FffGetValue([In] Valvobex.IRSdk.FffBase* fff);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool FffQuery3([In] Valvobex.IRSdk.FffBase* fff);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool FffRender([In] Valvobex.IRSdk.FffBase* fff, [In] byte* pixels, [In] int stride, [In][MarshalAs(UnmanagedType.U1)] bool scale, [In] float zoom, [In][MarshalAs(UnmanagedType.U1)] bool overlay, [In] int left, [In] int top, [In] int width, [In] int height);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool FffGetBounds([In] Valvobex.IRSdk.FffBase* fff, [Out] int* width, [Out] int* height, [In][Out] int* left, [In][Out] int* top);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe Valvobex.IRSdk.FffBase* InitializeFff([In] Valvobex.IRSdk.FffBase* fff);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void FffAction2([In] Valvobex.IRSdk.FffBase* fff);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void FffAction3([In] Valvobex.IRSdk.FffBase* fff);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe Valvobex.IRSdk.ListFffContent* InitializeContentList([In] Valvobex.IRSdk.ListFffContent* list);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void DestroyContentList([In] Valvobex.IRSdk.ListFffContent* list);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int FffGetCount([In] Valvobex.IRSdk.FffBase* fff);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void FffAction4([In] Valvobex.IRSdk.FffBase* fff);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool FffQuery4([In] Valvobex.IRSdk.FffBase* fff);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void FffSetValue([In] Valvobex.IRSdk.FffBase* fff, [In] int value);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void FffGetScale([In] Valvobex.IRSdk.FffBase* fff, [Out] float* scale, [Out] int* offsetX, [Out] int* offsetY);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool GeolocationQuery1([In] TinyEXIF.EXIFInfo.Geolocation_t* location);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool ParseExif([In] Valvobex.IRSdk.IO.Exif.ExifParser* parser, [In] Valvobex.IRSdk.IO._exif_data_t* data, [In] byte* buffer, [In] ulong length, [In] int offset, [In] int flags, [In] std.w* output);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void DestroyExifParser([In] Valvobex.IRSdk.IO.Exif.ExifParser* parser);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe Valvobex.IRSdk.IO.Exif.ExifParser* InitializeExifParser([In] Valvobex.IRSdk.IO.Exif.ExifParser* parser);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void DecodeData([In] byte* data, [In] int length, [In] int offset, [In] std.w* output, [Out] int* width, [Out] int* height);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void FffSetOption2([In] Valvobex.IRSdk.FffBase* fff, [In][MarshalAs(UnmanagedType.U1)] bool enabled);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void FffAction5([In] Valvobex.IRSdk.FffBase* fff);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool FffQuery5([In] Valvobex.IRSdk.FffBase* fff);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool GeolocationQuery2([In] TinyEXIF.EXIFInfo.Geolocation_t* location);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool GeolocationQuery3([In] TinyEXIF.EXIFInfo.Geolocation_t* location);

/// <summary>
/// Fills uuid with a new identifier and returns a status code, 0 on success.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int UuidCreate([Out] _GUID* uuid);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void FffGetList([In] Valvobex.IRSdk.FffBase* fff, [In] std.dj* list);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool FffQuery6([In] Valvobex.IRSdk.FffBase* fff);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe TinyEXIF.EXIFInfo* InitializeExifInfo([In][Out] TinyEXIF.EXIFInfo* info);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void FffAction6([In] Valvobex.IRSdk.FffBase* fff);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe Valvobex.IRSdk.ImageType DetectImageType([In] Valvobex.IRSdk.NativeStream* stream);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool SequenceQuery1([In] Valvobex.IRSdk.SeqBase* sequence);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool SequenceQuery2([In] Valvobex.IRSdk.SeqBase* sequence);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool SequenceQuery3([In] Valvobex.IRSdk.SeqBase* sequence);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool SequenceQuery4([In] Valvobex.IRSdk.SeqBase* sequence);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe std.dy* SequenceGetFrames([In] Valvobex.IRSdk.SeqBase* sequence, [In] std.dy* result);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool SequenceSelectFrame([In] Valvobex.IRSdk.SeqBase* sequence, [In] int index);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int SequenceGetCount([In] Valvobex.IRSdk.SeqBase* sequence);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool SequenceLoad([In] Valvobex.IRSdk.SeqBase* sequence);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool SequenceLoad([In] Valvobex.IRSdk.SeqBase* sequence, [In] Valvobex.IRSdk.NativeStream* stream, [In] std.z* frames, [In][MarshalAs(UnmanagedType.U1)] bool first, [In][MarshalAs(UnmanagedType.U1)] bool second);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool SequenceAttach([In] Valvobex.IRSdk.SeqBase* sequence, [In] Valvobex.IRSdk.NativeStream* stream);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool SequenceAttach([In] Valvobex.IRSdk.SeqBase* sequence, [In] Valvobex.IRSdk.NativeStream* stream, [In] Valvobex.IRSdk.SeqBase* source);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool SequenceReadData([In] Valvobex.IRSdk.SeqBase* sequence, [In] Valvobex.IRSdk.NativeStream* stream, [In] std.w* data);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool AnalyzeBytes([In] byte* pixels, [In] int stride, [In] int width, [In] int height, [In][Out] int* result);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool CopyBytes([In] byte* source, [In] int sourceStride, [In] byte* destination, [In] int destinationStride, [In] int width, [In] int height);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void FreeBytes([In] void* buffer);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe byte* AllocateBytes([In] int width, [In] int height, [In][Out] int* stride);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void ProcessPixelsA([In][Out] byte* pixels, [In] int stride, [In] int width, [In] int height);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void ProcessPixelsB([In][Out] byte* pixels, [In] int stride, [In] int width, [In] int height);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void ProcessPixelsC([In][Out] byte* pixels, [In] int stride, [In] int width, [In] int height);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool ResamplePixels([In] ushort* source, [In] int sourceStride, [In] int sourceWidth, [In] int sourceHeight, [In] int left, [In] int top, [In] int right, [In] int bottom, [In][Out] ushort* destination, [In] int destinationStride, [In] int destinationWidth, [In] int destinationHeight, [In] int mode, [In] int flags, [In] double scaleX, [In] double scaleY, [In] double angle);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool BuildRemapTable([In] int sourceWidth, [In] int sourceHeight, [In] int destinationWidth, [In] int destinationHeight, [In] a.eb* table, [In] double scale, [In] double shiftX, [In] double shiftY);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool CopyBytesAlternate([In] byte* source, [In] int sourceStride, [In][Out] byte* destination, [In] int destinationStride, [In] int width, [In] int height);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe tm* _gmtime64([In] long* time);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool ConvertBuffer([In][Out] byte** destination, [In] byte* source, [In] int width, [In] int height);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool CopyImageBytes([In] byte* source, [In] int sourceStride, [In][Out] byte* destination, [In] int destinationStride, [In] int width, [In] int height);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe byte* AllocateBytesAlternate([In] int width, [In] int height, [In][Out] int* stride);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool ResampleBytes([In] byte* source, [In] int sourceStride, [In] int sourceWidth, [In] int sourceHeight, [In][Out] byte* destination, [In] int destinationStride, [In] int destinationWidth, [In] int destinationHeight, [In] float zoom, [In] int panX, [In] int panY, [In][MarshalAs(UnmanagedType.U1)] bool smooth);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
[return: MarshalAs(UnmanagedType.U1)]
internal static extern unsafe bool ScaleBytes([In] byte* source, [In] int sourceStride, [In][Out] byte* destination, [In] int destinationStride, [In] int width, [In] int height, [In] float factor);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int __FrameUnwindFilter([In] _EXCEPTION_POINTERS* exceptionPointers);

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void** __current_exception_context();

/// <summary>
/// Ends the process abnormally without running C++ unwinding.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void terminate();

[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void** __current_exception();

/// <summary>
/// _Init_thread_lock and _Init_thread_unlock bracket the check of a static-local guard.
/// _Init_thread_wait blocks until another thread calls _Init_thread_notify.
/// </summary>
[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void _Init_thread_wait([In] uint timeout);

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void _Init_thread_notify();

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void _Init_thread_unlock();

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void _Init_thread_lock();

[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void* _getFiberPtrId();

/// <summary>
/// Runs the C runtime's exit-time cleanup without ending the process. ExitCallback calls it only
/// when nk is set.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void _cexit();

/// <summary>
/// Suspends the calling thread for the given number of milliseconds. A value of 0 gives up the rest
/// of the time slice.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void Sleep([In] uint milliseconds);

/// <summary>
/// Ends the process at once, without normal exit-time cleanup.
/// </summary>
[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void abort();

/// <summary>
/// Sets up the stack-protection cookie. It must run before any function that checks the cookie.
/// </summary>
[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void __security_init_cookie();

/// <summary>
/// Stores hr in the first 4 bytes of self and returns self, so a caller can build and use the
/// object in one expression.
/// </summary>
internal static unsafe ATL.CAtlException* InitializeAtlException([In] ATL.CAtlException* self, [In] int hr)
{
  *(int*) self = hr;
  return self;
}

/// <summary>
/// Returns self unchanged as an untyped pointer; no state is touched.
/// </summary>
internal static unsafe void* GetStringManagerInitializer([In] ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* self)
{
  return (void*) self;
}

/// <summary>
/// Calls ok with no arguments and does nothing else.
/// </summary>
internal static unsafe void ForwardInitialization()
{
  ok();
}

internal static void DetectMultipleProcessors()
{
  // A result of 1, 0 or less leaves fq false. Only two or more processors set it to true.
  bool flag = Module1.omp_get_num_procs() > 1;
  Module1.fq = flag;
}

/// <summary>
/// Reads the first 8 bytes of self as an address and passes that address minus 24 to oh. For
/// example, a stored 1048 hands 1024 on. ReleaseStringU, ReleaseStringBt and ReleaseStringBu do the
/// same for their own types.
/// </summary>
internal static unsafe void ReleaseStringV([In] ATL.v* self)
{
  Module1.oh(*(long*) self - 24L);
}

/// <summary>
/// Empty body, so calling it has no effect on self or on any memory self points to.
/// </summary>
internal static unsafe void DestroyAc([In] std.ac* self)
{
}

internal static unsafe void DestroyAeBuffer([In] std.ae._Bxty* self)
{
}

internal static unsafe void ReleaseStringU([In] ATL.u* self)
{
  Module1.oh(*(long*) self - 24L);
}

/// <summary>
/// Passes a fixed code to oe and returns nothing. ThrowOutOfMemoryB passes the same code, so the
/// two behave alike.
/// </summary>
internal static void ThrowOutOfMemoryA()
{
  Module1.oe(-2147024882);
}

/// <summary>
/// Accepts a module name, a format and an argument pointer and ignores all three, so any message
/// sent here is dropped.
/// </summary>
internal static unsafe void DummyHandler(sbyte* module, sbyte* fmt, sbyte* ap)
{
}

internal static unsafe void ReleaseStringBt([In] ATL.bt* self)
{
  Module1.oh(*(long*) self - 24L);
}

/// <summary>
/// Reads a pointer from the first 8 bytes of self. A zero value returns at once, and only a
/// non-zero value goes to sd as a number. self itself is not cleared afterwards.
/// </summary>
internal static unsafe void FreeBv([In] std.bv* self)
{
  ulong pointer = (ulong) *(long*) self;
  if (pointer == 0UL)
    return;
  Module1.sd(pointer);
}

internal static unsafe void ReleaseStringBu([In] ATL.bu* self)
{
  Module1.oh(*(long*) self - 24L);
}

internal static void ThrowOutOfMemoryB()
{
  Module1.oe(-2147024882);
}

/// <summary>
/// Empty body: destroying any range of alarm properties, including an empty range, changes nothing.
/// </summary>
internal static unsafe void DestroyAlarmProperties([In] std.ca* self, [In] Valvobex.IRSdk.ALARM_PROPERTY* _First, [In] Valvobex.IRSdk.ALARM_PROPERTY* _Last)
{
}

/// <summary>
/// 1152921504606846975 is the largest count whose product with 16 fits in a ulong: times 16 it
/// gives 18446744073709551600. Any count up to it multiplies below without wrapping, and larger
/// counts call rq first.
/// </summary>
internal static unsafe Valvobex.IRSdk.ALARM_PROPERTY* AllocateAlarmProperties([In] std.cb* self, [In] ulong _Count)
{
  if (_Count > 1152921504606846975UL)
    Module1.rq();
  ulong size = _Count * 16UL;
  Valvobex.IRSdk.ALARM_PROPERTY* pointer;
  // With 16-byte elements, 256 items (4096 bytes) take the rr path and 255 items (4080 bytes) take
  // @new. A count of 0 returns null without calling either.
  if (size >= 4096UL)
    pointer = (Valvobex.IRSdk.ALARM_PROPERTY*) Module1.rr(size);
  else if (size != 0UL)
    pointer = (Valvobex.IRSdk.ALARM_PROPERTY*) Module1.@new(size);
  else
    pointer = (Valvobex.IRSdk.ALARM_PROPERTY*) 0L;
  return pointer;
}

/// <summary>
/// Same pattern as FreeBv. A zero pointer in the first 8 bytes returns early; otherwise the value
/// goes to rc.
/// </summary>
internal static unsafe void FreeCe([In] std.ce* self)
{
  ulong pointer = (ulong) *(long*) self;
  if (pointer == 0UL)
    return;
  Module1.rc(pointer);
}

/// <summary>
/// Maps a string id to the resource name (id &gt;&gt; 4) + 1, so ids 0 to 15 share name 1 and id 37
/// gives 2 + 1 = 3. The integer 6 is passed as the resource type in place of a string pointer.
/// </summary>
internal static unsafe ATL.ATLSTRINGRESOURCEIMAGE* GetStringResourceImage(HINSTANCE__* hInstance, uint id)
{
  HRSRC__* resource = Module1.FindResourceW(hInstance, (char*) checked ((IntPtr) (unchecked ((long) checked ((ulong) (ushort) ((id >> 4) + 1U))))), (char*) checked ((IntPtr) 6L));
  // When no resource matches, returns null without calling rn. Otherwise rn receives the module,
  // the resource handle and the original id.
  if ((HRSRC__*) ((IntPtr) 0L) == resource)
    return (ATL.ATLSTRINGRESOURCEIMAGE*) ((IntPtr) 0L);
  return Module1.rn(hInstance, resource, id);
}

/// <summary>
/// Follows the memcpy_s contract: returns 0 on success; on failure it sets errno to the returned
/// code and reports an invalid parameter.
/// </summary>
internal static unsafe int CopyMemorySafe([In] void* _Destination, [In] ulong _DestinationSize, [In] void* _Source, [In] ulong _SourceSize)
{
  // A zero-byte copy succeeds before any pointer is checked, so a null destination and source are
  // accepted when _SourceSize is 0.
  if (_SourceSize == 0UL)
    return 0;
  if (_Destination == null)
  {
    *Module1._errno() = 22;
    Module1._invalid_parameter_noinfo();
    return 22;
  }
  if (_Source == null)
  {
    *Module1._errno() = 22;
    Module1._invalid_parameter_noinfo();
    return 22;
  }
  // A destination smaller than the source fails with 34 and copies nothing, not even a truncated
  // prefix. Equal sizes pass, for example 16 bytes into 16.
  if (_DestinationSize < _SourceSize)
  {
    *Module1._errno() = 34;
    Module1._invalid_parameter_noinfo();
    return 34;
  }
  // memmove keeps the result correct when the two ranges overlap.
  Module1.memmove(_Destination, _Source, _SourceSize);
  return 0;
}

internal static unsafe void DestroyBytes([In] std.w* self, [In] byte* _First, [In] byte* _Last)
{
}

/// <summary>
/// Reinterprets self as std.ag* without changing the address.
/// </summary>
internal static unsafe std.ag* AsAg([In] std.w* self)
{
  return (std.ag*) self;
}

/// <summary>
/// Returns the contents of a stream as a new array. A null stream fails with NullReferenceException
/// at the first Read.
/// </summary>
internal static byte[] ReadAllBytes([In] Stream input)
{
  MemoryStream memoryStream = input as MemoryStream;
  // MemoryStream.ToArray copies the whole buffer regardless of Position. A memory stream therefore
  // yields all its bytes even if it was partly read, while other streams yield only what remains
  // from their current position.
  if (memoryStream != null)
    return memoryStream.ToArray();
  MemoryStream output = new MemoryStream();
  // Reads in chunks of 409600 bytes. When each read fills the buffer, a stream of 1000000 bytes
  // takes reads of 409600, 409600 and 180800, then a final read that returns 0.
  byte[] buffer = new byte[409600];
  int count = input.Read(buffer, 0, buffer.Length);
  // An empty stream returns 0 on the first read and produces an empty array. The loop runs until
  // Read returns 0 because one Read can return fewer bytes than were asked for.
  if (count > 0)
  {
    do
    {
      output.Write(buffer, 0, count);
      count = input.Read(buffer, 0, buffer.Length);
    }
    while (count > 0);
  }
  return output.ToArray();
}

/// <summary>
/// Passes the pointer stored in the first 8 bytes of self to the unsized DeleteArray, without
/// testing it for zero first.
/// </summary>
internal static unsafe void DeleteCm([In] msclr.interop.details.cm* self)
{
  Module1.DeleteArray((void*) *(long*) self);
}

/// <summary>
/// Returns 9223372036854775807, the value of long.MaxValue, as the size limit. MaxSizeS returns one
/// less.
/// </summary>
internal static unsafe ulong MaxSizeR([In] std.r* self)
{
  return 9223372036854775807UL;
}

/// <summary>
/// The returned tm points to C-runtime storage that the next conversion overwrites, so copy it
/// before calling another time function.
/// </summary>
internal static unsafe tm* LocalTimeA([In] long* _Time)
{
  return Module1._localtime64(_Time);
}

/// <summary>
/// Returns the current time in seconds and also writes it through _Time when that pointer is not
/// null.
/// </summary>
internal static unsafe long CurrentTimeA([In] long* _Time)
{
  return Module1._time64(_Time);
}

/// <summary>
/// Returns DateTime.MinValue for null, empty or unmatched text, so callers can read MinValue as "no
/// date".
/// </summary>
internal static DateTime ParseExifDateA(string dataString)
{
  string[] formats;
  DateTime parsed;
  try
  {
    if (string.IsNullOrEmpty(dataString))
      return DateTime.MinValue;
    formats = new string[2];
    // Backslashes make the colons literal. An unescaped ':' in a custom format means the culture's
    // time separator, and with a null provider that comes from the current culture. The two
    // formats differ only in using ':' or '-' between year, month and day.
    formats[0] = "yyyy\\:MM\\:dd HH\\:mm\\:ss";
    formats[1] = "yyyy\\-MM\\-dd HH\\:mm\\:ss";
    // With DateTimeStyles.None, leading or trailing whitespace makes the parse throw, and the
    // catch then returns MinValue.
    parsed = DateTime.ParseExact(dataString, formats, (IFormatProvider) null, DateTimeStyles.None);
  }
  catch (Exception)
  {
    return DateTime.MinValue;
  }
  return parsed;
}

/// <summary>
/// Passes self unchanged to ti. The other Tidy methods below forward to their own helpers in the
/// same way.
/// </summary>
internal static unsafe void TidyCq([In] std.cq* self)
{
  Module1.ti(self);
}

internal static unsafe void TidyCr([In] std.cr* self)
{
  Module1.tj(self);
}

internal static unsafe void TidyBs([In] std.bs* self)
{
  Module1.tk(self);
}

internal static unsafe void TidyCs([In] std.cs* self)
{
  Module1.tl(self);
}

internal static unsafe void TidyCn([In] std.cn* self)
{
  Module1.to(self);
}

/// <summary>
/// Empty body: destroying a range of these pointers releases nothing they point to.
/// </summary>
internal static unsafe void DestroyScanLineFloatPointers([In] std.cq* self, [In] Valvobex.IRSdk.IRScanLineFloat** _First, [In] Valvobex.IRSdk.IRScanLineFloat** _Last)
{
}

internal static unsafe void DestroyScanLines([In] std.cr* self, [In] Valvobex.IRSdk.IRScanLine* _First, [In] Valvobex.IRSdk.IRScanLine* _Last)
{
}

internal static unsafe void DestroyPoints([In] std.cs* self, [In] CPoint* _First, [In] CPoint* _Last)
{
}

/// <summary>
/// Same pattern as FreeBv, with to as the target. This passes the stored pointer value, whereas
/// TidyCn passes self.
/// </summary>
internal static unsafe void FreeCx([In] std.cx* self)
{
  ulong pointer = (ulong) *(long*) self;
  if (pointer == 0UL)
    return;
  Module1.to(pointer);
}

/// <summary>
/// 2305843009213693951 times 8 is 18446744073709551608, the largest multiple of 8 that fits in a
/// ulong. 512 pointers reach 4096 bytes and take the rr path.
/// </summary>
internal static unsafe Valvobex.IRSdk.IRScanLineFloat** AllocateScanLineFloatPointers([In] std.cu* self, [In] ulong _Count)
{
  if (_Count > 2305843009213693951UL)
    Module1.rq();
  ulong size = _Count * 8UL;
  Valvobex.IRSdk.IRScanLineFloat** pointer;
  if (size >= 4096UL)
    pointer = (Valvobex.IRSdk.IRScanLineFloat**) Module1.rr(size);
  else if (size != 0UL)
    pointer = (Valvobex.IRSdk.IRScanLineFloat**) Module1.@new(size);
  else
    pointer = (Valvobex.IRSdk.IRScanLineFloat**) 0L;
  return pointer;
}

internal static unsafe Valvobex.IRSdk.IRScanLine* AllocateScanLines([In] std.cv* self, [In] ulong _Count)
{
  if (_Count > 1537228672809129301UL)
    Module1.rq();
  ulong size = _Count * 12UL;
  Valvobex.IRSdk.IRScanLine* pointer;
  if (size >= 4096UL)
    pointer = (Valvobex.IRSdk.IRScanLine*) Module1.rr(size);
  else if (size != 0UL)
    pointer = (Valvobex.IRSdk.IRScanLine*) Module1.@new(size);
  else
    pointer = (Valvobex.IRSdk.IRScanLine*) 0L;
  return pointer;
}

internal static unsafe CPoint* AllocatePoints([In] std.cw* self, [In] ulong _Count)
{
  if (_Count > 2305843009213693951UL)
    Module1.rq();
  ulong size = _Count * 8UL;
  CPoint* cpointPtr;
  if (size >= 4096UL)
    cpointPtr = (CPoint*) Module1.rr(size);
  else if (size != 0UL)
    cpointPtr = (CPoint*) Module1.@new(size);
  else
    cpointPtr = (CPoint*) 0L;
  return cpointPtr;
}

/// <summary>
/// Uses the 16-byte element limit, as AllocateAlarmProperties does. 256 values reach the 4096-byte
/// threshold.
/// </summary>
internal static unsafe MTX_IRVALUE* AllocateIrValues([In] std.ct* self, [In] ulong _Count)
{
  if (_Count > 1152921504606846975UL)
    Module1.rq();
  ulong size = _Count * 16UL;
  MTX_IRVALUE* mtxIrvaluePtr;
  if (size >= 4096UL)
    mtxIrvaluePtr = (MTX_IRVALUE*) Module1.rr(size);
  else if (size != 0UL)
    mtxIrvaluePtr = (MTX_IRVALUE*) Module1.@new(size);
  else
    mtxIrvaluePtr = (MTX_IRVALUE*) 0L;
  return mtxIrvaluePtr;
}

internal static unsafe void DestroyDa([In] std.da* self)
{
}

internal static unsafe void DestroyDb([In] std.db* self)
{
}

internal static unsafe void DestroyDc([In] std.dc* self)
{
}

/// <summary>
/// Passes self itself to sd, not a pointer read from inside it as the Free methods above do.
/// </summary>
internal static unsafe void FreeW([In] std.w* self)
{
  Module1.sd(self);
}

/// <summary>
/// Maps single-bit codes to measurement kinds. 1, 4, 8, 16, 64, 128, 256 and 1024 each have a case.
/// Any other value, such as 2, 32 or a combination like 5, returns the enum's default value.
/// </summary>
internal static Valvobex.Cronos.IR.Formats.MFUNC_TYPE_T MapMeasurementType(int meas)
{
  Valvobex.Cronos.IR.Formats.MFUNC_TYPE_T type = default(Valvobex.Cronos.IR.Formats.MFUNC_TYPE_T);
  // The split at 64 only divides the case labels between two switches. 64 matches Line in the
  // first switch, and 128 reaches Polyline in the second.
  if (meas <= 64)
  {
    switch (meas)
    {
      case 1:
        type = Valvobex.Cronos.IR.Formats.MFUNC_TYPE_T.Spot;
        break;
      case 4:
        type = Valvobex.Cronos.IR.Formats.MFUNC_TYPE_T.Box;
        break;
      case 8:
        type = Valvobex.Cronos.IR.Formats.MFUNC_TYPE_T.Circle;
        break;
      case 16:
        type = Valvobex.Cronos.IR.Formats.MFUNC_TYPE_T.Polygon;
        break;
      case 64:
        type = Valvobex.Cronos.IR.Formats.MFUNC_TYPE_T.Line;
        break;
    }
  }
  else
  {
    switch (meas)
    {
      case 128:
        type = Valvobex.Cronos.IR.Formats.MFUNC_TYPE_T.Polyline;
        break;
      case 256:
        type = Valvobex.Cronos.IR.Formats.MFUNC_TYPE_T.Difference;
        break;
      case 1024:
        type = Valvobex.Cronos.IR.Formats.MFUNC_TYPE_T.Reference;
        break;
    }
  }
  return type;
}

/// <summary>
/// Returns the default measurement colour of a named palette. Names are compared case-sensitively,
/// so "iron" or null gets the fallback colour.
/// </summary>
internal static System.Drawing.Color GetSpecialColor(string paletteIdentifier)
{
  // Fallback colour with alpha 255, red 0, green 255 and blue 255. It is kept for null and for any
  // unrecognised name.
  System.Drawing.Color color = System.Drawing.Color.FromArgb(255, 0, 255, 255);
  if (paletteIdentifier != null)
  {
    // Each name selects its palette's colour, and "Gray" and "Grey" both select the same one. A
    // name matches only its exact spelling, including the space in "Rainbow HC".
    if (paletteIdentifier == "Iron")
      color = Valvobex.Cronos.Palettes.Iron.SpecialColorDefaultMeasurement;
    else if (paletteIdentifier == "Rainbow")
      color = Valvobex.Cronos.Palettes.Rain.SpecialColorDefaultMeasurement;
    else if (paletteIdentifier == "Gray" || paletteIdentifier == "Grey")
      color = Valvobex.Cronos.Palettes.Grey.SpecialColorDefaultMeasurement;
    else if (paletteIdentifier == "Arctic")
      color = Valvobex.Cronos.Palettes.Arctic.SpecialColorDefaultMeasurement;
    else if (paletteIdentifier == "Lava")
      color = Valvobex.Cronos.Palettes.Lava.SpecialColorDefaultMeasurement;
    else if (paletteIdentifier == "Rainbow HC")
      color = Valvobex.Cronos.Palettes.RainHC.SpecialColorDefaultMeasurement;
    else if (paletteIdentifier == "Warm")
      color = Valvobex.Cronos.Palettes.Warm.SpecialColorDefaultMeasurement;
    else if (paletteIdentifier == "Cool")
      color = Valvobex.Cronos.Palettes.Cool.SpecialColorDefaultMeasurement;
  }
  return color;
}

/// <summary>
/// Computes the translation that places a zoomed and panned source in a destination of width
/// dstWidth. Both axes use the scale derived from the widths, so srcHeight enters only through the
/// vertical term.
/// </summary>
internal static unsafe void ComputeShift([In] int srcWidth, [In] int srcHeight, [In] int dstWidth, [In] float zoomFactor, [In] int panX, [In] int panY, [In][Out] double* xShift, [In][Out] double* yShift)
{
  // Example: srcWidth 640, srcHeight 480, dstWidth 1280, zoomFactor 2 and pan 0 give ratio 2 and
  // scale 4. Then xShift = -((320 - 160 + 0) * 4) = -640 and yShift = -((240 - 120 + 0) * 4) =
  // -480, and panX 10 would make xShift -680. A srcWidth of 0 gives an infinite ratio through
  // float division instead of an exception.
  float ratio = (float) dstWidth / (float) srcWidth;
  double scale = (double) ratio * (double) zoomFactor;
  // width / zoomFactor is the source width left visible after zooming. Subtracting half of it from
  // half the full width gives the visible window's left edge before the pan is added.
  double width = (double) srcWidth;
  *xShift = -((width * 0.5 - width / zoomFactor * 0.5 + panX) * scale);
  double height = (double) srcHeight;
  *yShift = -((height * 0.5 - height / zoomFactor * 0.5 + panY) * scale);
}

internal static unsafe void TidyBr([In] std.br* self)
{
  Module1.vr(self);
}

internal static unsafe void TidyDd([In] std.dd* self)
{
  Module1.vs(self);
}

internal static unsafe void TidyDe([In] std.de* self)
{
  Module1.vt(self);
}

internal static unsafe void TidyBq([In] std.bq* self)
{
  Module1.vu(self);
}

/// <summary>
/// Same pattern as FreeBv, with tl as the target. A zero pointer in the first 8 bytes returns
/// early.
/// </summary>
internal static unsafe void FreeDg([In] std.dg* self)
{
  ulong pointer = (ulong) *(long*) self;
  if (pointer == 0UL)
    return;
  Module1.tl(pointer);
}

/// <summary>
/// Reports whether PID appears among the image's property ids. A null image throws
/// NullReferenceException when PropertyIdList is read.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal static bool HasProperty(int PID, System.Drawing.Image image)
{
  return Array.IndexOf(image.PropertyIdList, PID) > -1;
}

/// <summary>
/// Removes at most one trailing null character, so "AB\0" becomes "AB" while "AB\0\0" becomes
/// "AB\0". A null array or a null encoding throws.
/// </summary>
internal static string DecodeText(byte[] B, Encoding encoding)
{
  string @string = encoding.GetString(B);
  if (@string.EndsWith("\0"))
    @string = @string.Substring(0, @string.Length - 1);
  return @string;
}

/// <summary>
/// Combines the first four bytes in little-endian order, so bytes 0x78, 0x56, 0x34, 0x12 give
/// 0x12345678. Arrays shorter than 4 return 0, bytes after index 3 are ignored, and a fourth byte
/// of 0x80 or more gives a negative result.
/// </summary>
internal static int ReadInt32(byte[] B)
{
  int value = 0;
  if (B.Length >= 4)
    value = ((B[3] << 8 | B[2]) << 8 | B[1]) << 8 | B[0];
  return value;
}

/// <summary>
/// Adds two ulongs, passing a code to oe instead of letting the sum wrap. The 0 after that call is
/// returned only if oe returns.
/// </summary>
internal static ulong AddChecked(ulong tLeft, ulong tRight)
{
  // Writing a + b <= MaxValue as MaxValue - a >= b avoids computing a sum that overflows. With
  // tLeft = MaxValue - 5, a tRight of 6 fails the test, while a tRight of 5 passes and returns
  // MaxValue.
  if (ulong.MaxValue - tLeft >= tRight)
    return tLeft + tRight;
  Module1.oe(-2147024362);
  return 0;
}

/// <summary>
/// Turns an errno-style value into a call to oe. 0 and 80 pass without a call, 22 and 34 share one
/// code, 12 has its own, and every other value uses a default code. The input is returned unchanged
/// whenever oe returns.
/// </summary>
internal static int CheckErrno(int nError)
{
  switch (nError)
  {
    case 0:
      break;
    case 12:
      Module1.oe(-2147024882);
      break;
    case 22:
      Module1.oe(-2147024809);
      break;
    case 34:
      Module1.oe(-2147024809);
      break;
    case 80:
      break;
    default:
      Module1.oe(-2147467259);
      break;
  }
  return nError;
}

internal static unsafe tm* LocalTimeB([In] long* _Time)
{
  return Module1._localtime64(_Time);
}

internal static unsafe long CurrentTimeB([In] long* _Time)
{
  return Module1._time64(_Time);
}

/// <summary>
/// Passes self unchanged to xh.
/// </summary>
internal static unsafe void TidyDm([In] std.dm* self)
{
  Module1.xh(self);
}

internal static unsafe void DestroyIntsDm([In] std.dm* self, [In] int* _First, [In] int* _Last)
{
}

internal static unsafe int* AllocateIntsDn([In] std.dn* self, [In] ulong _Count)
{
  if (_Count > 4611686018427387903UL)
    Module1.rq();
  ulong size = _Count * 4UL;
  int* numPtr;
  if (size >= 4096UL)
    numPtr = (int*) Module1.rr(size);
  else if (size != 0UL)
    numPtr = (int*) Module1.@new(size);
  else
    numPtr = (int*) 0L;
  return numPtr;
}

internal static unsafe tm* LocalTimeC([In] long* _Time)
{
  return Module1._localtime64(_Time);
}

internal static unsafe long CurrentTimeC([In] long* _Time)
{
  return Module1._time64(_Time);
}

/// <summary>
/// Parses exactly as ParseExifDateA does, returning MinValue for null, empty or unmatched text.
/// </summary>
internal static DateTime ParseExifDateB(string dataString)
{
  string[] formats;
  DateTime parsed;
  try
  {
    if (string.IsNullOrEmpty(dataString))
      return DateTime.MinValue;
    formats = new string[2];
    formats[0] = "yyyy\\:MM\\:dd HH\\:mm\\:ss";
    formats[1] = "yyyy\\-MM\\-dd HH\\:mm\\:ss";
    parsed = DateTime.ParseExact(dataString, formats, (IFormatProvider) null, DateTimeStyles.None);
  }
  catch (Exception)
  {
    return DateTime.MinValue;
  }
  return parsed;
}

/// <summary>
/// Parses exactly as ParseExifDateA does, returning MinValue for null, empty or unmatched text.
/// </summary>
internal static DateTime ParseExifDateC(string dataString)
{
  string[] formats;
  DateTime parsed;
  try
  {
    if (string.IsNullOrEmpty(dataString))
      return DateTime.MinValue;
    formats = new string[2];
    formats[0] = "yyyy\\:MM\\:dd HH\\:mm\\:ss";
    formats[1] = "yyyy\\-MM\\-dd HH\\:mm\\:ss";
    parsed = DateTime.ParseExact(dataString, formats, (IFormatProvider) null, DateTimeStyles.None);
  }
  catch (Exception)
  {
    return DateTime.MinValue;
  }
  return parsed;
}

/// <summary>
/// Checks interfaces in the order ISpot, IArea, IEllipse, ILine, so an object that implements
/// several gets the first match. An ILine with 0, 1 or 2 points is a Line, and one with 3 or more
/// is a Polyline. Null or any other type gives the enum's default.
/// </summary>
internal static Valvobex.Cronos.IR.Formats.MFUNC_TYPE_T GetMeasurementType(Valvobex.Cronos.IR.Formats.IMeasurement measurement)
{
  Valvobex.Cronos.IR.Formats.MFUNC_TYPE_T mfuncTypeT = default(Valvobex.Cronos.IR.Formats.MFUNC_TYPE_T);
  if (measurement is Valvobex.Cronos.IR.Formats.ISpot)
    mfuncTypeT = Valvobex.Cronos.IR.Formats.MFUNC_TYPE_T.Spot;
  else if (measurement is Valvobex.Cronos.IR.Formats.IArea)
    mfuncTypeT = Valvobex.Cronos.IR.Formats.MFUNC_TYPE_T.Box;
  else if (measurement is Valvobex.Cronos.IR.Formats.IEllipse)
    mfuncTypeT = Valvobex.Cronos.IR.Formats.MFUNC_TYPE_T.Circle;
  else if (measurement is Valvobex.Cronos.IR.Formats.ILine)
    mfuncTypeT = ((measurement as Valvobex.Cronos.IR.Formats.ILine).Points.Count <= 2 ? Valvobex.Cronos.IR.Formats.MFUNC_TYPE_T.Line : Valvobex.Cronos.IR.Formats.MFUNC_TYPE_T.Polyline);
  return mfuncTypeT;
}

internal static unsafe void TidyDq([In] std.dq* self)
{
  Module1.yl(self);
}

internal static unsafe void TidyZ([In] std.z* self)
{
  Module1.ym(self);
}

internal static unsafe void DestroyIsotherms([In] std.dq* self, [In] Valvobex.IRSdk.IsothermDataType* _First, [In] Valvobex.IRSdk.IsothermDataType* _Last)
{
}

/// <summary>
/// Reinterprets self as std.bw* without changing the address. AllocateIntsBw takes that type.
/// </summary>
internal static unsafe std.bw* AsBw([In] std.z* self)
{
  return (std.bw*) self;
}

internal static unsafe void DestroyIntsZ([In] std.z* self, [In] int* _First, [In] int* _Last)
{
}

internal static unsafe Valvobex.IRSdk.IsothermDataType* AllocateIsotherms([In] std.dr* self, [In] ulong _Count)
{
  if (_Count > 922337203685477580UL)
    Module1.rq();
  ulong size = _Count * 20UL;
  Valvobex.IRSdk.IsothermDataType* isothermDataTypePtr;
  if (size >= 4096UL)
    isothermDataTypePtr = (Valvobex.IRSdk.IsothermDataType*) Module1.rr(size);
  else if (size != 0UL)
    isothermDataTypePtr = (Valvobex.IRSdk.IsothermDataType*) Module1.@new(size);
  else
    isothermDataTypePtr = (Valvobex.IRSdk.IsothermDataType*) 0L;
  return isothermDataTypePtr;
}

internal static unsafe Valvobex.IRSdk.MeasurementData* AllocateMeasurements([In] std.dh* self, [In] ulong _Count)
{
  if (_Count > 153722867280912930UL)
    Module1.rq();
  ulong size = _Count * 120UL;
  Valvobex.IRSdk.MeasurementData* measurementDataPtr;
  if (size >= 4096UL)
    measurementDataPtr = (Valvobex.IRSdk.MeasurementData*) Module1.rr(size);
  else if (size != 0UL)
    measurementDataPtr = (Valvobex.IRSdk.MeasurementData*) Module1.@new(size);
  else
    measurementDataPtr = (Valvobex.IRSdk.MeasurementData*) 0L;
  return measurementDataPtr;
}

/// <summary>
/// Uses the same 4-byte element rule as AllocateIntsDn: 1024 ints reach 4096 bytes and use rr.
/// </summary>
internal static unsafe int* AllocateIntsBw([In] std.bw* self, [In] ulong _Count)
{
  if (_Count > 4611686018427387903UL)
    Module1.rq();
  ulong size = _Count * 4UL;
  int* numPtr;
  if (size >= 4096UL)
    numPtr = (int*) Module1.rr(size);
  else if (size != 0UL)
    numPtr = (int*) Module1.@new(size);
  else
    numPtr = (int*) 0L;
  return numPtr;
}

internal static unsafe void TidyDu([In] std.du* self)
{
  Module1.aal(self);
}

internal static unsafe void TidyDj([In] std.dj* self)
{
  Module1.aan(self);
}

/// <summary>
/// Assigning an object to itself is detected by address and returns self without calling aav or
/// aau. Otherwise aav runs on self before aau receives both pointers.
/// </summary>
internal static unsafe std.s* AssignS([In] std.s* self, [In] std.s* _Right)
{
  if ((std.s*) ((IntPtr) self) != _Right)
  {
    Module1.aav(self);
    Module1.aau(self, _Right);
  }
  return self;
}

/// <summary>
/// Uses the same self-assignment guard as AssignS. pr runs on self before sr receives both
/// pointers.
/// </summary>
internal static unsafe std.r* AssignR([In] std.r* self, [In] std.r* _Right)
{
  if ((std.r*) ((IntPtr) self) != _Right)
  {
    Module1.pr(self);
    Module1.sr(self, _Right);
  }
  return self;
}

/// <summary>
/// Same pattern as FreeBv, with aal as the target. A zero pointer in the first 8 bytes returns
/// early.
/// </summary>
internal static unsafe void FreeDv([In] std.dv* self)
{
  ulong pointer = (ulong) *(long*) self;
  if (pointer == 0UL)
    return;
  Module1.aal(pointer);
}

/// <summary>
/// 9223372036854775807 times 2 is 18446744073709551614. 2048 ushorts reach 4096 bytes and use rr.
/// </summary>
internal static unsafe ushort* AllocateUShorts([In] std.dw* self, [In] ulong _Count)
{
  if (_Count > 9223372036854775807UL)
    Module1.rq();
  ulong size = _Count * 2UL;
  ushort* numPtr;
  if (size >= 4096UL)
    numPtr = (ushort*) Module1.rr(size);
  else if (size != 0UL)
    numPtr = (ushort*) Module1.@new(size);
  else
    numPtr = (ushort*) 0L;
  return numPtr;
}

internal static unsafe void DestroyAdBuffer([In] std.ad._Bxty* self)
{
}

internal static unsafe void DestroyAb([In] std.ab* self)
{
}

/// <summary>
/// Returns one less than MaxSizeR's limit of 9223372036854775807.
/// </summary>
internal static unsafe ulong MaxSizeS([In] std.s* self)
{
  return 9223372036854775806UL;
}

internal static unsafe char* AllocateChars([In] std.af* self, [In] ulong _Count)
{
  if (_Count > 9223372036854775807UL)
    Module1.rq();
  ulong size = _Count * 2UL;
  char* chPtr;
  if (size >= 4096UL)
    chPtr = (char*) Module1.rr(size);
  else if (size != 0UL)
    chPtr = (char*) Module1.@new(size);
  else
    chPtr = (char*) 0L;
  return chPtr;
}

internal static unsafe void TidyDy([In] std.dy* self)
{
  Module1.abi(self);
}

/// <summary>
/// Always returns true, whatever self points to, including null.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal static unsafe bool IsStreamValid([In] Valvobex.Cronos.IR.Formats.NativeStreamWrapper* self)
{
  return true;
}

/// <summary>
/// Empty body: closing the wrapper releases nothing.
/// </summary>
internal static unsafe void CloseStreamWrapper([In] Valvobex.Cronos.IR.Formats.NativeStreamWrapper* self)
{
}

internal static unsafe void DestroyStreamWrapper([In][Out] Valvobex.Cronos.IR.Formats.NativeStreamWrapper* self)
{
}

internal static unsafe void DestroyNativeStream([In][Out] Valvobex.IRSdk.NativeStream* self)
{
}

internal static unsafe Valvobex.IRSdk.ALARM* AllocateAlarms([In] std.bz* self, [In] ulong _Count)
{
  if (_Count > 177372539170284150UL)
    Module1.rq();
  ulong size = _Count * 104UL;
  Valvobex.IRSdk.ALARM* alarmPtr;
  if (size >= 4096UL)
    alarmPtr = (Valvobex.IRSdk.ALARM*) Module1.rr(size);
  else if (size != 0UL)
    alarmPtr = (Valvobex.IRSdk.ALARM*) Module1.@new(size);
  else
    alarmPtr = (Valvobex.IRSdk.ALARM*) 0L;
  return alarmPtr;
}

internal static unsafe Valvobex.IRSdk.TxtCmt* AllocateTextComments([In] std.bx* self, [In] ulong _Count)
{
  if (_Count > 1152921504606846975UL)
    Module1.rq();
  ulong size = _Count * 16UL;
  Valvobex.IRSdk.TxtCmt* txtCmtPtr;
  if (size >= 4096UL)
    txtCmtPtr = (Valvobex.IRSdk.TxtCmt*) Module1.rr(size);
  else if (size != 0UL)
    txtCmtPtr = (Valvobex.IRSdk.TxtCmt*) Module1.@new(size);
  else
    txtCmtPtr = (Valvobex.IRSdk.TxtCmt*) 0L;
  return txtCmtPtr;
}

/// <summary>
/// Converts to UTC. The returned tm is C-runtime storage that later conversions overwrite.
/// </summary>
internal static unsafe tm* UtcTime([In] long* _Time)
{
  return Module1._gmtime64(_Time);
}

/// <summary>
/// Forwards every argument to CopyImageBytes. The bool it returns is not passed on to the caller.
/// </summary>
internal static unsafe void CopyImage([In] byte* pSrc, [In] int srcStride, [In][Out] byte* pDst, [In] int dstStride, [In] int width, [In] int height)
{
  Module1.CopyImageBytes(pSrc, srcStride, pDst, dstStride, width, height);
}

/// <summary>
/// Rebuilds the GCHandle from lockHandle and returns it boxed as a ValueType, or returns null when
/// lockHandle is zero.
/// </summary>
[DebuggerStepThrough]
[SecurityCritical]
internal static unsafe ValueType GetLockHandle()
{
  if (Module1.lockHandle != null)
    return (ValueType) GCHandle.FromIntPtr(new IntPtr(Module1.lockHandle));
  return (ValueType) null;
}

/// <summary>
/// lockHandle is zeroed before adl runs, so if adl throws, GetLockHandle returns null rather than
/// the old handle.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe void SetLockObject([In] object value)
{
  Module1.lockHandle = (void*) 0L;
  Module1.adl(value);
}

/// <summary>
/// A lock exists exactly when adm returns non-null. Every helper below that creates, enters or
/// exits the lock tests this first.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
[SecurityCritical]
[DebuggerStepThrough]
internal static bool IsLockCreated()
{
  return Module1.adm() != null;
}

/// <summary>
/// With no lock, the first call creates a fresh object and restarts the count, so lockCount ends at
/// 1. Later calls only add one, so a third call leaves 3.
/// </summary>
[DebuggerStepThrough]
[SecurityCritical]
internal static void AddLockReference()
{
  if (!Module1.IsLockCreated())
  {
    Module1.SetLockObject((object) new object());
    Module1.lockCount = 0;
  }
  Module1.lockCount = Module1.lockCount + 1;
}

/// <summary>
/// Only the call that brings lockCount to exactly 0 calls adn. Each call must pair with an earlier
/// AddLockReference for that point to be reached.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
internal static void RemoveLockReference()
{
  Module1.lockCount = Module1.lockCount - 1;
  if (Module1.lockCount != 0)
    return;
  Module1.adn();
}

/// <summary>
/// Passes adm's object to Monitor.Enter. Before any lock exists, that object is null and
/// Monitor.Enter throws ArgumentNullException.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
internal static void EnterLock()
{
  Monitor.Enter(Module1.adm());
}

/// <summary>
/// Must follow EnterLock on the same thread. Monitor.Exit throws SynchronizationLockException when
/// the calling thread does not own the monitor.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
internal static void ExitLock()
{
  Monitor.Exit(Module1.adm());
}

/// <summary>
/// Returns false at once when no lock object exists. Otherwise it blocks until the monitor is held
/// and returns true.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
[return: MarshalAs(UnmanagedType.U1)]
internal static bool TryEnterLock()
{
  bool flag = false;
  if (Module1.IsLockCreated())
  {
    Module1.EnterLock();
    flag = true;
  }
  return flag;
}

/// <summary>
/// Returns true only when a lock object exists and Monitor.Exit was called on it.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
[return: MarshalAs(UnmanagedType.U1)]
internal static bool TryExitLock()
{
  bool flag = false;
  if (Module1.IsLockCreated())
  {
    Module1.ExitLock();
    flag = true;
  }
  return flag;
}

/// <summary>
/// Adds a reference, creating the lock if needed, then reports whether a lock object now exists.
/// Both initatexit methods continue only when this returns true.
/// </summary>
[DebuggerStepThrough]
[return: MarshalAs(UnmanagedType.U1)]
[SecurityCritical]
internal static bool AcquireLock()
{
  Module1.AddLockReference();
  return Module1.IsLockCreated();
}

/// <summary>
/// Removes one reference through RemoveLockReference. It is the counterpart of AcquireLock.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
internal static void ReleaseLock()
{
  Module1.RemoveLockReference();
}

/// <summary>
/// Allocates 256 bytes through Marshal.AllocHGlobal, which throws OutOfMemoryException on failure.
/// It stores the encoded address in mv, copies it to mz and sets mw. Returns 1 when the lock was
/// obtained and 0 otherwise.
/// </summary>
[DebuggerStepThrough]
[SecurityCritical]
internal static unsafe int _initatexit_m()
{
  bool expected = true;
  int result = 0;
  if (Module1.AcquireLock() == expected)
  {
    Module1.mv = (delegate*<void>*) Module1.EncodePointer(Marshal.AllocHGlobal(256).ToPointer());
    Module1.mz = Module1.mv;
    // 32 slots of 8 bytes fill exactly the 256 bytes just allocated.
    Module1.mw = 32UL;
    result = 1;
  }
  return result;
}

/// <summary>
/// Allocates and sets up the app-domain list the same way, but returns 1 even when the lock was not
/// obtained and nothing was allocated.
/// </summary>
[DebuggerStepThrough]
[SecurityCritical]
internal static unsafe int _initatexit_app_domain()
{
  bool expected = true;
  if (Module1.AcquireLock() == expected)
  {
    Module1.__onexitbegin_app_domain = (delegate*<void>*) Module1.EncodePointer(Marshal.AllocHGlobal(256).ToPointer());
    Module1.__onexitend_app_domain = Module1.__onexitbegin_app_domain;
    Module1.__exit_list_size_app_domain = 32UL;
  }
  return 1;
}

/// <summary>
/// Keeps the exception that made the module fail to load as innerException and adds the second
/// exception raised while cleaning up after it.
/// </summary>
internal static void ThrowNestedLoadException([In] Exception innerException, [In] Exception nestedException)
{
  throw new b.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
}

/// <summary>
/// Overload with no inner exception; the overload below also carries the cause.
/// </summary>
internal static void ThrowLoadException(string errorMessage)
{
  throw new b.ModuleLoadException(errorMessage);
}

internal static void ThrowLoadException(string errorMessage, [In] Exception innerException)
{
  throw new b.ModuleLoadException(errorMessage, innerException);
}

/// <summary>
/// Registers handler with b.ModuleUninitializer. RegisterUnloadEvents uses this to hook
/// OnDomainUnload.
/// </summary>
internal static void AddUnloadHandler([In] EventHandler handler)
{
  b.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
}

/// <summary>
/// Returns false when __scrt_native_dllmain_reason is 0 or 1, and true for every other value.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal static bool __scrt_is_safe_for_managed_code()
{
  switch (Module1.__scrt_native_dllmain_reason)
  {
    case 0:
    case 1:
      return false;
    default:
      return true;
  }
}

/// <summary>
/// Ignores cookie and always returns 0.
/// </summary>
[SecuritySafeCritical]
internal static unsafe int KeepAliveCallback(void* cookie)
{
  GC.KeepAlive((object) int.MaxValue);
  return 0;
}

/// <summary>
/// &amp;&amp; binds tighter than ||, so this is (aee() &amp;&amp; !nh) || (aef() &amp;&amp; !nn
/// &amp;&amp; native state is uninitialized). The second group is evaluated only when the first is
/// false.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
[SecuritySafeCritical]
internal static bool IsNativeInitializationPending()
{
  return Module1.aee() && !Module1.nh || Module1.aef() && !Module1.nn && Module1.__scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized;
}

[return: MarshalAs(UnmanagedType.U1)]
internal static bool GetNativeFlag()
{
  return Module1.nf;
}

/// <summary>
/// Each clear or reset helper from here on writes one field and touches nothing else, so they can
/// run in any order.
/// </summary>
internal static void ClearModuleInitialized()
{
  Module1.moduleInitialized = 0;
}

internal static void ClearExitStarted()
{
  Module1.exitStarted = 0;
}

internal static void ClearInitializedFlag()
{
  Module1.initializedFlag = false;
}

internal static void ResetNativeProgress()
{
  Module1.nativeProgress = b.Progress.NotStarted;
}

internal static void ResetPerProcessProgress()
{
  Module1.perProcessProgress = b.Progress.NotStarted;
}

internal static void ResetVtablesProgress()
{
  Module1.vtablesProgress = b.Progress.NotStarted;
}

internal static void ResetPerAppDomainProgress()
{
  Module1.perAppDomainProgress = b.Progress.NotStarted;
}

/// <summary>
/// The failure message is set before aei runs, so any failure reported from the message handle
/// after this point carries this text.
/// </summary>
[SecuritySafeCritical]
internal static unsafe void InitializeDefaultDomain([In] b.LanguageSupport* self)
{
  Module1.SetMessageText((ed*) self, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
  Module1.aei();
}

/// <summary>
/// Stores this stage's failure text first, then wraps OnDomainUnload in an EventHandler and hands
/// it to AddUnloadHandler.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe void RegisterUnloadEvents([In] b.LanguageSupport* self)
{
  Module1.SetMessageText((ed*) self, "The C++ module failed to load during registration for the unload events.\n");
  EventHandler handler = new EventHandler(Module1.OnDomainUnload);
  Module1.AddUnloadHandler(handler);
}

/// <summary>
/// Calls _app_exit_callback. OnDomainUnload and CleanupAfterFailure call this whether or not their
/// decrement of ni reached zero.
/// </summary>
[SecurityCritical]
internal static void RunAppExitCallback()
{
  Module1._app_exit_callback();
}

/// <summary>
/// _exit_callback runs first, then nh is cleared. _cexit and the reset of the native startup state
/// happen only when nk was set, and nk is cleared with them, so a second call skips _cexit. nn is
/// cleared on every call, and cookie is ignored.
/// </summary>
[SecurityCritical]
internal static unsafe int ExitCallback(void* cookie)
{
  Module1._exit_callback();
  Module1.nh = false;
  if (Module1.nk)
  {
    Module1._cexit();
    Module1.__scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
    Module1.nk = false;
  }
  Module1.nn = false;
  return 0;
}

/// <summary>
/// Runs exit work at most once per initialized module: unload notifications after the first, or
/// before initialization, return without touching ni.
/// </summary>
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
[PrePrepareMethod]
[SecurityCritical]
internal static void OnDomainUnload([In] object sender, EventArgs args)
{
  // When moduleInitialized is 0 the Exchange never runs, so exitStarted stays 0 and a later unload
  // can still proceed. Otherwise, only the caller that swaps 0 for 1 continues.
  if (Module1.moduleInitialized == 0 || Interlocked.Exchange(ref Module1.exitStarted, 1) != 0)
    return;
  // The result of the decrement is captured before the app exit callback runs. Only the caller
  // that brings ni to 0 then calls aez.
  bool flag = Interlocked.Decrement(ref Module1.ni) == 0;
  Module1.RunAppExitCallback();
  if (!flag)
    return;
  Module1.aez();
}

/// <summary>
/// Unwinds like OnDomainUnload but without the exitStarted guard. If any step throws, the new
/// exception and the original failure both go to ThrowNestedLoadException.
/// </summary>
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
[DebuggerStepThrough]
[SecurityCritical]
internal static unsafe void CleanupAfterFailure([In] b.LanguageSupport* self, [In] Exception innerException)
{
  try
  {
    bool flag = Interlocked.Decrement(ref Module1.ni) == 0;
    Module1.RunAppExitCallback();
    if (!flag)
      return;
    Module1.aez();
  }
  catch (Exception ex)
  {
    Module1.ThrowNestedLoadException(innerException, ex);
  }
}

/// <summary>
/// Allocates the message handle. It must run before any SetMessageText or GetMessageText on the
/// same self.
/// </summary>
[SecurityCritical]
internal static unsafe b.LanguageSupport* ConstructLanguageSupport([In] b.LanguageSupport* self)
{
  Module1.AllocateMessageHandle((ed*) self);
  return self;
}

/// <summary>
/// Frees the handle and zeroes its slot. A later GetMessageText on self then fails when converting
/// the zero IntPtr to a GCHandle.
/// </summary>
[SecurityCritical]
internal static unsafe void DestructLanguageSupport([In] b.LanguageSupport* self)
{
  Module1.FreeMessageHandle((ed*) self);
}

/// <summary>
/// Sets a generic failure message, increments ni, then calls aew. On any exception it undoes the
/// increment only if it happened, then throws b.ModuleLoadException carrying the last stored
/// message and the cause.
/// </summary>
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe void InitializeLanguageSupport([In] b.LanguageSupport* self)
{
  bool flag = false;
  RuntimeHelpers.PrepareConstrainedRegions();
  try
  {
    Module1.SetMessageText((ed*) self, "The C++ module failed to load.\n");
    RuntimeHelpers.PrepareConstrainedRegions();
    // The increment and the flag are set in the finally of an empty try inside a constrained
    // region, so a thread abort cannot fall between them. That keeps CleanupAfterFailure from
    // decrementing a count that was never raised.
    try
    {
    }
    finally
    {
      Interlocked.Increment(ref Module1.ni);
      flag = true;
    }
    Module1.aew(self);
  }
  catch (Exception ex)
  {
    // If CleanupAfterFailure itself throws, its nested exception propagates and ThrowLoadException
    // below is never reached.
    if (flag)
      Module1.CleanupAfterFailure(self, ex);
    // GetMessageText returns the most recently stored text, so a stage that overwrote it, such as
    // InitializeDefaultDomain or RegisterUnloadEvents, decides the reported message.
    Module1.ThrowLoadException(Module1.GetMessageText((ed*) self), ex);
  }
}

/// <summary>
/// The first 8 bytes of self hold a GCHandle as a raw pointer. The result is the handle's target
/// cast to string, which is null until SetMessageText runs.
/// </summary>
[SecuritySafeCritical]
internal static unsafe string GetMessageText([In] ed* self)
{
  IntPtr intPtr = new IntPtr(*(long*) self);
  GCHandle handle = (GCHandle) intPtr;
  return (string) handle.Target;
}

/// <summary>
/// Replaces the handle's target in place. The handle itself stays the same, so changing the message
/// neither allocates nor frees a handle.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe ed* SetMessageText([In] ed* self, [In] string target)
{
  IntPtr intPtr = new IntPtr(*(long*) self);
  GCHandle handle = (GCHandle) intPtr;
  handle.Target = (object) target;
  return self;
}

/// <summary>
/// Frees the handle, then zeroes the slot so self no longer holds the freed handle value.
/// </summary>
[DebuggerStepThrough]
[SecurityCritical]
internal static unsafe void FreeMessageHandle([In] ed* self)
{
  IntPtr intPtr = new IntPtr(*(long*) self);
  GCHandle gcHandle = (GCHandle) intPtr;
  gcHandle.Free();
  *(long*) self = 0L;
}

/// <summary>
/// A handle to null reserves the slot before any message exists. Its IntPtr is written into the
/// first 8 bytes of self, where the message methods read it.
/// </summary>
[SecuritySafeCritical]
[DebuggerStepThrough]
internal static unsafe ed* AllocateMessageHandle([In] ed* self)
{
  IntPtr handle = (IntPtr) GCHandle.Alloc((object) null);
  *(long*) self = (long) handle.ToPointer();
  return self;
}

/// <summary>
/// Returns the handle of the module that defines b.ThisModule. ResolveMethodPointer resolves method
/// tokens against this module's metadata.
/// </summary>
[DebuggerStepThrough]
internal static ModuleHandle GetThisModuleHandle()
{
  return typeof (b.ThisModule).Module.ModuleHandle;
}

/// <summary>
/// Treats the pointer value as a metadata token. The cast to int keeps the low 32 bits, the token
/// is resolved in this module, and the method's native entry point is returned as a function
/// pointer. A token not found in the module makes ResolveMethodHandle throw.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe delegate*<void*> ResolveMethodPointer([In] delegate*<void*> methodToken)
{
  RuntimeMethodHandle methodHandle = Module1.GetThisModuleHandle().ResolveMethodHandle((int) (nint) methodToken);
  IntPtr functionPointer = methodHandle.GetFunctionPointer();
  return (delegate*<void*>) functionPointer.ToPointer();
}
}
