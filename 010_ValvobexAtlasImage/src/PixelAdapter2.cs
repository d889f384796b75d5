/*
 * Presents a Cronos IPixels buffer through the Interfaces.IPixels contract by forwarding size,
 * stride, the data pointer, locking and resizing to the wrapped object, which can be replaced
 * through ImagePixels.
 */
using System;

using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Atlas.Image
{
    internal class PixelAdapter2 : Interfaces.IPixels
    {
        internal IPixels ImagePixels { get; set; }

        internal PixelAdapter2(IPixels pixels)
        {
            ImagePixels = pixels;            
        }

        public int Height => ImagePixels.Height;

        public void LockPixelData()
        {
            ImagePixels.LockPixelData();
        }

        public IntPtr PixelData => ImagePixels.PixelData;

        /// <summary>
        /// The pixel format is cast by numeric value, so both enums must keep matching values.
        /// </summary>
        public Interfaces.ImagePixelFormat PixelFormat => (Interfaces.ImagePixelFormat)ImagePixels.PixelFormat;

        /// <summary>
        /// Reports all 32 bits as significant, whatever the wrapped format.
        /// </summary>
        public uint PixelMask => UInt32.MaxValue;

        public int Stride => ImagePixels.Stride;

        public void UnlockPixelData()
        {
            ImagePixels.UnlockPixelData();
        }

        public int Width => ImagePixels.Width;

        public void SetSize(int width, int height)
        {
            ImagePixels.SetSize(width, height);
        }

        public void Attach(IPixels pix)
        {
            
        }

        public void Detach()
        {
            
        }
    }
}
