/*
 * Exposes an Atlas pixel buffer through the Cronos IPixels interface, so Cronos code can work on
 * image pixels it does not own. The wrapped ImagePixels object does the real work: size, stride,
 * data pointer, locking and resizing are each forwarded to it.
 */
namespace Valvobex.Atlas.Image
{
    using System;

    internal class PixelAdapter : Valvobex.Cronos.IR.Formats.IPixels
    {
        internal PixelAdapter(Valvobex.Atlas.Image.Interfaces.IPixels pixels)
        {
            ImagePixels = pixels;
        }
        internal Atlas.Image.Interfaces.IPixels ImagePixels {get; set;}

        #region IPixels Members

        public int Height
        {
            get { return ImagePixels.Height; }
        }

        public void LockPixelData()
        {
            ImagePixels.LockPixelData();
        }

        public IntPtr PixelData
        {
            get { return ImagePixels.PixelData; }
        }

        /// <summary>
        /// The cast converts the enum by its numeric value, so it only gives the right format if
        /// both PixelFormat enums use the same numbers.
        /// </summary>
        public Valvobex.Cronos.IR.Formats.PixelFormat PixelFormat
        {
            get { return (Cronos.IR.Formats.PixelFormat)ImagePixels.PixelFormat; }
        }

        /// <summary>
        /// All 32 bits are set, so no bits of a pixel value are masked out.
        /// </summary>
        public uint PixelMask
        {
            get { return UInt32.MaxValue; }
        }

        public int Stride
        {
            get { return ImagePixels.Stride; }
        }

        public void UnlockPixelData()
        {
            this.ImagePixels.UnlockPixelData();
        }

        public int Width
        {
            get { return ImagePixels.Width; }
        }

        #endregion

        public void SetSize(int width, int height)
        {
            this.ImagePixels.SetSize(width, height);
        }

        public void Attach(Cronos.IR.Formats.IPixels pix)
        {
        }

        public void Detach()
        {
        }
    }
}
