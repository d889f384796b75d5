using System;
using System.Drawing;
using System.IO;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class IRSDK_Format
    {
        public virtual void Load(System.IntPtr @buffer, int @length) { throw ImagingEngine.NotAvailable("Load"); }
        /// <summary>
        /// Decodes one FFF image from the buffer (the stand-in reads header, index and pixels)
        /// and builds the frame over it.
        /// </summary>
        public virtual unsafe void Load(byte[] @buffer, int @offset, int @count)
        {
            Valvobex.IRSdk.IImage* image = Valvobex.IRSdk.IImage.Read(new MemoryStream(buffer, offset, count, false));
            Valvobex.IRSdk.IImage.Free(_image);
            _image = image;
            CreateFrame();
            LoadImageData();
        }
        public virtual void LoadMetaData(IFrame @frame) { throw ImagingEngine.NotAvailable("LoadMetaData"); }
        public virtual global::System.Xml.Linq.XElement MetaData() { throw ImagingEngine.NotAvailable("MetaData"); }
        public virtual string MultiFrameExtensions { get { return string.Empty; } }
        /// <summary>
        /// Holds the stream as one image of the given length at the given offset; the frame is
        /// read when it is first asked for.
        /// </summary>
        public virtual void Open(Stream @stream, long @length, long @offset)
        {
            _stream = stream;
            _numFrames = 1;
            _currentFrameIndex = 0;
            _frameSizeList.Clear();
            _offsetList.Clear();
            _frameSizeList.Add(length - offset);
            _offsetList.Add(offset);
            _needToLoadData = true;
            _loadFromImage = true;
        }
        /// <summary>Writes the image as FFF with the frame's edits (GetFormattedImageData).</summary>
        public virtual void Save(Stream @stream)
        {
            byte[] data = GetFormattedImageData();
            @stream.Write(data, 0, data.Length);
            @stream.Flush();
        }
        public virtual string SingleFrameExtensions { get { throw ImagingEngine.NotAvailable("SingleFrameExtensions"); } }
        /// <summary>The image as an FFF file (the stand-in writes header, index and records).</summary>
        public virtual unsafe byte[] GetData() { return Valvobex.IRSdk.IImage.Write(_image); }
        public virtual bool UpdateBackBuffer(byte[] @image) { throw ImagingEngine.NotAvailable("UpdateBackBuffer"); }
        public virtual void FastLoadFrame(byte[] @image) { throw ImagingEngine.NotAvailable("FastLoadFrame"); }
        public virtual bool GetData(Stream @image) { throw ImagingEngine.NotAvailable("GetData"); }
        public virtual void Clear() { throw ImagingEngine.NotAvailable("Clear"); }
        public virtual byte[] Fetch(short @identifier) { throw ImagingEngine.NotAvailable("Fetch"); }
        public virtual void Store(byte[] @appData, short @identifier) { throw ImagingEngine.NotAvailable("Store"); }

        public IRSDK_Format(string id, global::MTX_IRIMG imageType)
        {
            _ID = id;
            _imageType = imageType;
            _sync = new ImageSync();
            _commonFrameParameters = new CommonFrameSettings();
            // A frame over the empty image, so the format holds one before anything is loaded.
            CreateFrame();
        }

        protected void Clear(bool disposing)
        {
            _frame = null;
            _stream = null;
        }

        private void InternalExtract(Marks[] markers, int skipCount, PresetSettings preset, Stream destination, Action<Progress> progress, Rectangle cropRect)
        {
            throw ImagingEngine.NotAvailable("Extract");
        }

        private ExternalSensors _externalSensors;

        /// <summary>The decoded image; it stays owned by this format.</summary>
        internal unsafe Valvobex.IRSdk.IImage* Image { get { return _image; } }
    }
}
