/*
 * Loads a plain bitmap image from a stream into a 32bpp ARGB working copy and presents it through
 * IFormat as a single-frame format whose only frame is a FrameImageWrapper. Open records the
 * source file path and the original pixel format, converts the bitmap, then rebuilds the frame so
 * it points at the new bitmap. Save converts the working copy, or a bitmap passed in, back to the
 * recorded pixel format and writes it as BMP or PNG depending on the single-frame extension.
 * Locking goes to one ImageSync shared with the frame, and the navigation, extraction and
 * raw-buffer load members throw NotSupportedException.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml.Linq;

using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Atlas.Image.FCFPlugin
{
    class FormatImageWrapper : IFormat
    {
        /// <summary>
        /// Set to this instance in the constructor and not reassigned anywhere in this class.
        /// </summary>
        private IFormat _internalFormat;
        private IFrame _internalFrame;
        /// <summary>
        /// Null until Open; holds the 32bpp ARGB copy that the frame and Save read.
        /// </summary>
        private Bitmap _image;
        private LoadParameters _loadParameters = (LoadParameters)(0xFFF);
        /// <summary>
        /// The same ImageSync is passed to every FrameImageWrapper built by CreateFrame, so locks
        /// taken through the format and through the frame act on one object.
        /// </summary>
        private ImageSync _sync;
        private string id;
        private string single;
        private string multi;
        /// <summary>
        /// Starts as 24bpp RGB and is overwritten by InitiateBitmap; SaveImage converts back to
        /// whatever value this holds at save time.
        /// </summary>
        private PixelFormat _originalPixelFormat;
        private const string BMP_STR = "bmp";
        /// <summary>
        /// Filled only when Open receives a FileStream; the frame uses it for CreationTime.
        /// </summary>
        string _fileNamePath = string.Empty;

        public FormatImageWrapper(string id, string single, string multi)
        {
            this.id = id;
            this.single = single;
            this.multi = multi;
            _originalPixelFormat = PixelFormat.Format24bppRgb;
            _internalFormat = this;
            _sync = new ImageSync();
            // Built before any Open, so until then the frame holds a null bitmap and reports a
            // width and height of 0.
            CreateFrame();
        }

        void CreateFrame()
        {
            // The frame captures the current bitmap and path, so it must be rebuilt after either
            // changes; an IFrame fetched before the rebuild keeps the older bitmap.
            _internalFrame = new FrameImageWrapper(_sync, _image, _fileNamePath);
        }

        private Bitmap InitiateBitmap(Stream stream)
        {
            Bitmap img = new Bitmap(stream);
            // Recorded before conversion, e.g. a 24bpp file stores Format24bppRgb here while the
            // working bitmap becomes Format32bppArgb.
            _originalPixelFormat = img.PixelFormat;
            if (_originalPixelFormat != PixelFormat.Format32bppArgb)
            {
                // Clone returns a new 32bpp ARGB bitmap, so every opened image is held in one
                // layout whatever its file's depth.
                img = img.Clone(new Rectangle(0, 0, img.Width, img.Height), PixelFormat.Format32bppArgb);
            }
            return img;
        }

        private PixelFormat ReadPixelFormatFromBmpStream(Stream stream)
        {
            // Undefined is returned for a null stream and for any bit count not listed in the
            // switch.
            PixelFormat pixelformat = PixelFormat.Undefined;
            if (stream == null) { return pixelformat; }
            
            // The caller's position is restored in finally, so reading the header from offset 0
            // doesn't move the stream for later readers.
            long StreamPosition = stream.Position;
            stream.Position = 0;
            try
            {
                BinaryReader binaryreader = new BinaryReader(stream);
                // ReadBytes returns fewer bytes on a stream shorter than 40 bytes, so the index on
                // the next line then throws and is rethrown below.
                byte[] BMPHeader = binaryreader.ReadBytes(40);
                // The single byte at offset 28 is taken as the bits-per-pixel count; no
                // neighbouring byte is read.
                Int16 BitsPerPixel = BMPHeader[28];
                switch (BitsPerPixel)
                {
                    case 1:
                        pixelformat = PixelFormat.Format1bppIndexed;
                        break;
                    case 4:
                        pixelformat = PixelFormat.Format4bppIndexed;
                        break;
                    case 8:
                        pixelformat = PixelFormat.Format8bppIndexed;
                        break;
                    // The 16-bit and 32-bit counts map to the variants without alpha, RGB555 and
                    // 32bpp RGB.
                    case 16:
                        pixelformat = PixelFormat.Format16bppRgb555;
                        break;
                    case 24:
                        pixelformat = PixelFormat.Format24bppRgb;
                        break;
                    case 32:
                        pixelformat = PixelFormat.Format32bppRgb;
                        break;
                    default:
                        pixelformat = PixelFormat.Undefined;
                        break;
                }
            }
            catch (Exception)
            {
                // Any read failure, including the short-header case, loses its original exception
                // and surfaces with only this message.
                throw new Exception("could not read BMP (bpp)");
            }
            finally
            {
                stream.Position = StreamPosition;
            }
            return pixelformat;
        }

        /// <summary>
        /// Draws the 32bpp working copy into a new bitmap that uses the pixel format the image was
        /// opened with. Indexed formats cannot be drawn into, so those are converted by cloning.
        /// </summary>
        private Bitmap ConvertBackToOriginalPixelFormat(Bitmap img)
        {
            // An original such as 8bpp indexed takes this Clone branch; any non-indexed recorded
            // format, such as 24bpp RGB, goes through the Graphics path below.
            if ((_originalPixelFormat & PixelFormat.Indexed) != 0)
            {
                return img.Clone(new Rectangle(0, 0, img.Width, img.Height), _originalPixelFormat);
            }
            // The target has the working copy's width and height; only its pixel format differs.
            Bitmap origImage = new Bitmap(img.Width, img.Height, _originalPixelFormat);
            using (Graphics gr = Graphics.FromImage(origImage))
            {
                gr.DrawImage(img, new Rectangle(0, 0, img.Width, img.Height));
            }
            return origImage;
        }

        private void SaveImage(Stream stream, Bitmap img)
        {
            ImageFormat ifmat = GetImageFormat();
            // The conversion produces a separate bitmap on each save, so the stored working copy
            // stays 32bpp ARGB.
            img = ConvertBackToOriginalPixelFormat(img);
            // The image is encoded into memory first, so the target stream receives the whole
            // encoded file in one Write at its current position.
            using (MemoryStream mem = new MemoryStream())
            {
                img.Save(mem, ifmat);
                Byte[] data = mem.ToArray();
                stream.Write(data, 0, data.Length);
            }
        }


        private ImageFormat GetImageFormat()
        {
            // A substring test on the single-frame extension string: ".bmp", as FormatPlugin
            // passes, yields Bmp, and any string without "bmp" yields Png.
            if (SingleFrameExtensions.Contains(BMP_STR))
            {
                return ImageFormat.Bmp;
            }
            return ImageFormat.Png;
        }

        #region IFormat Members
        public string Identity
        {
            get { return id; }
        }

        public XElement MetaData()
        {
            // Delegates to the current frame, whose metadata is only a source-info element.
            return _internalFrame.MetaData();
        }


        public void Load(IntPtr buffer, int length)
        {
            throw new NotSupportedException();
        }

        public void Load(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public void Open(Stream stream, long length, long offset)
        {
            throw new NotSupportedException();
        }

        public void Open(Stream stream)
        {
            // Only a FileStream exposes a name; for other streams the path keeps its previous
            // value, and with the initial empty path CreationTime falls back to its default date.
            if (stream is FileStream)
            {
                _fileNamePath = (stream as FileStream).Name;
            }
            _image = InitiateBitmap(stream);
            // Rebuilt after loading because the previous frame captured the old, possibly null,
            // bitmap.
            CreateFrame();
        }

        public void Save(Stream stream)
        {
            // Before Open, _image is null and the conversion step in SaveImage fails on it.
            SaveImage(stream, _image);
        }

        public void Save(Stream stream, XElement data)
        {
            Save(stream);
        }

        public void Save(Stream stream, Bitmap thumbNail)
        {
            // Saves the supplied bitmap instead of the opened one, with the same conversion back
            // to the recorded pixel format and the same encoder choice.
            SaveImage(stream, thumbNail);
        }

        public void First()
        {
            throw new NotSupportedException();
        }

        public void Next()
        {
            throw new NotSupportedException();
        }

        public void Previous()
        {
            throw new NotSupportedException();
        }

        public void Last()
        {
            throw new NotSupportedException();
        }

        public int SelectedIndex
        {
            get { return 1; }
            // Assignments have no effect; the format always has a single frame.
            set { }
        }

        public int Count
        {
            get { return 1; }
        }

        public IFrame Frame
        {
            // Re-creates the frame when Dispose has cleared it; the rebuilt frame then receives
            // whatever bitmap and sync the format holds at that point, which may be null.
            get { if (_internalFrame == null) CreateFrame(); return _internalFrame; }
        }

        public IFrame this[int i]
        {
            // Every index returns the same single frame, with no range check.
            get { return _internalFrame; }
        }

        public LoadParameters LoadParameters
        {
            get { return _loadParameters; }
            set { _loadParameters = value; }
        }

        public int SelectedChannelIndex
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool UseIRIGBTime
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public void Extract(Marks[] markers, int skipCount, PresetSettings preset, Stream destination, Action<Progress> progress)
        {
            throw new NotSupportedException();
        }

        public void Extract(Marks[] markers, int skipCount, PresetSettings preset, Stream destination, Action<Progress> progress, System.Drawing.Rectangle cropRect)
        {
            throw new NotSupportedException();
        }

        public void CancelSavingOperation()
        {
            throw new NotSupportedException();
        }

        public void LockWrite()
        {
            _sync.LockWrite();
        }

        public void UnlockWrite()
        {
            _sync.UnlockWrite();
        }

        public void Lock()
        {
            _sync.Lock();
        }

        public void Unlock()
        {
            _sync.Unlock();
        }

        public bool UpdateBackBuffer(byte[] buffer, int offset, int count)
        {
            return _sync.UpdateBackBuffer(buffer, offset, count);
        }

        public void Swap()
        {
            try
            {
                byte[] data = _sync.Swap();
                _sync.LockWrite();
                // Load(byte[], int, int) throws NotSupportedException in this class, so the
                // finally block is what releases the write lock taken on the line above.
                Load(data, 0, data.Length);
            }
            finally
            {
                _sync.UnlockWrite();
            }
        }

        public string SingleFrameExtensions
        {
            get { return single; }
        }

        public string MultiFrameExtensions
        {
            get { return multi; }
        }

        public event System.EventHandler<System.EventArgs> AvailableUnitMayHaveChanged;

        #endregion

        #region IFormatRO Members
        public void LoadMetaData(IFrame frame)
        {
            throw new NotSupportedException();
        }

        public void LoadMetaData(IFrame frame, LoadParameters loadParameters)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // After this the bitmap is disposed and _sync is null, so the lock methods can no
            // longer be called on this instance.
            _internalFrame = null;
            if (_image != null)
            {
                _image.Dispose();
                _image = null;
            }
            _sync = null;
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
