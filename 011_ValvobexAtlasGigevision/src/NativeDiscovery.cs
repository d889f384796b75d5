/*
 * Lists GigE Vision devices through a native discovery library. The constructor allocates one
 * native discovery object, and every call passes its pointer back. Scan asks that object for a
 * device count and then reads six strings per index into GigeVisionDevice records. Disposing frees
 * the object through DisposeUnmanagedResources.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Valvobex.Atlas.Image.Helpers;

namespace Valvobex.Atlas.Gigevision
{
    /// <summary>
    /// Wraps one native discovery handle, allocated in the constructor and freed on dispose.
    /// </summary>
    internal class NativeDiscovery : DisposableObject
    {
        /// <summary>
        /// Every import uses the same library name and the C calling convention. The string getters
        /// return raw pointers, which Scan converts itself.
        /// </summary>
        [DllImport(CLibSettingsSpinnakerDiscovery.Name, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr VALVOBEX_SpinnakerDiscovery_alloc();

        [DllImport(CLibSettingsSpinnakerDiscovery.Name, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern void VALVOBEX_SpinnakerDiscovery_free(IntPtr nativePtr);

        [DllImport(CLibSettingsSpinnakerDiscovery.Name, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int VALVOBEX_SpinnakerDiscovery_scan(IntPtr nativePtr);

        [DllImport(CLibSettingsSpinnakerDiscovery.Name, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr VALVOBEX_SpinnakerDiscovery_getDeviceId(IntPtr nativePtr, int index);

        [DllImport(CLibSettingsSpinnakerDiscovery.Name, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr VALVOBEX_SpinnakerDiscovery_getName(IntPtr nativePtr, int index);

        [DllImport(CLibSettingsSpinnakerDiscovery.Name, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr VALVOBEX_SpinnakerDiscovery_getModel(IntPtr nativePtr, int index);

        [DllImport(CLibSettingsSpinnakerDiscovery.Name, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr VALVOBEX_SpinnakerDiscovery_getIp(IntPtr nativePtr, int index);

        [DllImport(CLibSettingsSpinnakerDiscovery.Name, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr VALVOBEX_SpinnakerDiscovery_getSubnetMask(IntPtr nativePtr, int index);

        [DllImport(CLibSettingsSpinnakerDiscovery.Name, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr VALVOBEX_SpinnakerDiscovery_getMac(IntPtr nativePtr, int index);

        /// <summary>
        /// Held from construction until DisposeUnmanagedResources frees it; being readonly, it is
        /// never replaced.
        /// </summary>
        private readonly IntPtr nativeDiscoveryPtr;

        public NativeDiscovery()
        {
            nativeDiscoveryPtr = VALVOBEX_SpinnakerDiscovery_alloc();
        }

        protected override void DisposeUnmanagedResources()
        {
            // Frees the native object before the base class finishes its own cleanup.
            VALVOBEX_SpinnakerDiscovery_free(nativeDiscoveryPtr);
            base.DisposeUnmanagedResources();
        }

        /// <summary>
        /// Indexes run from 0 to the count returned by this scan.
        /// </summary>
        public List<GigeVisionDevice> Scan()
        {
            // The count comes from this scan, so indexes stay below it; a zero or negative count
            // gives an empty list.
            int numberOfDevices = VALVOBEX_SpinnakerDiscovery_scan(nativeDiscoveryPtr);
            var devices = new List<GigeVisionDevice>();
            for (int i = 0; i < numberOfDevices; i++)
            {
                // Each string is read as ANSI, and the returned pointers are not freed here. A
                // null pointer gives a null property.
                devices.Add(new GigeVisionDevice
                {
                    DeviceId = Marshal.PtrToStringAnsi(VALVOBEX_SpinnakerDiscovery_getDeviceId(nativeDiscoveryPtr, i)),
                    Name = Marshal.PtrToStringAnsi(VALVOBEX_SpinnakerDiscovery_getName(nativeDiscoveryPtr, i)),
                    Model = Marshal.PtrToStringAnsi(VALVOBEX_SpinnakerDiscovery_getModel(nativeDiscoveryPtr, i)),
                    IpAddress = Marshal.PtrToStringAnsi(VALVOBEX_SpinnakerDiscovery_getIp(nativeDiscoveryPtr, i)),
                    SubnetMask = Marshal.PtrToStringAnsi(VALVOBEX_SpinnakerDiscovery_getSubnetMask(nativeDiscoveryPtr, i)),
                    MacAddress = Marshal.PtrToStringAnsi(VALVOBEX_SpinnakerDiscovery_getMac(nativeDiscoveryPtr, i)),
                });
            }

            return devices;
        }
    }
}
