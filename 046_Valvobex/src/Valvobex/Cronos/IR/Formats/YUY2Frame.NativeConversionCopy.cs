namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// YUY2Frame.
    /// </summary>
    unsafe public partial class YUY2Frame : IFrame, IPixels2, System.IDisposable
    {
        private Valvobex.Cronos.Fundamentals.Imaging.ImageSync _sync;
        private IPixels _pixels;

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
        /// The TZ offset in minutes.
        /// </summary>
        private int _timeZoneOffset;
        /// <summary>
        /// The non-adjusted TimeStamp.
        /// </summary>
        private uint _timeStamp;
        /// <summary>
        /// The ms of the TimeStamp.
        /// </summary>
        private uint _timeStampMilliseconds;

        // Constructor and destructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pData">The data in the YUY2 format.</param>
        /// <param name="sync"></param>
        public YUY2Frame(byte *pData, Valvobex.Cronos.Fundamentals.Imaging.ImageSync sync)
        {
            // The time fields start at zero, so a frame that never loads a time stamp reports
            // midnight on 1 January 1970 UTC.
            _sync = sync;
            _pixels = null;

            // Set default values.
            _width = 0;
            _height = 0;
            _stride = 0;
            _buffer = null;

            // Setup the timestuff.
            _timeZoneOffset = 0;
            _timeStamp = 0;
            _timeStampMilliseconds = 0;

            // Load the data.
            try
            {
                // A failed load is logged and swallowed, so the constructor still returns a frame,
                // possibly with zero size and a null buffer.
                LoadData(pData);
            }
            catch (System.Exception exception)
            {
                Valvobex.Cronos.Diagnostics.Log.Logger.TraceError("Exception while loading a format", exception);
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sync"></param>
        public YUY2Frame(Valvobex.Cronos.Fundamentals.Imaging.ImageSync sync)
        {
            _sync = sync;
            _pixels = null;

            // Set default values.
            _width = 0;
            _height = 0;
            _stride = 0;
            _buffer = null;

            // Setup the timestuff.
            _timeZoneOffset = 0;
            _timeStamp = 0;
            _timeStampMilliseconds = 0;
        }

        /// <summary>
        /// Releases the unmanaged resources.
        /// </summary>
        private void ReleaseBuffer()
        {
            byte* buffer = _buffer;

            if (buffer != null)
            {
                raw_mem_release(buffer);
                _buffer = null;
                // Like the matching release in the other frame type, this removes stride times
                // height bytes of pressure before the size fields are reset.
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
                Valvobex.Cronos.Diagnostics.Log.Logger.TraceError("Exception while loading a format", exception);
            }
        }

        // Dispose and Finalize implementation

        /// <summary>Releases the unmanaged resources used by this object and, optionally, releases the managed resources.</summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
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

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        ~YUY2Frame()
        {
            Dispose(false);
        }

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
        public virtual System.DateTime CreationTime
        {
            get
            {
                // The time stamp counts seconds since the Unix epoch. The offset in minutes is
                // subtracted first, then the seconds and milliseconds are added. For example, an
                // offset of 60 with a time stamp of 3600 gives 00:00 UTC, with the Kind still set
                // to Utc.
                System.DateTime resultTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

                System.TimeSpan offset = System.TimeSpan.FromMinutes(_timeZoneOffset);
                resultTime = resultTime.Subtract(offset);

                System.DateTime dateTimeS = resultTime.AddSeconds(_timeStamp);
                return dateTimeS.AddMilliseconds(_timeStampMilliseconds);
            }
        }

        /// <summary>
        /// The Creation time offset as a TimeSpan.
        /// </summary>
        public virtual System.TimeSpan CreationTimeOffset
        {
            get
            {
                int temp = _timeZoneOffset;
                // The offset in minutes is split into hours and minutes. 330 becomes 5:30, and -90
                // becomes -1:-30, which is -1.5 hours because integer division and remainder both
                // keep the sign.
                System.TimeSpan offset = new System.TimeSpan(0, temp / 60, temp % 60, 0, 0);

                return offset;
            }
        }

        /// <summary>
        /// Metadata of the format.
        /// </summary>
        /// <returns></returns>
        public virtual System.Xml.Linq.XElement MetaData()
        {
            // A failure while filling the element is logged, and the element is returned with
            // whatever attributes were already set, so callers never receive null.
            System.Xml.Linq.XElement frameMetaData = new System.Xml.Linq.XElement("Metadata");
            System.Exception err = null;
            try
            {
                frameMetaData.SetAttributeValue(XNames.WidthAttributeXName, this.Width);
                frameMetaData.SetAttributeValue(XNames.HeightAttributeXName, this.Height);
                // The view values are fixed: no zoom, no pan and no rotation, whatever the frame's
                // content.
                frameMetaData.SetAttributeValue(XNames.ZoomFactorAttributeXName, (float)1.0);
                frameMetaData.SetAttributeValue(XNames.PanXAttributeXName, "0");
                frameMetaData.SetAttributeValue(XNames.PanYAttributeXName, "0");
                frameMetaData.SetAttributeValue(XNames.ZoomActiveAttributeXName, false);
                frameMetaData.SetAttributeValue(XNames.ZoomRotateAttributeXName, (float)0.0);
            }
            catch (System.Exception exception)
            {
                err = exception;
                Valvobex.Cronos.Diagnostics.Log.Logger.TraceError("Failed to get Metadata", err);
            }
            return frameMetaData;
        }
        /// <summary>
        /// Sets the metadata to the frame.
        /// </summary>
        /// <param name="node"></param>
        public virtual void SetMetaData(System.Xml.Linq.XElement node) { }
        /// <summary>
        /// Sets the metadata to the frame.
        /// </summary>
        /// <param name="temperatureRange"></param>
        /// <param name="temperatureLevel"></param>
        /// <param name="temperatureSpan"></param>
        public virtual void SetMetaData(float temperatureRange, float temperatureLevel, float temperatureSpan) { }
        /// <summary>
        /// Locks the pixel data for write operations.
        /// </summary>
        public virtual void LockWrite() { _sync.LockWrite(); }
        /// <summary>
        /// Unlocks the pixel data for write operations.
        /// </summary>
        public virtual void UnlockWrite() { _sync.UnlockWrite(); }
        /// <summary>
        /// Locks the pixel data for read operations.
        /// </summary>
        public virtual void Lock() { _sync.Lock(); }
        /// <summary>
        /// Unlocks the pixel data for read operations.
        /// </summary>
        public virtual void Unlock() { _sync.Unlock(); }
        /// <summary>
        /// Calls save on the frame.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="thumbnail">The thumbnail.</param>
        public virtual void Save(System.IO.Stream stream, System.Drawing.Bitmap thumbnail) 
        {
            thumbnail.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
        }

        /// <summary>
        /// The Width of the frame.
        /// </summary>
        public virtual int Width { get { return _pixels != null ? _pixels.Width : _width; } }
        /// <summary>
        /// The Height of the frame.
        /// </summary>
        public virtual int Height { get { return _pixels != null ? _pixels.Height : _height; } }
        /// <summary>
        /// The pixelformat.
        /// </summary>
        public virtual PixelFormat PixelFormat { get { return _pixels != null ? _pixels.PixelFormat : Valvobex.Cronos.IR.PixelFormat.RGB32; } }
        /// <summary>
        /// The pixel mask.
        /// </summary>
        public virtual uint PixelMask { get { return _pixels != null ? _pixels.PixelMask : 0xFFFFFFFF; } }
        /// <summary>
        /// The stride.
        /// </summary>
        public virtual int Stride { get { return _pixels != null ? _pixels.Stride : _stride; } }
        /// <summary>
        /// The pointer to the pixels.
        /// </summary>
        public virtual System.IntPtr PixelData { get { return _pixels != null ? _pixels.PixelData : new System.IntPtr(_buffer); } }

        /// <summary>
        /// Locks the pixel data for read operations.
        /// </summary>
        public virtual void LockPixelData()
        {
            if (_pixels != null)
                _pixels.LockPixelData();
        }
        /// <summary>
        /// Unlocks the pixel data for read operations.
        /// </summary>
        public virtual void UnlockPixelData()
        {
            if (_pixels != null)
                _pixels.UnlockPixelData();
        }

        /// <summary>
        /// Resizes the buffer to the specified dimensions.
        /// </summary>
        /// <param name="width">The width of the frame.</param>
        /// <param name="height">The height of the frame.</param>
        public virtual void SetSize(int width, int height) { Resize(width, height); }
        /// <summary>
        /// Attachs a IPixels object.
        /// </summary>
        /// <param name="pix">The IPixels object to attach.</param>
        public virtual void Attach(IPixels pix) { _pixels = pix; }
        /// <summary>
        /// Detachs the IPixels object.
        /// </summary>
        public virtual void Detach() { _pixels = null; }

        [System.Runtime.InteropServices.DllImport("memimport")]
        private extern static void raw_mem_convert(byte* fromdata, int stride_from, byte* todata, int stride_to, int width, int height);
        /// <summary>
        /// Loads the frame.
        /// </summary>
        /// <param name="pData">Direct pointer to the data.</param>
        /// <param name="width">The width of the data.</param>
        /// <param name="height">The height of the data.</param>
        /// <param name="stride">The stride of the data.</param>
        public void LoadRGB(byte* pData, int width, int height, int stride)
        {
            // Resize the buffer of the frame to the correct size.
            Resize(width, height);
            raw_mem_convert(pData, stride, _buffer, _stride, width, height);
        }

        [System.Runtime.InteropServices.DllImport("memimport")]
        private extern static void raw_mem_import(byte* fromdata, int stride_from, byte* todata, int stride_to, int width, int height);
        /// <summary>
        /// Copies the framedata to another IPixels destination.
        /// </summary>
        /// <param name="dstPixels">The destination of the copy.</param>
        public virtual void CopyTo(IPixels dstPixels)
        {
            // The write lock is taken on this frame's sync even though this frame is only read, so
            // concurrent writers are blocked for the whole copy.
            LockWrite();
            dstPixels.LockPixelData();
            // The size check and the copy go through the pixel members, so attached pixels are
            // what gets copied.
            if (dstPixels.Width != Width || dstPixels.Height != Height)
                dstPixels.SetSize(Width, Height);
            System.IntPtr dest = dstPixels.PixelData;
            // The destination is written using its own row pitch.
            raw_mem_import((byte*)PixelData.ToPointer(), Stride, (byte*)dest.ToPointer(), dstPixels.Stride, Width, Height);
            // Unlocking runs in the reverse order of locking. If the copy throws, neither lock is
            // released, because nothing here unlocks on failure.
            dstPixels.UnlockPixelData();
            UnlockWrite();
        }

        [System.Runtime.InteropServices.DllImport("memimport")]
        extern private static void raw_mem_release(void* todata);
    }
}
