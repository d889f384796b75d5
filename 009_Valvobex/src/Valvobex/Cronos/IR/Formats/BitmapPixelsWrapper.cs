/*
 * Keeps a System.Drawing Bitmap of a chosen size and pixel format and exposes its memory as
 * IPixels. Callers call LockPixelData, write through PixelData using Stride, and then call
 * UnlockPixelData. Outside that window PixelData is zero and Stride is worked out from Width.
 * SetSize disposes the current bitmap and creates a new one.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// Exposes a System.Drawing bitmap as IPixels, so pixel data can be copied into it (IPixels2.CopyTo)
    /// and the result used as a Bitmap.
    /// </summary>
    public class BitmapPixelsWrapper : IPixels
    {
        private BitmapData _bitmapData;

        public BitmapPixelsWrapper(int width, int height)
            : this(width, height, PixelFormat.Format32bppArgb)
        {
        }

        public BitmapPixelsWrapper(int width, int height, PixelFormat pixelFormat)
        {
            // Only 24-bit RGB is kept as asked; any other requested format becomes 32-bit ARGB, so
            // every later format check sees one of these two values.
            PixelFormat = pixelFormat == PixelFormat.Format24bppRgb ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb;
            SetSize(width, height);
        }

        public Bitmap Bitmap { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public PixelFormat PixelFormat { get; private set; }

        public uint PixelMask
        {
            // Covers the bytes a pixel uses: three for 24-bit RGB, all four for ARGB.
            get { return PixelFormat == PixelFormat.Format24bppRgb ? 0xFFFFFFu : 0xFFFFFFFFu; }
        }

        public int Stride
        {
            // While locked, this is the real row length, which LockBits pads to four bytes;
            // otherwise it is an unpadded estimate, e.g. width 10 at 24 bits gives 30 where the
            // locked stride is 32.
            get { return _bitmapData != null ? _bitmapData.Stride : Width * (PixelFormat == PixelFormat.Format24bppRgb ? 3 : 4); }
        }

        /// <summary>Valid only between LockPixelData and UnlockPixelData.</summary>
        public IntPtr PixelData
        {
            get { return _bitmapData != null ? _bitmapData.Scan0 : IntPtr.Zero; }
        }

        public void LockPixelData()
        {
            // Locks the whole bitmap for reading and writing in its own format; PixelData and
            // Stride then come from this lock.
            _bitmapData = Bitmap.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadWrite, Bitmap.PixelFormat);
        }

        public void UnlockPixelData()
        {
            if (_bitmapData != null)
            {
                Bitmap.UnlockBits(_bitmapData);
                _bitmapData = null;
            }
        }

        public void SetSize(int width, int height)
        {
            if (Bitmap != null)
            {
                Bitmap.Dispose();
            }

            Width = width;
            Height = height;
            Bitmap = new Bitmap(width, height, PixelFormat == PixelFormat.Format24bppRgb
                ? System.Drawing.Imaging.PixelFormat.Format24bppRgb
                : System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        }

        public void Attach(IPixels pix)
        {
            throw new NotSupportedException();
        }

        public void Detach()
        {
        }
    }
}
