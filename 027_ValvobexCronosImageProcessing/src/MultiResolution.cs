/*
 * Aligns two 16-bit images by finding where the second sits over the first at reduced resolution.
 * ExtractOverlap picks a level that is a power of ScaleDownFactor and allocates two native buffers
 * the size of each image divided by level. While the pixel data is locked, Smooth fills those
 * buffers with frequency-domain smoothed copies. Match then scores every candidate origin in the
 * buffers, and the winning origin is multiplied back by level to give Shift, Roi1 and Roi2. The
 * buffers are kept in fields between calls, replaced on each ExtractOverlap and released by
 * Dispose.
 */
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
namespace Valvobex.Cronos.ImageProcessing
{
	public class MultiResolution : global::System.IDisposable
	{
		private Panorama panorama;
		/// <summary>
		/// Stored boxed as a ValueType but always holds a Rectangle; it is empty until
		/// ExtractOverlap succeeds.
		/// </summary>
		private global::System.ValueType roi1;
		private global::System.ValueType roi2;
		private Point shift;
		private int firstBufferWidth;
		private int firstBufferHeight;
		private int firstBufferLength;
		/// <summary>
		/// Native memory from _malloc, sized firstBufferLength ushorts (twice that in bytes), or
		/// null when nothing is allocated.
		/// </summary>
		private unsafe ushort* firstBuffer;
		private int secondBufferWidth;
		private int secondBufferHeight;
		private int secondBufferLength;
		private unsafe ushort* secondBuffer;
		public unsafe MultiResolution(Panorama panorama)
		{
			this.panorama = panorama;
			global::System.Drawing.Rectangle rectangle,
							rectangle2;
			rectangle2 = default(global::System.Drawing.Rectangle);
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
		/// <summary>
		/// Each pointer is set to null after it is freed, so ExtractOverlap followed by Dispose, or
		/// Dispose called twice, frees each block only once.
		/// </summary>
		private unsafe void FreeBuffers()
		{
			ushort* second;
			ushort* first;
			first = firstBuffer;
			if (first != null)
			{
				ValvobexImg._free(first);
				firstBuffer = null;
			}
			second = secondBuffer;
			if (second != null)
			{
				ValvobexImg._free(second);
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
		/// <summary>
		/// Both images must already be locked; ExtractOverlap does this. Sigma is 1/level on both
		/// axes, for example 0.25 at level 4, and each image writes into its own buffer.
		/// </summary>
		private unsafe void Smooth(ImageData imageData, ImageData imageData2, int level)
		{
			Valvobex.Cronos.IR.Formats.IPixels pixels;
			Valvobex.Cronos.IR.Formats.IPixels pixels2;
			global::System.IntPtr intPtr;
			float sigma = 1f / (float)level;
			pixels = imageData.Pixels;
			intPtr = pixels.PixelData;
			void* pointer = intPtr.ToPointer();
			int width = pixels.Width;
			int height = pixels.Height;
			int stride = pixels.Stride;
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
		/// <summary>
		/// The comparison is strict, so ties keep the first index. The result is -1 for an empty
		/// array or when every entry is float.MaxValue, which is how Match marks origins it never
		/// scored.
		/// </summary>
		private static int IndexOfMinimum(float[] array)
		{
			int next;
			int result = -1;
			float minimum = float.MaxValue;
			int index = 0;
			int count;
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
		/// <summary>
		/// Finds where the second image overlaps the first on images smoothed and scaled down by
		/// ScaleDownFactor until they would fall below MinDownsampleSize, with the coarse parameters.
		/// Shift is the second image's origin in the first image's pixels; Roi1 and Roi2 the overlap in each.
		/// </summary>
		public unsafe bool ExtractOverlap(ImageData imageData, ImageData imageData2)
		{
			Parameters parameters = DefaultParameters.Course;
			Valvobex.Cronos.IR.Formats.IPixels pixels = imageData.Pixels;
			Valvobex.Cronos.IR.Formats.IPixels pixels2 = imageData2.Pixels;
			int level = 1;
			// Integer division. With a minimum height of 1000, a factor of 2 and MinDownsampleSize
			// 100, the quotients are 500, 250 and 125, giving level 8; 62 would fall below 100.
			while (Math.Min(pixels.Height, pixels2.Height) / (level * parameters.ScaleDownFactor) >= parameters.MinDownsampleSize)
			{
				level *= parameters.ScaleDownFactor;
			}
			// Releases the buffers from any earlier call before they are sized again for these
			// images.
			FreeBuffers();
			firstBufferWidth = pixels.Width / level;
			firstBufferHeight = pixels.Height / level;
			firstBufferLength = firstBufferWidth * firstBufferHeight;
			firstBuffer = (ushort*)ValvobexImg._malloc((ulong)(firstBufferLength * 2));
			secondBufferWidth = pixels2.Width / level;
			secondBufferHeight = pixels2.Height / level;
			secondBufferLength = secondBufferWidth * secondBufferHeight;
			secondBuffer = (ushort*)ValvobexImg._malloc((ulong)(secondBufferLength * 2));
			// Unlocked in reverse order inside finally, so both images are released even if
			// smoothing throws.
			pixels.LockPixelData();
			pixels2.LockPixelData();
			try
			{
				Smooth(imageData, imageData2, level);
			}
			finally
			{
				pixels2.UnlockPixelData();
				pixels.UnlockPixelData();
			}
			Size spot = panorama.SpotSize;
			// The least overlap accepted is the panorama spot size at this level, never below one
			// pixel.
			Size minimum = new Size(Math.Max(1, spot.Width / level), Math.Max(1, spot.Height / level));
			// X runs from the second image hanging left with only minimum.Width columns shared, to
			// the first image's right edge less minimum.Width; Right is exclusive, hence +1. With
			// widths 100 and 80 and minimum 10, X spans -70..90, which is 161 candidates.
			Rectangle shifts = Rectangle.FromLTRB(minimum.Width - secondBufferWidth, minimum.Height - secondBufferHeight, firstBufferWidth - minimum.Width + 1, firstBufferHeight - minimum.Height + 1);
			Point found;
			// The buffers are tightly packed ushorts, so the stride in bytes is the width times 2.
			if (!Match(firstBuffer, firstBufferWidth, firstBufferHeight, firstBufferWidth * 2, secondBuffer, secondBufferWidth, secondBufferHeight, secondBufferWidth * 2, shifts, minimum, parameters, out found))
			{
				return false;
			}
			// Scaled back to full resolution, so it is accurate only to level pixels: found (5,-3)
			// at level 8 gives (40,-24).
			shift = new Point(found.X * level, found.Y * level);
			Rectangle overlap = Rectangle.Intersect(new Rectangle(0, 0, pixels.Width, pixels.Height), new Rectangle(shift, new Size(pixels2.Width, pixels2.Height)));
			roi1 = overlap;
			// The same overlap translated into the second image's coordinates.
			roi2 = new Rectangle(overlap.X - shift.X, overlap.Y - shift.Y, overlap.Width, overlap.Height);
			return true;
		}
		/// <summary>
		/// Tries every origin of the second 16-bit image in the shifts rectangle (in the first image's
		/// pixels) whose overlap is at least minimum, and takes the one of least mean absolute difference.
		/// The match is judged by Utilities.ThresholdResult: distance is that difference over the mean
		/// absolute deviation of the first image in the overlap, the outlier ratio the share of pixels
		/// differing by more than that deviation, the peak sharpness the mean difference over all tried
		/// origins divided by the least.
		/// </summary>
		internal static unsafe bool Match(ushort* first, int width, int height, int stride, ushort* second, int width2, int height2, int stride2, Rectangle shifts, Size minimum, Parameters parameters, out Point shift)
		{
			// One cost per candidate origin in row-major order; index % Width and index / Width
			// recover the origin.
			float[] costs = new float[shifts.Width * shifts.Height];
			float sum = 0f;
			int tried = 0;
			for (int index = 0; index < costs.Length; index++)
			{
				// Origins left at float.MaxValue are skipped by IndexOfMinimum.
				costs[index] = float.MaxValue;
				Point origin = new Point(shifts.X + index % shifts.Width, shifts.Y + index / shifts.Width);
				Rectangle overlap = Rectangle.Intersect(new Rectangle(0, 0, width, height), new Rectangle(origin, new Size(width2, height2)));
				if (overlap.Width >= minimum.Width && overlap.Height >= minimum.Height)
				{
					double total = 0;
					for (int y = overlap.Top; y < overlap.Bottom; y++)
					{
						ushort* row = (ushort*)((byte*)first + y * stride);
						// Row y of the first image meets row y - origin.Y of the second.
						ushort* row2 = (ushort*)((byte*)second + (y - origin.Y) * stride2);
						for (int x = overlap.Left; x < overlap.Right; x++)
						{
							total += Math.Abs(row[x] - row2[x - origin.X]);
						}
					}
					// Dividing by the area makes overlaps of different sizes comparable.
					costs[index] = (float)(total / (overlap.Width * overlap.Height));
					sum += costs[index];
					tried++;
				}
			}
			int best = IndexOfMinimum(costs);
			shift = best < 0 ? default(Point) : new Point(shifts.X + best % shifts.Width, shifts.Y + best / shifts.Width);
			// No candidate reached the minimum overlap; shift was set to the default point above.
			if (best < 0)
			{
				return false;
			}
			Rectangle area = Rectangle.Intersect(new Rectangle(0, 0, width, height), new Rectangle(shift, new Size(width2, height2)));
			int count = area.Width * area.Height;
			// Mean, then mean absolute deviation, of the first image over the best overlap only;
			// this deviation scales the distance and sets the outlier threshold.
			double mean = 0, deviation = 0;
			for (int y = area.Top; y < area.Bottom; y++)
			{
				ushort* row = (ushort*)((byte*)first + y * stride);
				for (int x = area.Left; x < area.Right; x++)
				{
					mean += row[x];
				}
			}
			mean /= count;
			for (int y = area.Top; y < area.Bottom; y++)
			{
				ushort* row = (ushort*)((byte*)first + y * stride);
				for (int x = area.Left; x < area.Right; x++)
				{
					deviation += Math.Abs(row[x] - mean);
				}
			}
			deviation /= count;
			int outliers = 0;
			for (int y = area.Top; y < area.Bottom; y++)
			{
				ushort* row = (ushort*)((byte*)first + y * stride);
				ushort* row2 = (ushort*)((byte*)second + (y - shift.Y) * stride2);
				for (int x = area.Left; x < area.Right; x++)
				{
					if (Math.Abs(row[x] - row2[x - shift.X]) > deviation)
					{
						outliers++;
					}
				}
			}
			// A perfect match gives distance 0 directly, without dividing by a deviation that may
			// itself be zero.
			float distance = costs[best] == 0f ? 0f : (float)(costs[best] / deviation);
			// The third argument is the average cost of all scored origins over the best one, at
			// least 1 and larger when the minimum stands out.
			return Utilities.ThresholdResult(distance, (float)outliers / count, sum / tried / costs[best], parameters);
		}
		/// <summary>
		/// Frees the native buffers whether or not disposing is true.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			FreeBuffers();
		}
		public void Dispose()
		{
			Dispose(true);
			// The buffers are already released, so finalization is suppressed.
			global::System.GC.SuppressFinalize(this);
		}
	}
}
