/*
 * Wraps a managed ushort or int array as an IPixels, pinned for the object's lifetime, so code
 * that takes IPixels can read and write it through PixelData. Dispose releases the pin, so each
 * instance must be disposed after the last use of its pointer.
 */
using System;
using System.Runtime.InteropServices;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.Filter.Adapter.Tests
{
    /// <summary>A 16-bit or 32-bit pixel buffer for the tests, rows packed (stride = width * bytes).</summary>
    internal sealed class Pixels : IPixels, IDisposable
    {
        private readonly Array _data;
        private GCHandle _handle;

        public Pixels(int width, int height, Array data, PixelFormat format)
        {
            Width = width;
            Height = height;
            PixelFormat = format;
            _data = data;
            // Pinned here and freed only in Dispose, so PixelData keeps one fixed address.
            _handle = GCHandle.Alloc(data, GCHandleType.Pinned);
        }

        /// <summary>
        /// Height is signals.Length / width, so a length that is not a multiple of width drops the
        /// partial last row.
        /// </summary>
        public static Pixels Signal(int width, params ushort[] signals) { return new Pixels(width, signals.Length / width, signals, PixelFormat.Format16u); }
        public static Pixels Bgra(int width, int height) { return new Pixels(width, height, new int[width * height], PixelFormat.Format32bppArgb); }

        /// <summary>
        /// Casts the data to int[], so the indexer works only on a Bgra buffer; on a Signal buffer
        /// the cast throws.
        /// </summary>
        public int this[int i] { get { return ((int[])_data)[i]; } }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public PixelFormat PixelFormat { get; private set; }
        public uint PixelMask { get { return 0xFFFF; } }
        /// <summary>
        /// Rows have no padding: 2 bytes per pixel for Format16u, 4 otherwise.
        /// </summary>
        public int Stride { get { return Width * (PixelFormat == PixelFormat.Format16u ? 2 : 4); } }
        public IntPtr PixelData { get { return _handle.AddrOfPinnedObject(); } }
        /// <summary>
        /// Lock and Unlock do nothing because the array stays pinned the whole time.
        /// </summary>
        public void LockPixelData() { }
        public void UnlockPixelData() { }
        public void SetSize(int width, int height) { throw new NotSupportedException(); }
        public void Attach(IPixels pix) { }
        public void Detach() { }
        public void Dispose() { _handle.Free(); }
    }
}
