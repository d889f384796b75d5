/*
 * Wraps one native Spinnaker wrapper instance in a managed object: the constructor allocates a
 * native handle, each method passes that handle to an exported C function, and disposal frees it.
 * Native integer result codes are cast directly to GigeVisionError, and getters return their value
 * through an out parameter. Grab copies each native frame into a managed byte array that is kept
 * and reused across calls. GigeVisionCamera creates a new wrapper on each Connect, and
 * GigeVisionStream calls StartGrabbing, then Grab from its grab thread, then StopGrabbing on the
 * wrapper the camera returns.
 */
using System;
using System.Runtime.InteropServices;
using Valvobex.Atlas.Gigevision.Streaming;
using Valvobex.Atlas.Image.Helpers;

namespace Valvobex.Atlas.Gigevision
{
    internal class NativeSpinnakerWrapper : DisposableObject
    {
        /// <summary>
        /// All imports use the cdecl convention, and string arguments carry MarshalAs LPStr, so
        /// they are sent as narrow ANSI strings even though CharSet is Unicode.
        /// </summary>
        [DllImport("Valvobex.Atlas.SpinnakerWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr VALVOBEX_Spinnaker_alloc();

        [DllImport("Valvobex.Atlas.SpinnakerWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern void VALVOBEX_Spinnaker_free(IntPtr nativePtr);

        [DllImport("Valvobex.Atlas.SpinnakerWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int VALVOBEX_Spinnaker_connect(IntPtr nativePtr, [MarshalAs(UnmanagedType.LPStr)] string ip);

        [DllImport("Valvobex.Atlas.SpinnakerWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern void VALVOBEX_Spinnaker_disconnect(IntPtr nativePtr);

        /// <summary>
        /// The return value is marshaled as a single byte, so any nonzero byte becomes true.
        /// </summary>
        [DllImport("Valvobex.Atlas.SpinnakerWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool VALVOBEX_Spinnaker_heartbeat(IntPtr nativePtr);

        [DllImport("Valvobex.Atlas.SpinnakerWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern void VALVOBEX_Spinnaker_updateRbfo(IntPtr nativePtr);

        [DllImport("Valvobex.Atlas.SpinnakerWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int VALVOBEX_Spinnaker_startGrabbing(IntPtr nativePtr);

        [DllImport("Valvobex.Atlas.SpinnakerWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern void VALVOBEX_Spinnaker_stopGrabbing(IntPtr nativePtr);

        /// <summary>
        /// Returns a pointer to the native frame data and writes the result code and the frame's
        /// byte count through the two ref parameters.
        /// </summary>
        [DllImport("Valvobex.Atlas.SpinnakerWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr VALVOBEX_Spinnaker_grabImage(IntPtr nativePtr, ref int error, ref int sizeBuffer);

        [DllImport("Valvobex.Atlas.SpinnakerWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int VALVOBEX_Spinnaker_getInteger(IntPtr nativePtr, [MarshalAs(UnmanagedType.LPStr)] string resource, ref int value);

        [DllImport("Valvobex.Atlas.SpinnakerWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int VALVOBEX_Spinnaker_setInteger(IntPtr nativePtr, [MarshalAs(UnmanagedType.LPStr)] string resource, int value);

        [DllImport("Valvobex.Atlas.SpinnakerWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int VALVOBEX_Spinnaker_getFloat(IntPtr nativePtr, [MarshalAs(UnmanagedType.LPStr)] string resource, ref float value);

        [DllImport("Valvobex.Atlas.SpinnakerWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int VALVOBEX_Spinnaker_setFloat(IntPtr nativePtr, [MarshalAs(UnmanagedType.LPStr)] string resource, float value);

        [DllImport("Valvobex.Atlas.SpinnakerWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int VALVOBEX_Spinnaker_getBool(IntPtr nativePtr, [MarshalAs(UnmanagedType.LPStr)] string resource, ref int value);

        [DllImport("Valvobex.Atlas.SpinnakerWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int VALVOBEX_Spinnaker_setBool(IntPtr nativePtr, [MarshalAs(UnmanagedType.LPStr)] string resource, int value);

        [DllImport("Valvobex.Atlas.SpinnakerWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int VALVOBEX_Spinnaker_executeCmd(IntPtr nativePtr, [MarshalAs(UnmanagedType.LPStr)] string resource);

        [DllImport("Valvobex.Atlas.SpinnakerWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int VALVOBEX_Spinnaker_getEnumInt(IntPtr nativePtr, [MarshalAs(UnmanagedType.LPStr)] string resource, ref int value);

        [DllImport("Valvobex.Atlas.SpinnakerWrapper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int VALVOBEX_Spinnaker_setEnumInt(IntPtr nativePtr, [MarshalAs(UnmanagedType.LPStr)] string resource, int value);

        /// <summary>
        /// Set once in the constructor and passed as the first argument to every native call until
        /// disposal frees it.
        /// </summary>
        private readonly IntPtr nativeSpinnakerPtr;
        /// <summary>
        /// A frame buffer that is reused and only grows, so its length can exceed the size of the
        /// current frame.
        /// </summary>
        private byte[] imageBuffer;
        /// <summary>
        /// Byte count of the last frame, written by the native grab call.
        /// </summary>
        private int sizeBuffer;

        public NativeSpinnakerWrapper()
        {
            nativeSpinnakerPtr = VALVOBEX_Spinnaker_alloc();
        }

        protected override void DisposeUnmanagedResources()
        {
            VALVOBEX_Spinnaker_free(nativeSpinnakerPtr);
            base.DisposeUnmanagedResources();
        }

        public  GigeVisionError Connect(string ip)
        {
            return (GigeVisionError) VALVOBEX_Spinnaker_connect(nativeSpinnakerPtr, ip);
        }

        public  void Disconnect()
        {
            VALVOBEX_Spinnaker_disconnect(nativeSpinnakerPtr);
        }

        public  GigeVisionError StartGrabbing()
        {
            return (GigeVisionError) VALVOBEX_Spinnaker_startGrabbing(nativeSpinnakerPtr);
        }

        public  void StopGrabbing()
        {
            VALVOBEX_Spinnaker_stopGrabbing(nativeSpinnakerPtr);
        }

        public  GigeVisionError Grab(out byte[] frame, out int size)
        {
            int err = 0;
            // sizeBuffer is passed by ref, so the native side overwrites it with the size of the
            // grabbed frame.
            IntPtr ptrFrame = VALVOBEX_Spinnaker_grabImage(nativeSpinnakerPtr, ref err, ref sizeBuffer);

            // A result code of 0 is treated as success, and only then is the pointer read.
            if (err == 0)
            {
                // Example: a first frame of 640000 bytes allocates 641024 bytes; a later
                // 641000-byte frame fits and reuses that buffer, while a 642000-byte frame
                // allocates 643024. The buffer never shrinks.
                if (imageBuffer == null || sizeBuffer > imageBuffer.Length)
                {
                    imageBuffer = new byte[sizeBuffer + 1024]; // To have extra space for metadata
                }
                // Only sizeBuffer bytes are copied, so any bytes beyond them still hold data from
                // earlier frames.
                Marshal.Copy(ptrFrame, imageBuffer, 0, sizeBuffer);
                // The caller receives the shared buffer itself, so the next successful Grab
                // overwrites its contents; callers must read only the first size bytes.
                frame = imageBuffer;
                size = sizeBuffer;
                return (GigeVisionError) err;
            }
            // On failure no buffer is returned and size is 0, and the native code is passed back
            // to the caller.
            frame = null;
            size = 0;
            return (GigeVisionError) err;
        }

        public int Timeout
        {
            get { return 1000; }
            set
            {
                
            }
        }

        public  GigeVisionError GetInteger(string resource, out int value)
        {
            // The value starts at 0, so it stays 0 if the native call does not write to it.
            value = 0;
            return (GigeVisionError) VALVOBEX_Spinnaker_getInteger(nativeSpinnakerPtr, resource, ref value);
        }

        public  GigeVisionError SetInteger(string resource, int value)
        {
            return (GigeVisionError) VALVOBEX_Spinnaker_setInteger(nativeSpinnakerPtr, resource, value);
        }

        public  GigeVisionError SetFloat(string resource, float value)
        {
            return (GigeVisionError) VALVOBEX_Spinnaker_setFloat(nativeSpinnakerPtr, resource, value);
        }

        public  GigeVisionError GetFloat(string resource, out float value)
        {
            // As in GetInteger, 0.0 is returned unless the native call writes a value.
            value = 0.0f;

            return  (GigeVisionError) VALVOBEX_Spinnaker_getFloat(nativeSpinnakerPtr, resource, ref value);
        }

        public  GigeVisionError SetBool(string resource, bool value)
        {
            // Booleans cross the native boundary as ints: true as 1, false as 0.
            return (GigeVisionError) VALVOBEX_Spinnaker_setBool(nativeSpinnakerPtr, resource, value ? 1 : 0);
        }

        public  GigeVisionError GetBool(string resource, out bool value)
        {
            int res = 0;
            GigeVisionError err = (GigeVisionError) VALVOBEX_Spinnaker_getBool(nativeSpinnakerPtr, resource, ref res);
            // Any nonzero int from the native side reads as true, and value is set even when err
            // is not OK.
            value = res != 0;
            return err;
        }

        public  GigeVisionError ExecuteCommand(string resource)
        {
            return (GigeVisionError) VALVOBEX_Spinnaker_executeCmd(nativeSpinnakerPtr, resource);
        }

        public  GigeVisionError GetEnumInt(string resource, out int value)
        {
            // Enumeration entries are read and written as their integer values, not by name.
            value = 0;
            return (GigeVisionError) VALVOBEX_Spinnaker_getEnumInt(nativeSpinnakerPtr, resource, ref value);
        }

        public  GigeVisionError SetEnumInt(string resource, int value)
        {
            return (GigeVisionError) VALVOBEX_Spinnaker_setEnumInt(nativeSpinnakerPtr, resource, value);
        }

        public  void UpdateRbfo()
        {
            // The native call returns nothing, so no result code reaches the caller.
            VALVOBEX_Spinnaker_updateRbfo(nativeSpinnakerPtr);
        }

        public  bool Heartbeat()
        {
            // GigeVisionCamera.Heartbeat calls this only while IsConnected is true.
            return VALVOBEX_Spinnaker_heartbeat(nativeSpinnakerPtr);
        }
        
    }
}
