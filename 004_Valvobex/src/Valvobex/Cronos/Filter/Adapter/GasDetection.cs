/*
 * Holds pointers to two native gas detectors, a plain one and a difference-based one, and forwards
 * pixel buffers and settings to them. Run uses the plain detector when it exists and falls back to
 * the panorama variant only when the plain one is null. If both are null, Run does nothing.
 * SetUseImageStabilisation applies the flag to every detector that is present, which can be both
 * of them. Dispose and Cleanup both free the native objects through ReleaseNative.
 */
using System;

using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.ImageProcessing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.Filter.Adapter
{
	public partial class GasDetection : IDisposable
	{
        private unsafe Valvobex.Cronos.ImageProcessing.GasDetection* _gasDetection;
	    private unsafe Valvobex.Cronos.ImageProcessing.GasDetectionDifference* _gasDetectionDif;

        private void Cleanup()
        {
            ReleaseNative();
        }

        public unsafe void SetUseImageStabilisation([MarshalAs(UnmanagedType.U1)] bool bUseStabilization)
	    {
            Valvobex.Cronos.ImageProcessing.GasDetection* ptr = _gasDetection;
            if (ptr != null)
            {
                Module1.SetUseImageStabilisation(ptr, bUseStabilization);
            }
            Valvobex.Cronos.ImageProcessing.GasDetectionDifference* ptr2 = _gasDetectionDif;
            if (ptr2 != null)
            {
                Module1.SetGDDifferenceUseImageStabilisation(ptr2, bUseStabilization);
            }
	    }

        public unsafe void Run(IPixels src1, IPixels src2, IPixels srcRGBA, IPixels dst)
        {
            if (_gasDetection != null)
            {
                // Both source images are read as 16-bit pixels, while the RGBA and destination
                // images are bytes. Width and height come from src1 alone, so all four images must
                // be at least that size.
                Module1.RunGasDetection(_gasDetection, (ushort*)src1.PixelData.ToPointer(), src1.Stride,
                    (ushort*)src2.PixelData.ToPointer(), src2.Stride, (byte*)srcRGBA.PixelData.ToPointer(),
                    srcRGBA.Stride, (byte*)dst.PixelData.ToPointer(), dst.Stride, src1.Width, src1.Height);
            }
            else if (_gasDetectionDif != null)
            {
                Module1.RunPanoramaGasDetection(_gasDetectionDif, (ushort*)src1.PixelData.ToPointer(), src1.Stride,
                    (ushort*)src2.PixelData.ToPointer(), src2.Stride, (byte*)srcRGBA.PixelData.ToPointer(),
                    srcRGBA.Stride, (byte*)dst.PixelData.ToPointer(), dst.Stride, src1.Width, src1.Height);
            }
        }
        /// <summary>
        /// This attribute lets corrupted-state exceptions raised in native code reach this method's
        /// handlers on .NET Framework.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The disposing flag is ignored, so the native objects are released on both the
            // explicit and the finalizer path.
            ReleaseNative();
        }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
