/*
 * Presents raw YUY2 image data as a single-frame IFormat2 source. Open and Load only store a
 * stream and set _needToLoadData, so decoding is deferred. Live frames arrive through the
 * ImageSync double buffer: UpdateBackBuffer fills the back buffer, and Swap exchanges the buffers
 * and reloads the new bytes while holding the write lock, going through LoadWithCropping when
 * alignment is enabled. The navigation methods do nothing, Count is 1, and both indexes are always
 * 0. Dispose releases the frame and the three native pixel buffers, which are freed with
 * LocalFree.
 */
using System;
using System.Runtime.InteropServices;
using Valvobex.Cronos.Common;
using Valvobex.IRSdk;
using System.Xml.Linq;
using System.Drawing;
using System.IO;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class YUY2_Format : IFormat2
    {
        private bool _disposed;
        private Stream _stream;
        private string _ID;
        /// <summary>
        /// Set to true whenever a new stream is stored, marking that its contents still have to be
        /// decoded.
        /// </summary>
        private bool _needToLoadData;
        private IFrame _frame;
        /// <summary>
        /// The same instance is given to the frame, so the lock and buffer methods below act on the
        /// synchronisation object the frame uses.
        /// </summary>
        private ImageSync _sync;
        private byte[] _frameBuffer;
        /// <summary>
        /// Backs IsAlignmentEnabled and decides which load path Swap takes.
        /// </summary>
        private bool _cropping;
        /// <summary>
        /// Rotation, zoom, pan and the cropped size are passed unchanged to LoadWithCropping when
        /// cropping is on.
        /// </summary>
        private float _rotation;
        private float _zoom;
        private int _panX;
        private int _panY;
        private int _widthCropped;
        private int _heightCropped;
        private int _width;
        private int _height;
        private int _stride;
        /// <summary>
        /// The native pixel buffers are released with LocalFree in ReleaseResources; null means a
        /// buffer is not allocated.
        /// </summary>
        private unsafe byte* _pixels;
        private unsafe byte* _pixelsCropped;
        private unsafe byte* _pRotatedDst;
        private int _croppedStride;
        private int _rotatedStride;

        public unsafe YUY2_Format(string ID)
        {
            _disposed = false;
            _stream = null;
            _ID = ID;
            _needToLoadData = false;
            _frame = null;
            _sync = new ImageSync();
            _frameBuffer = null;
            _cropping = false;
            _width = 0;
            _height = 0;
            _pixels = null;
            _pixelsCropped = null;
            _pRotatedDst = null;
            // The frame is created once here and lives until ReleaseResources disposes it and sets
            // it to null.
            _frame = new YUY2Frame(_sync);
        }

        /// <summary>
        /// Disposes the frame, then frees the three native pixel buffers with LocalFree. The
        /// pointers are reset to null, so running this again frees nothing twice.
        /// </summary>
        private unsafe void ReleaseResources()
        {
            byte* pixels;
            byte* croppedPixels;
            byte* rotatedPixels;
            IFrame frame;
            IDisposable disposable;
            frame = _frame;
            if (frame != null)
            {
                disposable = frame as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
                _frame = null;
            }
            pixels = _pixels;
            if (pixels != null)
            {
                NativeFunctions.LocalFree((void*)pixels);
                _pixels = null;
            }
            croppedPixels = _pixelsCropped;
            if (croppedPixels != null)
            {
                NativeFunctions.LocalFree((void*)croppedPixels);
                _pixelsCropped = null;
            }
            rotatedPixels = _pRotatedDst;
            if (rotatedPixels != null)
            {
                NativeFunctions.LocalFree((void*)rotatedPixels);
                _pRotatedDst = null;
            }
            // Keeps this instance reachable until the frees above have finished.
            GC.KeepAlive(this);
        }

        public virtual XElement MetaData()
        {
            XElement result = new XElement("Metadata");
            // Any exception while reading Frame or adding attributes is swallowed, and the
            // Metadata element is returned as far as it was built, possibly with no children.
            try
            {
                IFrame frame = Frame;
                if (frame != null)
                {
                    XElement res = new XElement(XNames.SourceInfoXName);
                    // Width and height come from the frame, not from the _width and _height
                    // fields.
                    res.SetAttributeValue(XNames.WidthAttributeXName, frame.Width);
                    res.SetAttributeValue(XNames.HeightAttributeXName, frame.Height);
                    result.Add(res);
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        public virtual string Identity
        {
            get
            {
                return _ID;
            }
        }

        public virtual void Load(byte[] data, int offset, int length)
        {
            try
            {
                // MemoryStream wraps the caller's array without copying it. Invalid offset or
                // length values throw inside the try, which leaves _stream and _needToLoadData
                // unchanged.
                _stream = new MemoryStream(data, offset, length);
                _needToLoadData = true;
            }
            catch (Exception)
            {
            }
        }

        public virtual void Load(IntPtr data, int length)
        {
            try
            {
            }
            catch (Exception)
            {
            }
        }

        public virtual bool IsAlignmentEnabled
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return _cropping;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                _cropping = value;
            }
        }

        public virtual void Open(Stream stream)
        {
            // A stream that fails the check is not stored, and the previous stream stays in place.
            if (CheckFormat.IsYUY2(stream))
            {
                _stream = stream;
                _needToLoadData = true;
                return;
            }
            throw new NotSupportedException("Trying to open a non YUY2 image.");
        }

        public virtual void Open(Stream stream, long length, long offset)
        {
            if (offset > 0L)
            {
                // The offset is added to the current position rather than set as an absolute
                // position, so position 100 with offset 20 becomes 120. The length argument is not
                // used.
                stream.Position += offset;
            }
            this.Open(stream);
        }

        /// <summary>
        /// The thumbnail is ignored.
        /// </summary>
        public virtual void Save(Stream stream, Bitmap thumbnail)
        {
            this.Save(stream);
        }

        /// <summary>
        /// The XElement metadata is ignored, and the call goes to the plain Save.
        /// </summary>
        void IFormat.Save(Stream stream, XElement data)
        {
            this.Save(stream);
        }

        public virtual void Save(Stream stream)
        {
            long position;
            position = stream.Position;
            try
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs even if saving throws, flushing the stream and moving it back to where it
                // was when Save began.
                stream.Flush();
                stream.Position = position;
            }
        }

        public virtual void First()
        {
        }

        public virtual void Next()
        {
        }

        public virtual void Previous()
        {
        }

        public virtual void Last()
        {
        }

        /// <summary>
        /// These four methods only forward to the shared ImageSync.
        /// </summary>
        public virtual void LockWrite()
        {
            _sync.LockWrite();
        }

        public virtual void UnlockWrite()
        {
            _sync.UnlockWrite();
        }

        public virtual void Lock()
        {
            _sync.Lock();
        }

        public virtual void Unlock()
        {
            _sync.Unlock();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool UpdateBackBuffer(byte[] buffer, int offset, int count)
        {
            // Returns the ImageSync result, letting callers tell whether the back buffer was
            // accepted.
            return _sync.UpdateBackBuffer(buffer, offset, count);
        }

        public virtual void Swap()
        {
            try
            {
                // Swap returns the buffer that now holds the newest frame, and it is reloaded
                // while the write lock is held; the finally block releases the lock even if
                // loading throws.
                byte[] array = _sync.Swap();
                _sync.LockWrite();
                if (_cropping)
                {
                    this.LoadWithCropping(array, 0, array.Length, _widthCropped, _heightCropped, _rotation, _zoom, _panX, _panY);
                }
                else
                {
                    // Without cropping the bytes are wrapped in a MemoryStream over the whole
                    // array and marked for loading, with no copy made.
                    this.Load(array, 0, array.Length);
                }
            }
            finally
            {
                _sync.UnlockWrite();
            }
        }

        public virtual void Extract(Marks[] markers, int skipCount, PresetSettings preset, Stream destination, Action<Progress> progress, Rectangle cropRect)
        {
            throw new NotImplementedException();
        }

        public virtual void Extract(Marks[] markers, int skipCount, PresetSettings preset, Stream destination, Action<Progress> progress)
        {
            throw new NotImplementedException();
        }

        public virtual void CancelSavingOperation()
        {
            throw new NotImplementedException();
        }

        public virtual event EventHandler<EventArgs> AvailableUnitsMayHaveChanged;
      
        /// <summary>
        /// Adding or removing a handler through IFormat's event goes to
        /// AvailableUnitsMayHaveChanged, so both names share one list of handlers.
        /// </summary>
        event EventHandler<EventArgs> IFormat.AvailableUnitMayHaveChanged
        {
            add
            {
                AvailableUnitsMayHaveChanged += value;
            } 
            remove
            {
                AvailableUnitsMayHaveChanged -= value;
            }
        }

        public virtual int SelectedIndex
        {
            get
            {
                // Only one frame is exposed, so SelectedIndex and SelectedChannelIndex always read
                // 0 and assignments to them are ignored.
                return 0;
            }
            set
            {
            }
        }

        public virtual int Count
        {
            get
            {
                return 1;
            }
        }

        public virtual int SelectedChannelIndex
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public virtual IFrame this[int i]
        {
            get
            {
                // Any index is accepted, because the SelectedIndex setter ignores it, and the same
                // Frame is returned.
                SelectedIndex = i;
                return Frame;
            }
        }

        public virtual LoadParameters LoadParameters
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
            }
        }

        public virtual string SingleFrameExtensions
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual string MultiFrameExtensions
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual bool UseIRIGBTime
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return false;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
            }
        }

        public virtual void LoadMetaData(IFrame frame, LoadParameters loadParameters)
        {
        }

        public virtual void LoadMetaData(IFrame frame)
        {
        }

        private void AllocateFrameBuffer(int length)
        {
            // The buffer only grows: with an existing 1000-byte array, a request for 800 keeps it,
            // while a request for 1200 replaces it with a new 1200-byte array and the old contents
            // are not copied.
            byte[] array = _frameBuffer;
            if (array != null && array.Length >= length)
            {
                return;
            }
            _frameBuffer = new byte[length];
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The frame and native buffers are released only on the disposing path; Dispose(false)
            // does nothing.
            if (disposing)
            {
                ReleaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime not to run a finalizer for this object once cleanup has run
            // through Dispose(true).
            GC.SuppressFinalize(this);
        }
    }
}
