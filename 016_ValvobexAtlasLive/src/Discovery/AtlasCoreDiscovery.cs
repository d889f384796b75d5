using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Valvobex.Atlas.Live.Decoders;
using ConstCharPtrMarshaler = Valvobex.Atlas.Image.Helpers.ConstCharPtrMarshaler;

namespace Valvobex.Atlas.Live.Discovery
{
    /// <summary>
    /// Owns one native discovery handle for its whole lifetime. Dispose stops any running scan
    /// before freeing the handle, so no callback can fire into freed state.
    /// </summary>
    class AtlasCoreDiscovery : DisposableObject
    {
        /// <summary>
        /// Set once in the constructor and passed to every native call. It is freed only in
        /// DisposeUnmanagedResources.
        /// </summary>
        readonly IntPtr nativeDiscoveryPtr;

        public AtlasCoreDiscovery()
        {
            this.nativeDiscoveryPtr = CTS_Discovery_alloc();
        }

        protected override void DisposeUnmanagedResources()
        {
            // Stop comes before free so the native side no longer holds or invokes our callbacks
            // once the handle is gone.
            Stop();
            CTS_Discovery_free(nativeDiscoveryPtr);
            base.DisposeUnmanagedResources();
        }

        /// <summary>
        /// The adapter interface for camera discovery.
        /// </summary>
        public CommunicationInterface CommunicationInterface { get; private set; }

        /// <summary>
        /// Start scanning for cameras.
        /// </summary>
        /// <param name="communicationInterface">The adapter interface for camera discovery.</param>
        /// <param name="onCameraFound">Callback that is invoked when a camera is found.</param>
        /// <param name="onCameraLost">Callback that is invoked when a camera is lost.</param>
        public void Scan(
            CommunicationInterface communicationInterface,
            Action<CameraDeviceInfo> onCameraFound,
            Action<string> onCameraLost)
        {
            // Each scan starts with an empty list, so cameras seen in an earlier scan are reported
            // again.
            discoveredCameras = new List<CameraDeviceInfo>();
            this.CommunicationInterface = communicationInterface;

            // The wrapped delegates are kept in fields so the garbage collector cannot collect
            // them while native code still holds their function pointers. An existing wrapper is
            // reused, so callbacks passed to a later Scan are ignored while that wrapper lives.
            // Stop clears the found and lost wrappers, so onCameraFound and onCameraLost take
            // effect on a rescan.
            if (onCameraFoundDelegate == null)
            {
                onCameraFoundDelegate = WrapOnCameraFoundDelegate(onCameraFound);
            }

            if (onDiscoveryErrorDelegate == null)
            {
                onDiscoveryErrorDelegate = WrapOnDiscoveryError();
            }

            if (onCameraLostDelegate == null)
            {
                onCameraLostDelegate = WrapOnCameraLostDelegate(onCameraLost);
            }

            if (onDiscoveryFinishedDelegate == null)
            {
                onDiscoveryFinishedDelegate = WrapOnDiscoveryFinishedDelegate();
            }

            // The native side receives no context (IntPtr.Zero). The callbacks reach this
            // instance's state through their closures instead.
            CTS_Discovery_scan(
                nativeDiscoveryPtr,
                (int)communicationInterface,
                onCameraFoundDelegate,
                onDiscoveryErrorDelegate,
                onCameraLostDelegate,
                onDiscoveryFinishedDelegate,
                IntPtr.Zero);
        }

        /// <summary>
        /// Wraps a C# delegate into a delegate that can be invoked from unmanaged code.
        /// </summary>
        OnDiscoveryFinishedDelegate WrapOnDiscoveryFinishedDelegate()
        {
            // Ignores finish notifications. It exists only so the native scan gets a valid
            // function pointer.
            return (discoveredCamera, context) =>
            {
            };
        }

        /// <summary>
        /// Wraps a C# delegate into a delegate that can be invoked from unmanaged code.
        /// </summary>
        /// <param name="onCameraLost">The C# delegate that can be called when a camera was lost.</param>
        OnCameraLostDelegate WrapOnCameraLostDelegate(Action<string> onCameraLost)
        {
            // Builds the native lost-camera callback. It drops the camera from the local list by
            // device id and always forwards the id, even when that id was never reported as found.
            return ((nativeIdentity, context) =>
            {
                string deviceId = ConstCharPtrMarshaler.ToString(CTS_Identity_getDeviceId(nativeIdentity));

                // Removes at most one entry. The found callback never adds a duplicate id, so one
                // match is enough.
                CameraDeviceInfo camera = discoveredCameras.Where(x => x.DeviceIdentifier == deviceId).FirstOrDefault();
                if (camera != null)
                {
                    discoveredCameras.Remove(camera);
                }

                // The null check makes onCameraLost optional. onCameraFound has no such check.
                onCameraLost?.Invoke(deviceId);
            });
        }

        /// <summary>
        /// Wraps a C# delegate into a delegate that can be invoked from unmanaged code.
        /// </summary>
        OnDiscoveryErrorDelegate WrapOnDiscoveryError()
        {
            // Discovery errors are swallowed here and never reach the caller.
            return (adapter, error, context) =>
            {
            };
        }

        /// <summary>
        /// Wraps a C# delegate into a delegate that can be invoked from unmanaged code.
        /// </summary>
        /// <param name="onCameraFound">The C# delegate that can be called when a camera has found.</param>
        OnCameraFoundDelegate WrapOnCameraFoundDelegate(Action<CameraDeviceInfo> onCameraFound)
        {
            // Builds the native found-camera callback. A camera is reported at most once per scan,
            // keyed by its device id.
            return (discoveredCamera, context) =>
            {
                IntPtr nativeIdentity = CTS_DiscoveredCamera_getIdentity(discoveredCamera);
                string deviceId = ConstCharPtrMarshaler.ToString(CTS_Identity_getDeviceId(nativeIdentity));
                // If the id is already known, the camera is ignored. Repeated native announcements
                // therefore raise no duplicate events.
                if (discoveredCameras.Find(x => x.DeviceIdentifier == deviceId) != null)
                {
                    return;
                }

                string name = ConstCharPtrMarshaler.ToString(CTS_DiscoveredCamera_getDisplayName(discoveredCamera));
                CameraDeviceInfo camera = new CameraDeviceInfo()
                {
                    DeviceIdentifier = deviceId,
                    Name = name,
                };

                string ipAddress = ConstCharPtrMarshaler.ToString(CTS_Identity_getIpAddress(nativeIdentity));
                // IpSettings is only attached when the native identity has a non-empty address.
                // Non-network cameras leave it null.
                if (!string.IsNullOrEmpty(ipAddress))
                {
                    IpSettings ipSettings = new IpSettings()
                    {
                        IsValid = true,
                        IpAddress = ipAddress
                    };

                    camera.IpSettings = ipSettings;
                }

                // The camera is added before the callback runs, so a re-announcement during the
                // callback is still treated as a duplicate.
                discoveredCameras.Add(camera);

                // Invoked without a null check, so a null onCameraFound throws on the first camera
                // found.
                onCameraFound(camera);
            };
        }

        /// <summary>
        /// Stop scanning for cameras.
        /// </summary>
        public void Stop()
        {
            CTS_Discovery_stop(nativeDiscoveryPtr);
            // Clearing these wrappers makes the next Scan build new ones from its onCameraFound
            // and onCameraLost arguments.
            onCameraFoundDelegate = null;
            onCameraLostDelegate = null;
        }

        /// <summary>
        /// Indicates whether a camera discovery process is running.
        /// </summary>
        public bool IsScanning
        {
            get { return CTS_Discovery_isScanning(nativeDiscoveryPtr); }
        }

        OnDiscoveryFinishedDelegate onDiscoveryFinishedDelegate = null;
        OnCameraLostDelegate onCameraLostDelegate = null;
        OnDiscoveryErrorDelegate onDiscoveryErrorDelegate = null;
        OnCameraFoundDelegate onCameraFoundDelegate = null;
        List<CameraDeviceInfo> discoveredCameras = null;

        /// <summary>
        /// Cdecl must match the native SDK's calling convention for callbacks, or the stack is
        /// corrupted on return.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void OnCameraFoundDelegate(IntPtr discoveredCamera, IntPtr context);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void OnCameraLostDelegate(IntPtr identity, IntPtr context);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void OnDiscoveryErrorDelegate(IntPtr adapter, IntPtr error, IntPtr context);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate void OnDiscoveryFinishedDelegate(IntPtr adapter, IntPtr context);

        [DllImport("c_thermal_sdk.dll", EntryPoint = "CTS_Discovery_alloc",
            CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CTS_Discovery_alloc();

        [DllImport("c_thermal_sdk.dll", EntryPoint = "CTS_Discovery_free",
            CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern void CTS_Discovery_free(IntPtr nativePtr);

        [DllImport("c_thermal_sdk.dll", EntryPoint = "CTS_Discovery_scan",
            CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern void CTS_Discovery_scan(
            IntPtr nativePtr,
            int communicationInterface,
            [MarshalAs(UnmanagedType.FunctionPtr)] OnCameraFoundDelegate onCameraFoundDelegate,
            [MarshalAs(UnmanagedType.FunctionPtr)] OnDiscoveryErrorDelegate onDiscoveryError,
            [MarshalAs(UnmanagedType.FunctionPtr)] OnCameraLostDelegate onCameraLost,
            [MarshalAs(UnmanagedType.FunctionPtr)] OnDiscoveryFinishedDelegate onDiscoveryFinished,
            IntPtr context
        );

        [DllImport("c_thermal_sdk.dll", EntryPoint = "CTS_Discovery_stop",
            CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern void CTS_Discovery_stop(IntPtr nativePtr);

        /// <summary>
        /// The native function returns a one-byte bool. Without I1 the marshaler would read four
        /// bytes.
        /// </summary>
        [return: MarshalAs(UnmanagedType.I1)]
        [DllImport("c_thermal_sdk.dll", EntryPoint = "CTS_Discovery_isScanning",
            CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern bool CTS_Discovery_isScanning(IntPtr nativePtr);

        [DllImport("c_thermal_sdk.dll", EntryPoint = "CTS_DiscoveredCamera_getIdentity",
            CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CTS_DiscoveredCamera_getIdentity(IntPtr nativePtr);

        [DllImport("c_thermal_sdk.dll", EntryPoint = "CTS_Identity_getDeviceId",
            CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CTS_Identity_getDeviceId(IntPtr nativePtr);

        [DllImport("c_thermal_sdk.dll", EntryPoint = "CTS_Identity_getIpAddress",
            CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CTS_Identity_getIpAddress(IntPtr nativePtr);

        [DllImport("c_thermal_sdk.dll", EntryPoint = "CTS_DiscoveredCamera_getDisplayName",
            CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr CTS_DiscoveredCamera_getDisplayName(IntPtr nativePtr);
    }
}
