namespace Valvobex.Cronos.IR.Formats
{
    unsafe public partial class PPMFrame : IFrame, System.IDisposable
    {
        private Valvobex.Cronos.Fundamentals.Imaging.ImageSync _sync;

        /// <summary>
        /// The attached pixels.
        /// </summary>
        private Valvobex.Cronos.IR.IPixels _pixels;

        /// <summary>
        /// The Width of the frame.
        /// </summary>
        private int _width;
        /// <summary>
        /// The Height of the frame.
        /// </summary>
        private int _height;
        /// <summary>
        /// The stride of the frame.
        /// </summary>
        private int _stride;
        /// <summary>
        /// The Pointer to the pixel data.
        /// </summary>
        private byte* _buffer;

        /// <summary>
        /// The common settings of the frame.
        /// </summary>
        public virtual ICommonFrameSettings CommonFrameSettings { get { return null; } set { } }
        /// <summary>
        /// The index of the frame.
        /// </summary>
        public virtual int Index { get { return 0; } }
        /// <summary>
        /// The Creation time of the frame.
        /// </summary>
        public virtual System.DateTime CreationTime { get { return System.DateTime.Now; } }
        /// <summary>
        /// The Creation time offset as a TimeSpan.
        /// </summary>
        public virtual System.TimeSpan CreationTimeOffset { get { return System.TimeSpan.Zero; } }

        public virtual System.Xml.Linq.XElement MetaData() { return null; }
        public virtual void SetMetaData(System.Xml.Linq.XElement node) { }
        public virtual void SetMetaData(float temperatureRange, float temperatureLevel, float temperatureSpan) { }
        public virtual void LockWrite() { _sync.LockWrite(); }
        public virtual void UnlockWrite() { _sync.UnlockWrite(); }
        public virtual void Lock() { _sync.Lock(); }
        public virtual void Unlock() { _sync.Unlock(); }
        public virtual void Save(System.IO.Stream stream, System.Drawing.Bitmap thumbnail) 
        {
            thumbnail.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
        }
        /// <summary>
        /// While pixels are attached, every geometry and pointer property reads from them; the
        /// frame's own buffer fields are used only when nothing is attached.
        /// </summary>
        public virtual int Width { get { return _pixels != null ? _pixels.Width : _width; } }
        public virtual int Height { get { return _pixels != null ? _pixels.Height : _height; } }
        public virtual PixelFormat PixelFormat { get { return _pixels != null ? _pixels.PixelFormat : Valvobex.Cronos.IR.PixelFormat.RGB32; } }
        /// <summary>
        /// The own-buffer mask keeps the low three bytes of each 32-bit RGB pixel and drops the top
        /// byte.
        /// </summary>
        public virtual uint PixelMask { get { return _pixels != null ? _pixels.PixelMask : 0x00FFFFFF; } }
        public virtual int Stride { get { return _pixels != null ? _pixels.Stride : _stride; } }
        /// <summary>
        /// Without attached pixels this is the native buffer, which is zero after release, so
        /// callers must handle a null pointer.
        /// </summary>
        public virtual System.IntPtr PixelData { get { return _pixels != null ? _pixels.PixelData : new System.IntPtr(_buffer); } }
        /// <summary>
        /// Locking is forwarded only to attached pixels; the frame's own buffer is guarded through
        /// Lock and LockWrite on the sync object instead.
        /// </summary>
        public virtual void LockPixelData()
        {
            if (_pixels != null)
                _pixels.LockPixelData();
        }
        public virtual void UnlockPixelData()
        {
            if (_pixels != null)
                _pixels.UnlockPixelData();
        }

        public virtual void SetSize(int width, int height) { }
        /// <summary>
        /// Attaching does not release or copy the native buffer; it stays allocated and is used
        /// again after Detach.
        /// </summary>
        public virtual void Attach(IPixels pix) { _pixels = pix; }
        public virtual void Detach() { _pixels = null; }

        /// <summary>
        /// Releases the unmanaged resources.
        /// </summary>
        private void ReleaseBuffer()
        {
            // The pointer is cleared right after freeing, so a second release, for example Dispose
            // followed by the finalizer, does not free it twice.
            byte* buffer = _buffer;

            if (buffer != null)
            {
                raw_mem_free(buffer);
                _buffer = null;
                // The pressure removed is stride times height, so the stride and height fields
                // must still hold their allocation values here and are only reset afterwards.
                System.GC.RemoveMemoryPressure(_stride * _height);
            }

            // reset variables
            _width = 0;
            _height = 0;
            _stride = 0;
        }

        /// <summary>
        /// Releases the resources on dispose.
        /// </summary>
        private void Destroy()
        {
            FreeResources();
        }

        /// <summary>
        /// Releases the unmanaged resources and logs any failure.
        /// </summary>
        private void FreeResources()
        {
            try
            {
                ReleaseBuffer();
            }
            catch (System.Exception exception)
            {
                // Failures are logged rather than thrown, so disposal and finalization never throw
                // from here.
                Valvobex.Cronos.Diagnostics.Log.Logger.TraceError("Exception while loading a format", exception);
            }
        }

        // Dispose and Finalize implementation

        /// <summary>Releases the unmanaged resources used by this object and, optionally, releases the managed resources.</summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // Both branches free the same native buffer; the class holds no managed resources that
            // need separate release.
            if (disposing)
            {
                Destroy();
            }
            else
            {
                // release any unmanaged objects here..
                FreeResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // After an explicit dispose the finalizer is skipped, so the buffer is released only
            // once.
            System.GC.SuppressFinalize(this);
        }

        ~PPMFrame()
        {
            Dispose(false);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="width">The width of the frame.</param>
        /// <param name="height">The height of the frame.</param>
        /// <param name="pPixels">The data.</param>
        /// <param name="sync"></param>
        public PPMFrame(int width, int height, byte* pPixels, Valvobex.Cronos.Fundamentals.Imaging.ImageSync sync)
        {
            // The sync object comes from the caller and is kept by reference, so frames that share
            // one sync also share its locks.
            _sync = sync;
            _pixels = null;

            // Set default values.
            _width = 0;
            _height = 0;
            _stride = 0;
            _buffer = null;
            // Load the data.
            Load(width, height, pPixels);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public PPMFrame(Valvobex.Cronos.Fundamentals.Imaging.ImageSync sync)
        {
            _sync = sync;
            _pixels = null;

            // Set default values.
            _width = 0;
            _height = 0;
            _stride = 0;
            _buffer = null;
        }

        [System.Runtime.InteropServices.DllImport("memimport")]
        extern private static void raw_mem_import(byte* fromdata, int stride_from, byte* todata, int stride_to, int width, int height);
        [System.Runtime.InteropServices.DllImport("memimport")]
        extern private static void raw_mem_free(void* todata);
        /// <summary>
        /// Loads the frame.
        /// </summary>
        /// <param name="width">The width of the image.</param>
        /// <param name="height">The height of the image.</param>
        /// <param name="pPixels">The pixel data.</param>
        public bool Load(int width, int height, byte* pPixels)
        {
            // Resize the buffer of the frame to the correct size.
            Resize(width, height);
            // The source row pitch is width shifted left by 2, meaning tightly packed 4-byte
            // pixels; for example, a width of 320 gives 1280 bytes per row. The destination uses
            // the frame's own stride, which may be larger.
            raw_mem_import(pPixels, width << 2, _buffer, _stride, width, height);
            return true;
        }
    }
}
