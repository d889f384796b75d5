/*
 * Describes an overlay's pixel buffer, but every member throws through ImagingEngine.NotAvailable,
 * so its width, height, stride and pixel data can be neither read nor resized.
 */
using System;
using System.Drawing;
using System.IO;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class IRImageOverlay
    {
        public virtual int Height { get { throw ImagingEngine.NotAvailable("Height"); } }
        public virtual System.IntPtr PixelData { get { throw ImagingEngine.NotAvailable("PixelData"); } }
        public virtual void SetSize(int @width, int @height) { throw ImagingEngine.NotAvailable("SetSize"); }
        public virtual int Stride { get { throw ImagingEngine.NotAvailable("Stride"); } }
        public virtual int Width { get { throw ImagingEngine.NotAvailable("Width"); } }
    }
}
