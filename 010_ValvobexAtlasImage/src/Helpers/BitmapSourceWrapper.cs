namespace Valvobex.Atlas.Image.Helpers
{
    using System;
    using Interfaces;
    using System.Windows.Media.Imaging;
    using System.Windows;

    /// <summary>
    /// Wraps a BitmapSource to implement the IPixels interface.
    /// </summary>
    public class BitmapSourceWrapper : IPixels
    {
        private WriteableBitmap _bitmapSource;

        /// <summary>
        /// Initializes a new instance of the <see cref="BitmapSourceWrapper"/> class.
        /// </summary>
        public BitmapSourceWrapper()
        {
            // Starts as a 1x1 Bgr32 bitmap at 96 dpi. SetSize replaces it with a bitmap of the
            // needed size.
            _bitmapSource = new WriteableBitmap(1, 1, 96, 96, System.Windows.Media.PixelFormats.Bgr32, null);
        }

        /// <summary>
        /// Gets the bitmap source/
        /// </summary>
        public BitmapSource BitmapSource => _bitmapSource;

        /// <summary>
        /// Gets the height.
        /// </summary>
        public int Height => _bitmapSource.PixelHeight;

        /// <summary>
        /// Locks the image data.
        /// </summary>
        public void LockPixelData()
        {
            // BackBuffer may only be written while the bitmap is locked, so writes through
            // PixelData must follow this call.
            _bitmapSource.Lock();
        }

        /// <summary>
        /// Gets the pixel data.
        /// </summary>
        public IntPtr PixelData => _bitmapSource.BackBuffer;

        /// <summary>
        /// Gets the pixel format.
        /// </summary>
        public ImagePixelFormat PixelFormat => ImagePixelFormat.Format32bppArgb;

        /// <summary>
        /// Gets the stride.
        /// </summary>
        public int Stride => _bitmapSource.BackBufferStride;

        /// <summary>
        /// Unlocks the image data.
        /// </summary>
        public void UnlockPixelData()
        {
            // The whole bitmap is marked dirty before unlocking, so WPF redraws every pixel
            // written while it was locked.
            _bitmapSource.AddDirtyRect(new System.Windows.Int32Rect(0, 0, this.Width, this.Height));
            _bitmapSource.Unlock();
        }

        /// <summary>
        /// Gets the width.
        /// </summary>
        public int Width => _bitmapSource.PixelWidth;

        /// <summary>
        /// Create a new buffer with the specified size
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void SetSize(int width, int height)
        {
            // A new bitmap is created even at the same size. BitmapSource returns the new object,
            // and callers holding the old one keep its content.
            _bitmapSource = new WriteableBitmap(width, height, 96, 96, System.Windows.Media.PixelFormats.Bgr32, null);
        }

    }
}
