using System;

namespace Valvobex.Atlas.Image.Interfaces
{
	/// <summary>
	/// Describes functionality for interacting with pixels.
	/// </summary>
	public interface IPixels
	{
		/// <summary>
		/// Gets the width in pixels.
		/// </summary>
		int Width { get; }

		/// <summary>
		/// Gets the height in pixels.
		/// </summary>
		int Height { get; }

		/// <summary>
		/// Gets the pixel format.
		/// </summary>
		ImagePixelFormat PixelFormat { get; }

		/// <summary>
		/// Gets the number of bytes per row.
		/// </summary>
		int Stride { get; }

		/// <summary>
		/// Gets a pointer to the pixel data.
		/// </summary>
		IntPtr PixelData { get; }

		/// <summary>
		/// Called to lock the pixel data.
		/// </summary>
		/// <seealso cref="PixelData"/>
		/// <seealso cref="UnlockPixelData"/>
		void LockPixelData();

		/// <summary>
		/// Called after the pixel data has been locked.
		/// </summary>
		/// <seealso cref="PixelData"/>
		/// <seealso cref="LockPixelData"/>
		void UnlockPixelData();

		/// <summary>
		/// Changes the pixel array size. If the new size doesn't match the current dimension, new values will be filled with 0.
		/// Width or height has to be non-zero. If one dimension is empty, only the other dimension is changed the other dimension should set to 0.
		/// Note! This also changes image size!
		/// </summary>
		/// <param name="width">Horizontal size</param>
		/// <param name="height">Vertical size</param>
		void SetSize(int width, int height);
	}
}
