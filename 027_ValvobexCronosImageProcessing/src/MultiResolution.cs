using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
namespace Valvobex.Cronos.ImageProcessing
{
	public class MultiResolution : global::System.IDisposable
	{
		private unsafe ῡ* panorama;
		private global::System.ValueType roi1;
		private global::System.ValueType roi2;
		private Point shift;
		private int firstBufferWidth;
		private int firstBufferHeight;
		private int firstBufferLength;
		private unsafe ushort* firstBuffer;
		private int secondBufferWidth;
		private int secondBufferHeight;
		private int secondBufferLength;
		private unsafe ushort* secondBuffer;
		public unsafe MultiResolution(ῡ* panorama)
		{
			this.panorama = panorama;
			global::System.Drawing.Rectangle rectangle,
							rectangle2;
			rectangle2 = default(global::System.Drawing.Rectangle);
			// The regions are stored boxed, so callers unbox them as Rectangle. They start empty.
			roi1 = (global::System.ValueType)rectangle2;
			rectangle = default(global::System.Drawing.Rectangle);
			roi2 = (global::System.ValueType)rectangle;
			firstBuffer = null;
			secondBuffer = null;
		}
		private void Destroy()
		{
			FreeBuffers();
		}
		private unsafe void FreeBuffers()
		{
			ushort* ptr;
			ushort* ptr2;
			ptr2 = firstBuffer;
			// Each pointer is nulled after freeing, so a later call from Destroy or Dispose skips
			// it instead of freeing it twice.
			if (ptr2 != null)
			{
				ValvobexImg._free(ptr2);
				firstBuffer = null;
			}
			ptr = secondBuffer;
			if (ptr != null)
			{
				ValvobexImg._free(ptr);
				secondBuffer = null;
			}
		}
		public global::System.ValueType Roi1
		{
			get
			{
				return roi1;
			}
		}
		public global::System.ValueType Roi2
		{
			get
			{
				return roi2;
			}
		}
		public Point Shift
		{
			get
			{
				return shift;
			}
		}
		private unsafe void Smooth(ImageData imageData, ImageData imageData2, int level)
		{
			Valvobex.Cronos.IR.Formats.IPixels pixels;
			Valvobex.Cronos.IR.Formats.IPixels pixels2;
			global::System.IntPtr intPtr;
			// Higher levels smooth less: level 2 gives sigma 0.5, level 4 gives 0.25. Level 0
			// gives infinity, not an exception, since this is float division.
			float sigma = 1f / (float)level;
			pixels = imageData.Pixels;
			intPtr = pixels.PixelData;
			void* pointer = intPtr.ToPointer();
			int width = pixels.Width;
			int height = pixels.Height;
			int stride = pixels.Stride;
			// Each image uses its own buffer and dimensions, with one sigma on both axes.
			ushort* buffer = firstBuffer;
			int bufferLength = firstBufferLength;
			int bufferWidth = firstBufferWidth;
			int bufferHeight = firstBufferHeight;
			double sigmaX = sigma;
			double sigmaY = sigmaX;
			ValvobexImg._smoothInFrequencyDomain((ushort*)pointer, width, height, stride, buffer, bufferLength, bufferWidth, bufferHeight, sigmaX, sigmaY);
			pixels2 = imageData2.Pixels;
			intPtr = pixels2.PixelData;
			void* pointer2 = intPtr.ToPointer();
			int width2 = pixels2.Width;
			int height2 = pixels2.Height;
			int stride2 = pixels2.Stride;
			ushort* buffer2 = secondBuffer;
			int bufferLength2 = secondBufferLength;
			int bufferWidth2 = secondBufferWidth;
			int bufferHeight2 = secondBufferHeight;
			sigmaX = sigma;
			sigmaY = sigmaX;
			ValvobexImg._smoothInFrequencyDomain((ushort*)pointer2, width2, height2, stride2, buffer2, bufferLength2, bufferWidth2, bufferHeight2, sigmaX, sigmaY);
		}
		private static int IndexOfMinimum(float[] array)
		{
			int next;
			int result = -1;
			float minimum = float.MaxValue;
			int index = 0;
			int count;
			// Returns -1 for an empty array. Only values strictly below float.MaxValue can win, so
			// all-MaxValue, infinity or NaN input also gives -1. Ties keep the first index.
			int length = (count = array.Length);
			if (0 < length)
			{
				do
				{
					float value = array[index];
					if (value < minimum)
					{
						minimum = value;
						result = index;
					}
					next = index + 1;
					index = next;
				}
				while (next < count);
			}
			return result;
		}
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			FreeBuffers();
		}
		public void Dispose()
		{
			Dispose(true);
			global::System.GC.SuppressFinalize(this);
		}
	}
}
