/*
 * Wraps a native plateau equalization object, which several Create overloads run in place or from
 * a source to a destination image. Each overload turns the fractional _plateau into an absolute
 * pixel count by multiplying it by the image's pixel count. For example, 0.01 on a 640×480 image
 * gives 3072. One overload also takes signal limits and LUT buffers, so that UpdateLUT can later
 * derive a following image's table from an earlier one. Every operation is skipped when the native
 * pointer is null.
 */
using System;
using Valvobex.Cronos.ImageProcessing;
using Valvobex.Cronos.IR.Formats;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Valvobex.Cronos.Filter.Adapter
{
	public partial class PlateauEqualization : IDisposable
	{
	    private unsafe Valvobex.Cronos.ImageProcessing.PlateauEqualization* _histogramEq;
	    private float _plateau;
	    private bool _useGPU;

        private void Cleanup()
        {
            ReleaseNative();
        }

        // create lut based on source
        public unsafe void Create(IPixels src, float lp, int minSignal, int maxSignal, IntPtr srcLUT, IntPtr dstLUT, int length)
        {
            if (_histogramEq != null)
            {
                // The plateau count is based on the source dimensions, which are also passed as
                // the processed size.
                var total = src.Width * src.Height;
                Module1.PlateauEqualization(_histogramEq, (ushort*)src.PixelData.ToPointer(), src.Stride,
                    src.Width, src.Height, lp, _plateau * total, minSignal, maxSignal, (int*)srcLUT.ToPointer(), (int*)dstLUT.ToPointer(), (int)length);

            }
        }

        public unsafe void Create(IPixels srcDst, float lp, int minSignal, int maxSignal)
        {
            if (_histogramEq != null)
            {
                var total = srcDst.Width * srcDst.Height;
                Module1.PlateauEqualization(_histogramEq, (ushort*)srcDst.PixelData.ToPointer(), srcDst.Stride,
                    srcDst.Width, srcDst.Height, lp, _plateau * total, minSignal, maxSignal);
            }
        }
        public unsafe void Create(IPixels src, IPixels dst, float lp, int minSignal, int maxSignal)
        {
            if (_histogramEq != null)
            {
                // In the two-image overloads, the destination's width and height set both the
                // pixel count and the processed area, so the source must be at least that large.
                var total = dst.Width * dst.Height;
                Module1.PlateauEqualization(_histogramEq, (ushort*)src.PixelData.ToPointer(), src.Stride, 
                    (ushort*)dst.PixelData.ToPointer(), dst.Stride, dst.Width, dst.Height, lp, _plateau * total, minSignal, maxSignal);

            }
        }
		public unsafe void Create( IPixels srcDst, float lp )
		{
			// This is the only overload that checks _useGPU, and it returns without changes when
			// the flag is set.
			if (_useGPU || _histogramEq == null)
			{
				// only works for CPU
				return;
			}
			var total = srcDst.Width * srcDst.Height;
			Module1.PlateauEqualization(_histogramEq, (ushort*)srcDst.PixelData.ToPointer(), srcDst.Stride, 
                srcDst.Width, srcDst.Height, lp, _plateau * total);
		}

        public unsafe void Create(IPixels src, IPixels dst, float lp)
        {
            if (_histogramEq != null)
            {
                var total = dst.Width * dst.Height;
                Module1.PlateauEqualization(_histogramEq, (ushort*)src.PixelData.ToPointer(), src.Stride, 
                    (ushort*)dst.PixelData.ToPointer(), dst.Stride, dst.Width, dst.Height, lp, _plateau * total);
            }
        }

        // update consecutive image LUT based on lut from previous image
        public unsafe void UpdateLUT(IntPtr srcLUT, IntPtr dstLUT, int length)
        {
            if (_histogramEq != null)
            {
                // Both LUT buffers are passed as int arrays holding length entries.
                Module1.UpdatePlateauLut(_histogramEq, (int*)srcLUT.ToPointer(), (int*)dstLUT.ToPointer(), (int)length);
            }
        }

		private void CheckGPUSupport()
		{
		}

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // ReleaseNative runs whether or not disposing is true.
            ReleaseNative();
        }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
