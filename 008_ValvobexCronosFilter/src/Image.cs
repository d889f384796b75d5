/*
 * An unmanaged pixel buffer that filters write their output into. SetSize allocates zeroed memory
 * whose rows are padded to a multiple of four bytes, and Attach copies another IPixels into it row
 * by row. Memory is released by Dispose, or by the finalizer if Dispose is never called.
 * LockPixelData, UnlockPixelData and Detach do nothing here.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Valvobex.Cronos.IR.Formats;
using PixelFormat = Valvobex.Cronos.IR.Formats.PixelFormat;

namespace Valvobex.Cronos.Filter
{
    /// <summary>
    /// Pixel buffer in unmanaged memory that filters write their output to. Rows are padded to
    /// 4 bytes.
    /// </summary>
    public class Image : IPixels, IDisposable
    {
        /// <summary>
        /// IntPtr.Zero marks that nothing is allocated; Free checks this before releasing.
        /// </summary>
        private IntPtr _data = IntPtr.Zero;

        public Image(Size size, PixelFormat pixelFormat)
        {
            PixelFormat = pixelFormat;
            SetSize(size.Width, size.Height);
        }

        ~Image()
        {
            Free();
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public PixelFormat PixelFormat { get; private set; }

        /// <summary>
        /// For 16-bit pixels only the low 16 bits are meaningful; every other format uses all 32.
        /// </summary>
        public uint PixelMask
        {
            get { return PixelFormat == PixelFormat.Format16u ? 0xFFFFu : 0xFFFFFFFFu; }
        }

        public int Stride { get; private set; }

        public IntPtr PixelData
        {
            get { return _data; }
        }

        public void LockPixelData()
        {
        }

        public void UnlockPixelData()
        {
        }

        public void SetSize(int width, int height)
        {
            // Any previous buffer is released before the new size is allocated.
            Free();
            Width = width;
            Height = height;
            // Rounds the row length up to a multiple of 4. For example, 5 pixels of Format24bppRgb
            // are 15 bytes, giving a stride of 16.
            Stride = (width * BytesPerPixel(PixelFormat) + 3) & ~3;
            int length = Stride * height;
            // Max with 1 keeps an allocation valid even for a zero-sized image.
            _data = Marshal.AllocHGlobal(Math.Max(length, 1));
            // Copies a zeroed managed array so that new pixels start at zero.
            Marshal.Copy(new byte[length], 0, _data, length);
        }

        /// <summary>
        /// Takes size, format and a copy of the pixels of another image.
        /// </summary>
        public void Attach(IPixels pix)
        {
            PixelFormat = pix.PixelFormat;
            SetSize(pix.Width, pix.Height);
            pix.LockPixelData();
            try
            {
                // Copies the shorter of the two strides so that neither row is overrun when the
                // source pads differently.
                var row = new byte[Math.Min(Stride, pix.Stride)];
                for (int y = 0; y < Height; y++)
                {
                    Marshal.Copy(pix.PixelData + y * pix.Stride, row, 0, row.Length);
                    Marshal.Copy(row, 0, _data + y * Stride, row.Length);
                }
            }
            finally
            {
                pix.UnlockPixelData();
            }
        }

        public void Detach()
        {
        }

        public void Dispose()
        {
            Free();
            // The memory is already freed, so the finalizer is no longer needed.
            GC.SuppressFinalize(this);
        }

        private void Free()
        {
            if (_data != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_data);
                _data = IntPtr.Zero;
            }
        }

        /// <summary>
        /// The default of 4 bytes covers 32-bit formats and any format not listed.
        /// </summary>
        internal static int BytesPerPixel(PixelFormat format)
        {
            switch (format)
            {
                case PixelFormat.Format8u: return 1;
                case PixelFormat.Format16u: return 2;
                case PixelFormat.Format24bppRgb: return 3;
                case PixelFormat.Format32f_C3: return 12;
                default: return 4;
            }
        }
    }
}
