/*
 * A 32-bit frame whose pixels come either from a native block the frame fills itself through Load,
 * or from an IPixels source set with Attach. While a source is attached, every size, format,
 * stride and pointer accessor reports that source instead of the own block. Read and write locking
 * is handed to the ImageSync given at construction, which may be shared with other frames. The own
 * block is freed by Cleanup, which runs both from Dispose and from the finalizer. Any exception
 * Cleanup throws is caught and dropped so that teardown continues.
 */
namespace Valvobex.Cronos.IR.Formats
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Xml.Linq;

    public partial class PPMFrame : IFrame, IDisposable
    {

        /// <summary>
        /// The fields are zeroed before Load runs, so Load starts from a frame with no own block
        /// and a zero size.
        /// </summary>
        public unsafe PPMFrame(int width, int height, byte* pPixels, ImageSync sync)
        {
            this._sync = sync;
            this._externalPixels = null;
            this._width = 0;
            this._height = 0;
            this._stride = 0;
            this._pixels = 0L;
            this.Load(width, height, pPixels);
        }

        public unsafe PPMFrame(ImageSync sync)
        {
            this._sync = sync;
            this._externalPixels = null;
            this._width = 0;
            this._height = 0;
            this._stride = 0;
            this._pixels = 0L;
        }

        /// <summary>
        /// The finalizer takes the Dispose(false) path, which frees the native block.
        /// </summary>
        ~PPMFrame()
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

        /// <summary>
        /// The bool is marshalled as one byte. The source rows are read as tightly packed at
        /// width*4 bytes, while the target rows use this frame's _stride. For example, width 640
        /// gives a source pitch of 2560. The method returns true in every case that does not throw.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Load(int width, int height, byte* pPixels)
        {
            this.Allocate(width, height);
            FbmUtils.Resample32to32(pPixels, width * 4, (byte*)this._pixels, this._stride, width, height);
            return true;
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
        /// The value is the clock time at the moment of each read, not a stored capture time, so
        /// two reads can differ.
        /// </summary>
        public virtual DateTime CreationTime
        {
            get { return DateTime.Now; }
        }

        public virtual TimeSpan CreationTimeOffset
        {
            get { return TimeSpan.Zero; }
        }

        public virtual XElement MetaData()
        {
            return null;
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
        /// only after Detach or when nothing was ever attached.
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
                    // For the own buffer, the mask covers the low three bytes of each 32-bit pixel
                    // and leaves out the top byte.
                    return 0x00FFFFFFu;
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
                IPixels pix = this._externalPixels;
                if (pix != null)
                {
                    return pix.PixelData;
                }
                else
                {
                    // For the own buffer this wraps the raw address. It is IntPtr.Zero until Load
                    // has run, and again after Cleanup.
                    return new IntPtr(this._pixels);
                }
            }
        }

        /// <summary>
        /// The own buffer has no lock of its own, so this only forwards to an attached source and
        /// does nothing otherwise.
        /// </summary>
        public virtual void LockPixelData()
        {
            IPixels pix = this._externalPixels;
            if (pix != null)
                pix.LockPixelData();
        }

        public virtual void UnlockPixelData()
        {
            IPixels pix = this._externalPixels;
            if (pix != null)
                pix.UnlockPixelData();
        }

        /// <summary>
        /// The size is not changed here. The own block is resized only through Load.
        /// </summary>
        public virtual void SetSize(int width, int height)
        { }

        /// <summary>
        /// The own block stays allocated while a source is attached, and it shows again after
        /// Detach.
        /// </summary>
        public virtual void Attach(IPixels pix)
        {
            this._externalPixels = pix;
        }

        public virtual void Detach()
        {
            this._externalPixels = null;
        }

        /// <summary>
        /// The memory pressure is computed from _stride*_height before those fields are zeroed, so
        /// this order must be kept. For example, stride 2560 and height 480 remove 1,228,800 bytes.
        /// A second call finds _pixels at zero and only clears the size fields.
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
