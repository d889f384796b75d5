/*
 * Represents one video frame whose pixels are either held in a native buffer owned by the frame or
 * taken from an attached IPixels object; while one is attached, every size, format, mask, stride
 * and pixel-data query is forwarded to it. LoadRGB converts YUY2 scanlines into the owned buffer
 * through NativeImaging, and CopyTo copies whichever pixels are current into another IPixels,
 * resizing it first when dimensions differ. Lock calls go to the ImageSync passed in at
 * construction. Creation time is rebuilt from a time-zone bias in minutes plus seconds and
 * milliseconds since the Unix epoch, and Dispose frees the owned buffer and returns its memory
 * pressure to the GC.
 */
using System;
using System.IO;
using Valvobex.Cronos.Common;
using Valvobex.Cronos.IR.Utility;
using System.Drawing;
using System.Xml.Linq;
using Valvobex.Cronos.IR;

namespace Valvobex.Cronos.IR.Formats
{
    public unsafe partial class YUY2Frame : IFrame, IPixels2, IDisposable
    {
        /// <summary>
        /// Resets every field to empty and then calls Load on the raw data; any exception from Load
        /// is swallowed, so a frame built from bad data still exists with whatever state Load had
        /// reached.
        /// </summary>
        public YUY2Frame(byte* pData, ImageSync sync)
        {
            _sync = sync;
            _externalPixels = null;
            _width = 0;
            _height = 0;
            _stride = 0;
            _pixels = null;
            _timeZoneBias = 0;
            _imageTime = 0;
            _imageMilliSec = 0;

            try
            {
                Load(pData);
            }
            catch(Exception)
            {

            }
        }

        public YUY2Frame(ImageSync sync)
        {
            _sync = sync;
            _externalPixels = null;
            _width = 0;
            _height = 0;
            _stride = 0;
            _pixels = null;
            _timeZoneBias = 0;
            _imageTime = 0;
            _imageMilliSec = 0;
        }

        private void DisposeManaged()
        {
            DisposeUnmanaged();
        }

        private void DisposeUnmanaged()
        {
            // Errors during cleanup are swallowed so disposal does not throw.
            try
            {
                Cleanup();
            }
            catch (Exception)
            {
            }
        }

        public virtual ICommonFrameSettings CommonFrameSettings { get { return null; } set { } }
        public virtual int Index { get { return 0; } }
        /// <summary>
        /// Get UTC time for frame
        /// </summary>
        public virtual DateTime CreationTime
        {
            // Starts at the Unix epoch, moves back by the bias in minutes, then adds seconds and
            // milliseconds. For a bias of 60, _imageTime 3600 and _imageMilliSec 500: epoch minus
            // one hour is 23:00 the day before, plus 3600 seconds gives midnight, plus half a
            // second.
            get
            {
                TimeSpan span;
                DateTime now = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

                span = TimeSpan.FromMinutes(_timeZoneBias);

                now = now.Subtract(span);
                DateTime time = now.AddSeconds(_imageTime);
                return time.AddMilliseconds(_imageMilliSec);
            }
        }
        public virtual TimeSpan CreationTimeOffset
        {
            get
            {
                int totalMin = _timeZoneBias;

                // Integer division and remainder both keep the sign, so a bias of 330 gives 5 h 30
                // min and -90 gives -1 h and -30 min, which TimeSpan sums to -1:30.
                TimeSpan tWhatever = new TimeSpan(0, totalMin/60, totalMin % 60, 0, 0);

                return tWhatever;
            }
        }

        public virtual XElement MetaData()
        {
            XElement result = new XElement("Metadata");

            // The frame keeps no zoom or pan state, so fixed neutral values are written: zoom 1,
            // no pan, zoom off, no rotation; a failure leaves a partly filled element.
            try
            {
                result.SetAttributeValue(XNames.WidthAttributeXName, Width);
                result.SetAttributeValue(XNames.HeightAttributeXName, Height);
                result.SetAttributeValue(XNames.ZoomFactorAttributeXName, 1f);
                result.SetAttributeValue(XNames.PanXAttributeXName, "0");
                result.SetAttributeValue(XNames.PanYAttributeXName, "0");
                result.SetAttributeValue(XNames.ZoomActiveAttributeXName, false);
                result.SetAttributeValue(XNames.ZoomRotateAttributeXName, 0f);
            }
            catch (Exception)
            {
            }

            return result;
        }


        /// <summary>
        /// Both overloads ignore their input, matching the fixed values MetaData reports.
        /// </summary>
        public virtual void SetMetaData(XElement element)
        {
        }
        public virtual void SetMetaData(float x, float y, float rotate)
        {
        }
        #region Pixel saving

        /// <summary>
        /// These forward to the ImageSync supplied by the caller, so the lock is whatever object
        /// was passed to the constructor.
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

        public virtual void Save(Stream stream, Bitmap thumbnail)
        {
            // Only the given thumbnail is written, as JPEG; the frame's own pixels are not saved.
            thumbnail.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
        }

        #endregion

        #region IPixels interface
        public virtual int  Width { get
        {
 	        // The field is read once into a local so the null check and the forwarded call see the
 	        // same object even if Attach or Detach runs in between.
 	        IPixels externalPixels = _externalPixels;
            if(externalPixels != null)
                return externalPixels.Width;

            return _width;
        }}
        public virtual int  Height { get
        {
 	        IPixels externalPixels = _externalPixels;
            if(externalPixels != null)
                return externalPixels.Height;

            return _height; }}
        public virtual PixelFormat  PixelFormat { get
        {
            IPixels externalPixels = _externalPixels;
            if(externalPixels != null)
                return externalPixels.PixelFormat;

            return PixelFormat.RGB; }}
        public virtual UInt32  PixelMask { get
        {
 	        IPixels externalPixels = _externalPixels;
            if(externalPixels != null)
                return externalPixels.PixelMask;

            // Without an attached source all mask bits are set.
            return 0xFFFFFFFF; }}
        public virtual int  Stride { get
        {
 	        IPixels externalPixels = _externalPixels;
            if(externalPixels != null)
                return externalPixels.Stride;

            return _stride; }}
        public virtual IntPtr  PixelData { get
        {
            IPixels externalPixels = _externalPixels;
            if(externalPixels != null)
                return externalPixels.PixelData;

            // Owned buffer; after Cleanup it is null, which yields IntPtr.Zero.
            var ptr = new IntPtr(_pixels);
            return ptr;
        }}
        /// <summary>
        /// Only an attached source is locked; the owned buffer has no lock of its own here.
        /// </summary>
        public virtual void LockPixelData()
        {
            IPixels externalPixels = _externalPixels;
            if (externalPixels != null)
                externalPixels.LockPixelData();
        }
        public virtual void UnlockPixelData()
        {
            IPixels externalPixels = _externalPixels;
            if (externalPixels != null)
                externalPixels.UnlockPixelData();
        }
        public virtual void SetSize(int width, int height)
        {
            Allocate(width, height);
        }

        /// <summary>
        /// Attaching neither frees nor copies the owned buffer; it only hides it until Detach.
        /// </summary>
        public virtual void Attach(IPixels pix)
        {
            _externalPixels = pix;
        }

        public virtual void Detach()
        {
            _externalPixels = null;
        }
        #endregion

        public void LoadRGB(byte* pData, int width, int height, int stride)
        {
            // Sizes the owned buffer first; the native call then converts height rows of width
            // pixels, stepping the source by stride and the destination by _stride.
            Allocate(width, height);

            // Copy all scanLines
            NativeImaging.YUY2Scanline2RGB(pData, stride, _pixels, _stride, width, height);
            // Keeps the frame alive until the native conversion into its buffer returns.
            GC.KeepAlive(this);
        }

        #region Pixel copying

        public virtual void CopyTo(IPixels dstPixels)
        {
            // The frame's write lock and the destination's pixel lock are both held for the copy
            // and released in reverse order.
            LockWrite();
            dstPixels.LockPixelData();
            // The destination is resized only on a mismatch, and its stride is read afterwards so
            // it reflects the new size.
            if(dstPixels.Width != Width || dstPixels.Height != Height)
                dstPixels.SetSize(Width, Height);

            var pDst = dstPixels.PixelData.ToPointer();

            int width = Width;
            int height = Height;
            int dstStride = dstPixels.Stride;

            // Source and destination keep their own strides, so their rows may differ in padding;
            // width, height and source data come from the attached source when there is one.
            NativeImaging.CopyScanlines((byte*)PixelData.ToPointer(), Stride, (byte*)pDst, dstStride, width, height);

            dstPixels.UnlockPixelData();
            UnlockWrite();

            // Keeps this object reachable until the native copy from its pixel data has finished.
            GC.KeepAlive(this);
        }

        #endregion

        void Cleanup()
        {
            // Running twice is harmless: the second time _pixels is null and only the size fields
            // are reset.
            byte* pData = _pixels;
            if (pData != null)
            {
                // Free locked data
                NativeImaging.FreeImageData(pData);
                _pixels = null;
                // The pressure removed is _stride * _height, so both fields must still hold the
                // buffer's values here; that is why they are zeroed only after this block.
                GC.RemoveMemoryPressure(_stride * _height);
            }

            _width = 0;
            _height = 0;
            _stride = 0;

            GC.KeepAlive(this);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose(bool disposing)
        {
            // The flag only picks which wrapper runs; both reach Cleanup.
            if (disposing)
            {
                // get rid of managed resources
                DisposeManaged();
            }
            else
            {
                // get rid of unmanaged resources
                DisposeUnmanaged();
            }
        }
        public void Dispose()
        {
            // SuppressFinalize follows the full dispose so the collector skips finalization for
            // this object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
