/*
 * A frame that holds its pixels as a 32-bit native block, or reports those of an attached IPixels
 * source, together with capture-time fields read by CreationTime and CreationTimeOffset. The own
 * block is filled by Load at construction, by LoadRGB from 24-bit rows, or resized through
 * SetSize. CopyTo pushes the current pixels into another IPixels, resizing it first when needed,
 * while both sides are locked. The locks go through an ImageSync that may be shared with other
 * frames. The native block is released by Cleanup from either Dispose or the finalizer.
 */
namespace Valvobex.Cronos.IR.Formats
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.ExceptionServices;
    using System.Xml.Linq;

    public partial class YUY2Frame : IFrame, IPixels2, IDisposable
    {

        /// <summary>
        /// Any exception from Load is discarded, so construction always completes. The frame then
        /// holds whatever state Load had reached, which can be a zero size and a null pixel
        /// pointer.
        /// </summary>
        public unsafe YUY2Frame(byte* pData, ImageSync sync)
        {
            this._sync = sync;
            this._externalPixels = null;
            this._width = 0;
            this._height = 0;
            this._stride = 0;
            this._pixels = 0L;
            this._timeZoneBias = 0;
            this._imageTime = 0U;
            this._imageMilliSec = 0U;
            try
            {
                this.Load(pData);
            }
            catch
            {
            }
        }

        public unsafe YUY2Frame(ImageSync sync)
        {
            this._sync = sync;
            this._externalPixels = null;
            this._width = 0;
            this._height = 0;
            this._stride = 0;
            this._pixels = 0L;
            this._timeZoneBias = 0;
            this._imageTime = 0U;
            this._imageMilliSec = 0U;
        }

        /// <summary>
        /// The finalizer takes the Dispose(false) path, which frees the native block.
        /// </summary>
        ~YUY2Frame()
        {
            this.Dispose(false);
        }

        private void ReleaseManaged()
        {
            this.ReleaseUnmanaged();
        }

        private void ReleaseUnmanaged()
        {
            try
            {
                this.Cleanup();
            }
            catch (Exception)
            {
            }
        }

        public virtual ICommonFrameSettings CommonFrameSettings
        {
            get { return null; }
            set { }
        }
        public virtual int Index 
        {
            get { return 0; }
        }

        /// <summary>
        /// The result is the Unix epoch in UTC, minus _timeZoneBias minutes, plus _imageTime
        /// seconds and _imageMilliSec milliseconds. For example, a bias of 60, time 1000 and
        /// milliseconds 500 give the epoch minus one hour plus 1000.5 seconds. The Kind stays Utc.
        /// </summary>
        public virtual DateTime CreationTime
        {
            get
            {
                TimeSpan timeSpan = TimeSpan.FromMinutes((double)this._timeZoneBias);
                DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                dateTime = dateTime.Subtract(timeSpan);
                DateTime date = dateTime.AddSeconds((double)this._imageTime);
                return date.AddMilliseconds((double)this._imageMilliSec);
            }
        }

        /// <summary>
        /// The bias in minutes is split across the hours and minutes arguments of the TimeSpan. For
        /// example, 90 gives 1 and 30, which is 1:30. A bias of -90 gives -1 and -30, so the sign
        /// carries over to both parts.
        /// </summary>
        public virtual TimeSpan CreationTimeOffset
        {
            get
            {
                int num = this._timeZoneBias;
                int minutes = num/60;
                return new TimeSpan(0, minutes, num % 60, 0, 0);
            }
        }

        /// <summary>
        /// Only width and height reflect the frame. Zoom, pan, active and rotation are fixed
        /// neutral values. If setting an attribute throws, the element built so far is still
        /// returned.
        /// </summary>
        public virtual XElement MetaData()
        {
            XElement result = new XElement("Metadata");
            try
            {
                result.SetAttributeValue(XNames.WidthAttributeXName, Width);
                result.SetAttributeValue(XNames.HeightAttributeXName, Height);
                result.SetAttributeValue(XNames.ZoomFactorAttributeXName, 1.0f);
                result.SetAttributeValue(XNames.PanXAttributeXName, 0);
                result.SetAttributeValue(XNames.PanYAttributeXName, 0);
                result.SetAttributeValue(XNames.ZoomActiveAttributeXName, false);
                result.SetAttributeValue(XNames.ZoomRotateAttributeXName, 0.0f);
            }
                catch(Exception)
                {
            }
            return result;
        }

        public virtual void SetMetaData(XElement meta)
        {
        }

        public virtual void SetMetaData(float panX, float panY, float zoomFactor)
        {
        }

        /// <summary>
        /// All four lock methods forward to the shared ImageSync, so frames built with the same
        /// sync object block one another.
        /// </summary>
        public virtual void LockWrite()
        {
            this._sync.LockWrite();
        }

        public virtual void UnlockWrite()
        {
            this._sync.UnlockWrite();
        }

        public virtual void Lock()
        {
            this._sync.Lock();
        }

        public virtual void Unlock()
        {
            this._sync.Unlock();
        }


        /// <summary>
        /// Only the given thumbnail is written, as JPEG. The frame's own pixels are not used.
        /// </summary>
        public virtual void Save(Stream stream, Bitmap thumbnail)
        {
            thumbnail.Save(stream, ImageFormat.Jpeg);
        }


        /// <summary>
        /// An attached IPixels takes priority here and in the accessors below. The own fields apply
        /// only when nothing is attached.
        /// </summary>
        public virtual int Width
        {
            get
            {
                IPixels pix = this._externalPixels;
                if (pix != null)
                {
                    return pix.Width;
                }
                else
                {
                    return this._width;
                }
            }
        }

        public virtual int Height
        {
            get
            {
                IPixels pix = this._externalPixels;
                if (pix != null)
                {
                    return pix.Height;
                }
                else
                {
                    return this._height;
                }
            }
        }

        public virtual PixelFormat PixelFormat 
        {
            get
            {
                IPixels pix = this._externalPixels;
                if (pix != null)
                {
                    return pix.PixelFormat;
                }
                else
                {
                    return PixelFormat.Format32bppArgb;
                }
            }
        }

        public virtual uint PixelMask
        {
            get
            {
                IPixels pix = this._externalPixels;
                if (pix != null)
                {
                    return pix.PixelMask;
                }
                else
                {
                    // For the own buffer, all 32 bits of each pixel count as significant.
                    return UInt32.MaxValue;
                }
            }
        }

        public virtual int Stride
        {
            get
            {
                IPixels pix = this._externalPixels;
                if (pix != null)
                {
                    return pix.Stride;
                }
                else
                {
                    return this._stride;
                }
            }
        }

        public virtual unsafe IntPtr PixelData
        {
            get
            {
                IPixels x = this._externalPixels;
                if (x != null)
                {
                    return x.PixelData;
                }
                else
                {
                    return new IntPtr(this._pixels);
                }
            }
        }

        /// <summary>
        /// The own buffer has no lock of its own, so this only forwards to an attached source.
        /// </summary>
        public virtual void LockPixelData()
        {
            IPixels x = this._externalPixels;
            if (x != null)
                x.LockPixelData();
        }

        public virtual void UnlockPixelData()
        {
            IPixels x = this._externalPixels;
            if (x != null)
                x.UnlockPixelData();
        }

        /// <summary>
        /// This resizes the own block even while a source is attached. Width and Height keep
        /// reporting the source until Detach.
        /// </summary>
        public virtual void SetSize(int width, int height)
        {
            this.Allocate(width, height);
        }

        public virtual void Attach(IPixels pix)
        {
            this._externalPixels = pix;
        }

        public virtual void Detach()
        {
            this._externalPixels = null;
        }

        /// <summary>
        /// The source stride is supplied by the caller, so padded 24-bit rows are read correctly.
        /// Each row of width pixels is widened into the own block's 32-bit rows at _stride.
        /// </summary>
        public unsafe void LoadRGB(byte* pData, int width, int height, int stride)
        {
            this.Allocate(width, height);
            FbmUtils.Resample24to32(pData, stride, (byte*)this._pixels, this._stride, width, height);
        }

        /// <summary>
        /// The write lock on the shared sync is taken first and the destination's pixel lock
        /// second, and they are released in the reverse order. The destination is resized only when
        /// its width or height differs. The copy reads from PixelData, so an attached source is
        /// copied rather than the own block.
        /// </summary>
        public virtual unsafe void CopyTo(IPixels dstPixels)
        {
            this.LockWrite();
            dstPixels.LockPixelData();
            if (dstPixels.Width != this.Width || dstPixels.Height != this.Height)
            {
                dstPixels.SetSize(this.Width, this.Height);
            }
            IntPtr intPtr = dstPixels.PixelData;
            // The destination's own stride is used for its rows, since its row pitch may differ
            // from this frame's.
            FbmUtils.Resample32to32((byte*)this.PixelData.ToPointer(), this.Stride, (byte*)intPtr.ToPointer(), dstPixels.Stride, this.Width, this.Height);
            dstPixels.UnlockPixelData();
            this.UnlockWrite();
        }

        /// <summary>
        /// The memory pressure is computed from _stride*_height before those fields are zeroed, so
        /// this order must be kept. A second call finds _pixels at zero and only clears the size
        /// fields.
        /// </summary>
        unsafe void Cleanup()
        {
            if (this._pixels != 0L)
            {
                MemUtils.mem_free((void*)this._pixels);
                this._pixels = 0L;
                GC.RemoveMemoryPressure((long)(this._stride * this._height));
            }
            this._width = 0;
            this._height = 0;
            this._stride = 0;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ReleaseManaged();
            }
            else
            {
                this.ReleaseUnmanaged();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
