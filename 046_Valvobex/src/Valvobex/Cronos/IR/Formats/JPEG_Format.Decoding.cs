using System;
using System.Drawing;
using System.IO;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class JPEG_Format
    {
        public virtual void CancelSavingOperation() { throw ImagingEngine.NotAvailable("CancelSavingOperation"); }
        public virtual void Extract(Marks[] @markers, int @skipCount, PresetSettings @preset, Stream @destination, System.Action<Progress> @progress) { throw ImagingEngine.NotAvailable("Extract"); }
        public virtual void Extract(Marks[] @markers, int @skipCount, PresetSettings @preset, Stream @destination, System.Action<Progress> @progress, Rectangle @cropRect) { throw ImagingEngine.NotAvailable("Extract"); }
        public virtual void Load(System.IntPtr @buffer, int @length) { throw ImagingEngine.NotAvailable("Load"); }
        public virtual void Load(byte[] @buffer, int @offset, int @count) { throw ImagingEngine.NotAvailable("Load"); }
        public virtual global::System.Xml.Linq.XElement MetaData() { throw ImagingEngine.NotAvailable("MetaData"); }
        public virtual void Save(Stream @stream) { throw ImagingEngine.NotAvailable("Save"); }
        public virtual void Save(Stream @stream, Bitmap @thumbNail) { throw ImagingEngine.NotAvailable("Save"); }

        public JPEG_Format(string id)
        {
            _ID = id;
            _sync = new ImageSync();
            _commonFrameParameters = new CommonFrameSettings();
        }

        /// <summary>
        /// The frame is disposed only if it implements IDisposable. It is cleared in any case, so
        /// repeated calls are harmless.
        /// </summary>
        protected void Clear(bool disposing)
        {
            IDisposable frame = _frame as IDisposable;
            if (frame != null)
                frame.Dispose();
            _frame = null;
        }

        /// <summary>
        /// Decodes the picture from the stream's position into a new frame, then reads its GPS
        /// tags; the stream is left where it was.
        /// </summary>
        protected void OpenStream(Stream stream)
        {
            // The stream must be seekable. Its position is saved so that LoadGPS reads from the
            // same start the picture was decoded from.
            long position = stream.Position;
            try
            {
                // An Image made by FromStream needs its stream for its whole lifetime. Here it is
                // disposed right after Load, so Load must take everything it needs while inside
                // this block.
                using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
                {
                    // This runs only after decoding succeeds. A stream that cannot be decoded
                    // throws before any frame is created.
                    CreateFrame();
                    ((JpegFrame)_frame).Load(image);
                }
            }
            finally
            {
                // The position is restored even when decoding throws. The exception then
                // propagates and LoadGPS does not run.
                stream.Position = position;
            }
            LoadGPS(stream);
        }
    }
}
