using System;
using System.Drawing;
using System.IO;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class JpegFrame
    {
        public virtual System.DateTime CreationTime { get { throw ImagingEngine.NotAvailable("CreationTime"); } }
        public virtual global::System.Xml.Linq.XElement MetaData() { throw ImagingEngine.NotAvailable("MetaData"); }
        public virtual void SetMetaData(global::System.Xml.Linq.XElement @element) { throw ImagingEngine.NotAvailable("SetMetaData"); }
        public virtual void SetMetaData(float @panX, float @panY, float @zoomFactor) { throw ImagingEngine.NotAvailable("SetMetaData"); }
        public virtual int Height { get { return _externalPixels != null ? _externalPixels.Height : _imageSize.Height; } }
        public virtual System.IntPtr PixelData { get { return _externalPixels != null ? _externalPixels.PixelData : _pixels; } }
        public virtual PixelFormat PixelFormat { get { return _externalPixels != null ? _externalPixels.PixelFormat : PixelFormat.Format32bppArgb; } }
        public virtual uint PixelMask { get { return _externalPixels != null ? _externalPixels.PixelMask : 0xFFFFFFFFu; } }
        public virtual void SetSize(int @width, int @height) { Allocate(width, height); }
        public virtual int Stride { get { return _externalPixels != null ? _externalPixels.Stride : _imageSize.Width * 4; } }
        public virtual int Width { get { return _externalPixels != null ? _externalPixels.Width : _imageSize.Width; } }
        public virtual Bitmap Image() { if (_pixels == System.IntPtr.Zero) return null; using (Bitmap b = PixelsBitmap()) return new Bitmap(b); }
        public virtual void Image(Graphics @graphics) { if (_pixels != System.IntPtr.Zero) using (Bitmap b = PixelsBitmap()) graphics.DrawImage(b, 0, 0, _imageSize.Width, _imageSize.Height); }
        public virtual bool Enabled { get; set; }
        public virtual IPixels Sketch { get; set; }
        public virtual System.DateTime Date { get; set; }
        public virtual System.DateTime DateCreated { get; set; }
        public virtual System.DateTime DateDigitized { get; set; }
        public virtual string GroupId { get; set; }
        public virtual string ImageId { get; set; }
        public virtual bool IsPanoramaParametersValid { get; set; }
        public virtual bool IsZoomActive { get; set; }
        public virtual string Make { get { throw ImagingEngine.NotAvailable("Make"); } }
        public virtual string Model { get { throw ImagingEngine.NotAvailable("Model"); } }
        public virtual short Orientation { get { throw ImagingEngine.NotAvailable("Orientation"); } }
        public virtual Size Pan { get; set; }
        public virtual float Rotation { get; set; }
        public virtual string SiteId { get; set; }
        public virtual Point StitchPosition { get; set; }
        public virtual int StitchSequenceId { get; set; }
        public virtual string Title { get; set; }
        public virtual string UserComment { get; set; }
        public virtual float ZoomFactor { get; set; }

        /// <summary>The frame's own 32-bit ARGB pixels.</summary>
        private System.IntPtr _pixels;

        private void Allocate(int width, int height)
        {
            if (_pixels != System.IntPtr.Zero && width == _imageSize.Width && height == _imageSize.Height)
                return;
            if (_pixels != System.IntPtr.Zero)
                System.Runtime.InteropServices.Marshal.FreeHGlobal(_pixels);
            _imageSize = new Size(width, height);
            _pixels = System.Runtime.InteropServices.Marshal.AllocHGlobal(width * height * 4);
        }

        /// <summary>Takes the decoded picture as this frame's pixels.</summary>
        internal unsafe void Load(System.Drawing.Image image)
        {
            Allocate(image.Width, image.Height);
            using (Bitmap bitmap = new Bitmap(image))
            {
                System.Drawing.Imaging.BitmapData data = bitmap.LockBits(new Rectangle(0, 0, image.Width, image.Height),
                    System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                for (int y = 0; y < image.Height; y++)
                    System.Buffer.MemoryCopy((byte*)data.Scan0 + y * data.Stride, (byte*)_pixels + y * image.Width * 4, image.Width * 4, image.Width * 4);
                bitmap.UnlockBits(data);
            }
        }

        private Bitmap PixelsBitmap()
        {
            return new Bitmap(_imageSize.Width, _imageSize.Height, _imageSize.Width * 4, System.Drawing.Imaging.PixelFormat.Format32bppArgb, _pixels);
        }
    }
}
