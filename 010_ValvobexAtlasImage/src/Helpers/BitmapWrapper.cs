namespace Valvobex.Atlas.Image.Helpers
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;

    using Interfaces;

    /// <summary>
    /// Wraps a Bitmap to implement the IPixels interface.
    /// </summary>
    public class BitmapWrapper : IPixels
    {
        /// <summary>
        /// The requested format. SetSize recreates the bitmap in it, and PixelFormat and Stride
        /// report it. Stride pads each row to a multiple of 4 bytes: width 5 at 24 bpp gives 15
        /// bytes, padded to 16.
        /// </summary>
        private PixelFormat systemPixelFormat;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="width">Width of the bitmap</param>
        /// <param name="height">Height of the bitmap</param>
        /// <param name="pixelFormat">The pixelformat to use when writing to the bitmap</param>
        public BitmapWrapper(int width, int height, PixelFormat pixelFormat = System.Drawing.Imaging.PixelFormat.Format32bppArgb)
        {
            Width = width;
            Height = height;
            Create(Width, Height, pixelFormat);
        }

        /// <summary>
        /// Creates a bitmap with size <paramref name="width"/>, <paramref name="height"/>
        /// and PixelFormat.Format32bppArgb pixel formatting.
        /// </summary>
        /// <param name="width">The number of pixels on one line in the wanted bitmap.</param>
        /// <param name="height">The number of lines in the wanted bitmap.</param>
        private void Create(int width, int height)
        {
            Create(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        }

        /// <summary>
        /// The old bitmap is disposed before it is replaced, so this wrapper holds only one GDI+
        /// bitmap at a time.
        /// </summary>
        private void Create(int width, int height, PixelFormat format)
        {
            systemPixelFormat = format;
            if (Bitmap == null || width != Bitmap.Width || height != Bitmap.Height)
            {
                if (Bitmap != null)
                {
                    Bitmap.Dispose();
                }

                Bitmap = new Bitmap(width, height, systemPixelFormat);
            }
        }

        /// <summary>
        /// Set by LockPixelData. PixelData reads Scan0 from it, so PixelData is valid only between
        /// LockPixelData and UnlockPixelData.
        /// </summary>
        private BitmapData BitmapData { get; set; }

        /// <summary>
        /// Gets the bitmap.
        /// </summary>
        public Bitmap Bitmap { get; set; }

        /// <summary>
        /// <see cref="Valvobex.Atlas.Image.Interfaces.IPixels.Width"/>
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// <see cref="Valvobex.Atlas.Image.Interfaces.IPixels.Height"/>
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// <see cref="Valvobex.Atlas.Image.Interfaces.IPixels.PixelFormat"/>
        /// </summary>
        public ImagePixelFormat PixelFormat => systemPixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb ? ImagePixelFormat.Format24bppRgb : ImagePixelFormat.Format32bppArgb;

        /// <summary>
        /// <see cref="Valvobex.Atlas.Image.Interfaces.IPixels.Stride"/>
        /// </summary>
        public int Stride => (Width * (systemPixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb ? 3 : 4) + 3) & ~3;

        /// <summary>
        /// <see cref="Valvobex.Atlas.Image.Interfaces.IPixels.PixelData"/>
        /// </summary>
        public IntPtr PixelData => BitmapData.Scan0;

        /// <summary>
        /// <see cref="Valvobex.Atlas.Image.Interfaces.IPixels.LockPixelData"/>
        /// </summary>
        public void LockPixelData()
        {
            // Locks the whole bitmap for reading and writing in its own pixel format. Every call needs a
            // matching UnlockPixelData before the next lock.
            BitmapData = Bitmap.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadWrite, Bitmap.PixelFormat);
        }

        /// <summary>
        /// <see cref="Valvobex.Atlas.Image.Interfaces.IPixels.UnlockPixelData"/>
        /// </summary>
        public void UnlockPixelData()
        {
            Bitmap.UnlockBits(BitmapData);
        }

        /// <summary>
        /// <see cref="Valvobex.Atlas.Image.Interfaces.IPixels.SetSize"/>
        /// </summary>
        public void SetSize(int width, int height)
        {
            // The bitmap is disposed and nulled first, so Create always builds a new bitmap, even
            // at the same size.
            Bitmap.Dispose();
            Bitmap = null;
            Width = width;
            Height = height;
            Create(width, height, systemPixelFormat);
        }
    }
}
