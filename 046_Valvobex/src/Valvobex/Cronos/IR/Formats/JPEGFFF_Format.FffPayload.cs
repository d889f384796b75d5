using System;
using System.Drawing;
using System.IO;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class JPEGFFF_Format
    {
        public virtual void Clear() { throw ImagingEngine.NotAvailable("Clear"); }
        public virtual byte[] Fetch(short @identifier) { throw ImagingEngine.NotAvailable("Fetch"); }
        public virtual void Store(byte[] @appData, short @identifier) { throw ImagingEngine.NotAvailable("Store"); }
        public virtual void Extract(Marks[] @markers, int @skipCount, PresetSettings @preset, Stream @destination, System.Action<Progress> @progress) { throw ImagingEngine.NotAvailable("Extract"); }
        public virtual void Extract(Marks[] @markers, int @skipCount, PresetSettings @preset, Stream @destination, System.Action<Progress> @progress, Rectangle @cropRect) { throw ImagingEngine.NotAvailable("Extract"); }
        public virtual void Load(System.IntPtr @buffer, int @length) { throw ImagingEngine.NotAvailable("Load"); }
        public virtual void LoadMetaData(IFrame @frame) { throw ImagingEngine.NotAvailable("LoadMetaData"); }
        public virtual global::System.Xml.Linq.XElement MetaData() { throw ImagingEngine.NotAvailable("MetaData"); }
        public virtual void Save(Stream @stream) { throw ImagingEngine.NotAvailable("Save"); }
        public virtual void Save(Stream @stream, Bitmap @thumbNail) { throw ImagingEngine.NotAvailable("Save"); }
        public virtual byte[] GetData() { throw ImagingEngine.NotAvailable("GetData"); }

        public JPEGFFF_Format(string id)
        {
            _ID = id;
            _sync = new ImageSync();
            _commonFrameParameters = new CommonFrameSettings();
            _fff = new IRSDK_Format(id, MTX_IRIMG.MTX_IRIMG_VALVOBEX);
        }

        protected unsafe void Clear(bool disposing)
        {
            _frame = null;
            _image = null;
            _fff.Dispose();
        }

        /// <summary>Reads the FFF payload as an FFF file is read, and holds the decoded image.</summary>
        private readonly IRSDK_Format _fff;

        /// <summary>
        /// Joins the FFF payload of the JPEG's APPn segments (009's JpgUtility) and opens it with
        /// the FFF format, whose frame (with its measurements, segmentation tools, fusion and delta
        /// collection) becomes this format's frame. False when the JPEG carries no FFF payload.
        /// The JPEG starts at offset in data.
        /// </summary>
        private unsafe bool ExtractAndLoadIRDataFromJpeg(byte[] data, int length, int offset = 0)
        {
            Stream fff = ImgProc.Helpers.JpgUtility.ExtractFff(new MemoryStream(data, offset, length, false));
            if (fff == null)
                return false;
            _fff.LoadParameters = LoadParameters;
            _fff.Open(fff);
            _frame = (Frame)_fff.Frame;
            _image = _fff.Image;
            return true;
        }

        private bool ExtractAndLoadIRDataFromJpeg(string fileName)
        {
            byte[] data = File.ReadAllBytes(fileName);
            return ExtractAndLoadIRDataFromJpeg(data, data.Length);
        }
    }
}
