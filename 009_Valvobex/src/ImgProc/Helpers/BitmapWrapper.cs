/*
 * Exposes a System.Drawing Bitmap through IPixels so that pixel data can be written straight into
 * it. Callers call LockPixelData, use PixelData and Stride to reach the locked rows, and then call
 * UnlockPixelData. SetSize replaces the bitmap with a new one of the given size in the same pixel
 * format. Width and Height are the dimensions used for locking and for the stride, and they match
 * the bitmap after construction and after SetSize.
 */
namespace ImgProc.Helpers
{
    using Valvobex.Cronos.Interfaces;
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;

    public class BitmapWrapper : IPixels
    {
        /// <summary>
        /// The format the bitmap was created with; PixelFormat and Stride are both derived from it.
        /// </summary>
        private PixelFormat systemPixelFormat;

        public BitmapWrapper(int width, int height, PixelFormat pixelFormat = System.Drawing.Imaging.PixelFormat.Format32bppArgb)
        {
            this.Width = width;
            this.Height = height;
            this.Create(this.Width, this.Height, pixelFormat);
        }

        private void Create(int width, int height)
        {
            this.Create(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        }

        private void Create(int width, int height, PixelFormat format)
        {
            this.systemPixelFormat = format;
            // An existing bitmap of the requested size is kept. Otherwise the old one is disposed
            // and a new one is allocated in the stored format.
            if (this.Bitmap == null || width != this.Bitmap.Width || height != this.Bitmap.Height)
            {
                if (this.Bitmap != null)
                {
                    this.Bitmap.Dispose();
                }

                this.Bitmap = new Bitmap(width, height, this.systemPixelFormat);
            }
        }

        private BitmapData BitmapData { get; set; }

        public Bitmap Bitmap { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>
        /// Only 24bpp RGB is reported as such; every other system format is reported as 32bpp ARGB.
        /// </summary>
        public ImagePixelFormat PixelFormat
        {
            get
            {
                return this.systemPixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb ? ImagePixelFormat.Format24bppRgb : ImagePixelFormat.Format32bppArgb;
            }
        }

        public int Stride
        {
            get
            {
                // Rows are padded to a multiple of 4 bytes. Width 100 gives 400 bytes at 32bpp and
                // 300 bytes at 24bpp.
                return ((this.Width * (this.systemPixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb ? 3 : 4)) + 3) & ~3;
            }
        }

        public IntPtr PixelData
        {
            get
            {
                // This is the Scan0 of the most recent lock, so it is read after LockPixelData and
                // before UnlockPixelData, as DecodeJpg does.
                return this.BitmapData.Scan0;
            }
        }

        public void LockPixelData()
        {
            // Locks the whole Width by Height area for reading and writing, in the bitmap's own
            // format.
            this.BitmapData = this.Bitmap.LockBits(new Rectangle(0, 0, this.Width, this.Height), ImageLockMode.ReadWrite, this.Bitmap.PixelFormat);
        }

        public void UnlockPixelData()
        {
            this.Bitmap.UnlockBits(this.BitmapData);
        }

        public void SetSize(int width, int height)
        {
            // Setting Bitmap to null makes Create allocate a new bitmap even when the size has not
            // changed.
            this.Bitmap.Dispose();
            this.Bitmap = null;
            this.Width = width;
            this.Height = height;
            this.Create(width, height, this.systemPixelFormat);
        }
    }
}
