/*
 * Wraps a native image-processing object from ImageProcessingWrapper.dll for JPEG decoding and
 * encoding. The constructor allocates the native object and keeps its handle in nativePtr, and
 * every call passes that handle. The handle is freed once through the DisposableObject pattern,
 * from either Dispose or the finalizer. Managed arrays are pinned with GCHandle for the length of
 * each native call so that their address stays fixed, and each pin is released in a finally block.
 * Encoded JPEG results are copied from native memory into new managed arrays.
 */
namespace ImgProc.Helpers
{
    using Valvobex.Cronos.Interfaces;
    using System;
    using System.Runtime.InteropServices;

    internal class NativeImageProcessing : DisposableObject
    {
        /// <summary>
        /// Set to zero after the native object is freed; the free path checks for zero, so it runs
        /// only once.
        /// </summary>
        private IntPtr nativePtr;

        [DllImport("ImageProcessingWrapper.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern IntPtr Image_Processing_alloc();

        [DllImport("ImageProcessingWrapper.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern void Image_Processing_free(IntPtr nativePtr);

        [DllImport("ImageProcessingWrapper.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern IntPtr Image_Processing_ArgbToJpg(IntPtr nativePtr, IntPtr argb, int offset, int width, int height, ref int sizeJpg);

        [DllImport("ImageProcessingWrapper.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern IntPtr Image_Processing_PpmToJpg(IntPtr nativePtr, IntPtr ppm, int sizePpm, ref int sizeJpg);

        [DllImport("ImageProcessingWrapper.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern IntPtr Image_Processing_JpgToArgbRotate(IntPtr nativePtr, IntPtr jpg, int sizeJpg, double rotation, ref int width, ref int height, ref int stride);

        [DllImport("ImageProcessingWrapper.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool Image_Processing_RenderImage(IntPtr nativePtr, IntPtr dst, int size);

        public NativeImageProcessing()
        {
            this.nativePtr = Image_Processing_alloc();
        }

        /// <summary>
        /// Runs on both Dispose and finalization, so the native object is released even when
        /// Dispose is never called.
        /// </summary>
        protected override void DisposeUnmanagedResources()
        {
            base.DisposeUnmanagedResources();

            if (this.nativePtr != IntPtr.Zero)
            {
                Image_Processing_free(this.nativePtr);
                this.nativePtr = IntPtr.Zero;
            }
        }

        public void DecodeJpg(IPixels pixels, byte[] jpg, double rotation)
        {
            GCHandle argbPinnedArray = GCHandle.Alloc(jpg, GCHandleType.Pinned);
            try
            {
                IntPtr jpgPtr = argbPinnedArray.AddrOfPinnedObject();

                int width = 0, height = 0, stride = 0;

                // The native call reports the decoded width, height and stride through the ref
                // arguments; a zero return means decoding produced no image.
                IntPtr resultPtr = Image_Processing_JpgToArgbRotate(this.nativePtr, jpgPtr, jpg.Length, rotation, ref width, ref height, ref stride);

                if (resultPtr != IntPtr.Zero)
                {
                    // SetSize comes before LockPixelData because in BitmapWrapper it disposes and
                    // replaces the bitmap, so locking first would lock the old one.
                    pixels.SetSize(width, height);
                    pixels.LockPixelData();
                    // The destination size is the target's row stride times its height: 640 by 480
                    // at 32bpp gives 2560 × 480 = 1,228,800 bytes.
                    Image_Processing_RenderImage(this.nativePtr, pixels.PixelData, pixels.Stride * pixels.Height);
                    pixels.UnlockPixelData();
                }
            }
            finally
            {
                if (argbPinnedArray.IsAllocated)
                {
                    argbPinnedArray.Free();
                }
            }
        }

        /// <summary>
        /// Encodes ARGB pixels starting at offset into a JPEG. Returns null when the native call
        /// returns zero or reports a size of zero.
        /// </summary>
        public byte[] ArgbToJpg(byte[] argb, int offset, int width, int height)
        {
            int sizeJpg = 0;

            GCHandle argbPinnedArray = GCHandle.Alloc(argb, GCHandleType.Pinned);
            try
            {
                IntPtr argbPtr = argbPinnedArray.AddrOfPinnedObject();

                IntPtr jpgPtr = Image_Processing_ArgbToJpg(this.nativePtr, argbPtr, offset, width, height, ref sizeJpg);
                if (jpgPtr != IntPtr.Zero)
                {
                    if (sizeJpg > 0)
                    {
                        byte[] jpg = new byte[sizeJpg];
                        // The encoded bytes are copied into a managed array of sizeJpg bytes
                        // before the pin on the input is released.
                        Marshal.Copy(jpgPtr, jpg, 0, jpg.Length);
                        return jpg;
                    }
                }
            }
            finally
            {
                if (argbPinnedArray.IsAllocated)
                {
                    argbPinnedArray.Free();
                }
            }

            return null;
        }

        /// <summary>
        /// Follows the same flow as ArgbToJpg, passing the whole PPM array and its length as the
        /// input.
        /// </summary>
        public byte[] PpmToJpg(byte[] ppm)
        {
            int sizeJpg = 0;

            GCHandle ppmPinnedArray = GCHandle.Alloc(ppm, GCHandleType.Pinned);
            try
            {
                IntPtr ppmPtr = ppmPinnedArray.AddrOfPinnedObject();

                IntPtr jpgPtr = Image_Processing_PpmToJpg(this.nativePtr, ppmPtr, ppm.Length, ref sizeJpg);
                if (jpgPtr != IntPtr.Zero)
                {
                    if (sizeJpg > 0)
                    {
                        byte[] jpg = new byte[sizeJpg];
                        Marshal.Copy(jpgPtr, jpg, 0, jpg.Length);
                        return jpg;
                    }
                }
            }
            finally
            {
                if (ppmPinnedArray.IsAllocated)
                {
                    ppmPinnedArray.Free();
                }
            }

            return null;
        }
    }
}
