using System;
using System.IO;
using System.Drawing;
using System.Xml.Linq;
using System.Runtime.InteropServices;
using Valvobex.Cronos.IR;
using Valvobex.IRSdk;
using Valvobex.IRSdk.IO;
using Valvobex.IRSdk.IO.Exif;

using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

namespace Valvobex.Cronos.IR.Formats
{
    #region JPEG_Format

    /// <summary>
    /// JPEG Format
    /// 
    /// Handles radiometric IR images stored in JPEG files.
    /// 
    /// The image is exposed as a single frame.
    /// </summary>
    public partial class JPEG_Format : IDisposable, IFormat, IExif
    {
        /// <summary>
        /// Generates when the units has changed
        /// </summary>
        virtual public event EventHandler<EventArgs> AvailableUnitsMayHaveChanged;

        #region members

        private bool _disposed = false;

        private unsafe IRImageIOFactoryPtr* _IOfactory = null;          // pointer to image  factory
        private unsafe IIO* _iio = null;                                // pointer to ir image
        private unsafe Valvobex.IRSdk.IO.Exif.IExif* _exif = null;          // pointer to exif
        private unsafe void* m_hFileSave = null;                        // pointer to opened file
        private string _ID;

        private unsafe IRImageIOFactoryPtr* _IOfactoryLarge = null;
        private unsafe IIO* _iioLarge = null;

        // Fovf
        private bool m_bHasFovf = false;
        private int m_iFovfSize;

        // Image overlay
        private DCImageOverlay _dcimageOverlay;
        private uint m_dwOffsetImageOverlay = 0;
        private uint m_dwImageOverlayBlkSize = 0;
        private uint m_dwImageOverlayVer = 0;
        private bool m_bHasImageOverlay = false;
        private bool m_bIsImageOverlayPNGCompressed = false;

        private ICommonFrameSettings _commonFrameParameters;

        // Getters
        private IFrame _frame;

        // Load faster using a reusable buffer.
        private byte[] _frameBuffer = null;

        // Sync read/write
        private ImageSync _sync;

        /// <summary>
        /// Gets the Identity property.
        /// </summary>
        virtual public string Identity { get { return _ID; } }

        #endregion

        #region ctor/dtor

        // No dtor. At Purpose

        #endregion

        #region methods

        /// <summary>
        /// Load radiometric image information 
        /// </summary>
        virtual public void Open(Stream stream)
        {
            // Opening does not seek; reading starts at the stream's current position, so callers
            // that need the start must position the stream first.
            OpenStream(stream);
        }

        /// <summary>
        /// Open a stream with a know length and offset
        /// </summary>
        virtual public void Open(Stream stream, long length, long offset)
        {
            // A zero or negative offset leaves the position unchanged, so the offset is only ever
            // added, never subtracted. Example: position 10 and offset 512 start reading at 522.
            // The length argument is not used.
            if (offset > 0)
            {
                stream.Position = stream.Position + offset;
            }

            Open(stream);
        }

        /// <summary>
        /// Save the radiometric IR image to a stream in JPEG compressed format
        /// </summary>
        virtual public void Format_Save(Stream stream, XElement data)
        {
            // The XElement argument is ignored; only the image itself is written.
            Save(stream);
        }

        // Explicit Interface Case for IFormat.Save
        void IFormat.Save(Stream stream, XElement data)
        {
            Format_Save(stream, data);
        }

        /// <summary>
        /// This format holds a single frame, so frame navigation has nothing to move between and
        /// does nothing.
        /// </summary>
        virtual public void First()
        {
        }
        virtual public void Next()
        {
        }
        virtual public void Previous()
        {
        }
        virtual public void Last()
        {
        }
        /// <summary>
        /// Writers must pair LockWrite with UnlockWrite on the same shared ImageSync that the frame
        /// was built with, or readers stay blocked.
        /// </summary>
        virtual public void LockWrite()
        {
            _sync.LockWrite();
        }
        virtual public void UnlockWrite()
        {
            _sync.UnlockWrite();
        }
        virtual public void Lock()
        {
            _sync.Lock();
        }
        virtual public void Unlock()
        {
            _sync.Unlock();
        }
        /// <summary>
        /// U1 marshals the bool as a single byte, which keeps the signature consistent with the
        /// other formats that use the same attribute.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        virtual public bool UpdateBackBuffer(byte[] buffer, int offset, int count)
        {
            return _sync.UpdateBackBuffer(buffer, offset, count);
        }

        /// <summary>
        /// Wait for the back buffer to be unlocked and lock it for reading.  If the back 
        /// buffer is dirty, swap the buffers and reload to bring back buffer in sync 
        /// with the front buffer.
        /// 
        /// The caller must invoke Unlock when he/she is done needing access to the internal 
        /// back buffer.
        /// </summary>
        virtual public void Swap()
        {
            try
            {
                // The write lock is taken before the swap, so no reader can see the front buffer
                // change while the reload runs.
                _sync.LockWrite();

                byte[] buffer = _sync.Swap();
                // A null or empty buffer from the swap means there is nothing to reload; the
                // current frame stays as it is.
                if (buffer != null)
                {
                    int length = buffer.Length;
                    if (length > 0)
                    {
                        Load(buffer, 0, length);
                    }
                }
            }
            finally
            {
                // Runs even if Load throws, so the write lock is never left held.
                _sync.UnlockWrite();
            }
        }

        #endregion

        #region IFormat

        /// <summary>
        /// The interface event name is singular while the public event is plural; this explicit
        /// accessor forwards subscriptions to the public event.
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

        // 
        // JPEG Format does not support timelines
        //

        virtual public int SelectedIndex { get { return 0; } set { } }

        /// <summary>
        /// Always exactly one frame; SelectedIndex always reads 0 and ignores writes.
        /// </summary>
        virtual public int Count { get { return 1; } }

        virtual public IFrame Frame { get { return _frame; } }

        virtual public int SelectedChannelIndex { get { return 0; } set { } }

        /// <summary>
        /// Gets the nth frame of the file
        /// </summary>
        virtual public IFrame this[int i]
        {
            get
            {
                // The setter ignores the value, so every index, including negative or out-of-range
                // ones, returns the same single frame.
                SelectedIndex = i;
                return Frame;
            }
        }

        /// <summary>
        /// Reads and writes go to the shared frame settings object, so a change here is seen by the
        /// frame built from the same settings.
        /// </summary>
        virtual public LoadParameters LoadParameters
        {
            get
            {
                return _commonFrameParameters.LoadParameters;
            }
            set
            {
                _commonFrameParameters.LoadParameters = value;
            }
        }

        virtual public string SingleFrameExtensions
        {
            get
            {
                return "jpg";
            }
        }

        virtual public string MultiFrameExtensions
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Fixed at false; assignments are ignored.
        /// </summary>
        virtual public bool UseIRIGBTime { [return: MarshalAs(UnmanagedType.U1)] get { return false; } [param: MarshalAs(UnmanagedType.U1)] set { } }

        /// <summary>
        /// Both overloads do nothing in this format.
        /// </summary>
        virtual public void LoadMetaData(IFrame frame, LoadParameters loadParameters)
        {
        }

        virtual public void LoadMetaData(IFrame frame)
        {

        }

        #endregion

        #region IExif


        /// <summary>
        /// Every EXIF member casts the frame to IExif on each access, so it needs a frame that was
        /// created and implements IExif; before that the cast or the access throws.
        /// </summary>
        virtual public string Make { get { return ((IExif)_frame).Make; } }
        virtual public string Model { get { return ((IExif)_frame).Model; } }

        /// <summary>
        /// When was this thing taken?
        /// </summary>
        virtual public DateTime Date
        {
            get
            {
                return ((IExif)_frame).Date;
            }
            set
            {
                ((IExif)_frame).Date = value;
            }
        }

        /// <summary>
        /// When was this thing taken?
        /// </summary>
        virtual public DateTime DateCreated
        {
            get
            {
                return ((IExif)_frame).DateCreated;
            }
            set
            {
                ((IExif)_frame).DateCreated = value;
            }
        }

        /// <summary>
        /// When was this thing digitized?
        /// </summary>
        virtual public DateTime DateDigitized
        {
            get
            {
                return ((IExif)_frame).DateDigitized;
            }
            set
            {
                ((IExif)_frame).DateDigitized = value;
            }
        }

        /// <summary>
        /// User Comment
        /// </summary>
        virtual public string UserComment
        {
            get
            {
                return ((IExif)_frame).UserComment;
            }
            set
            {
                ((IExif)_frame).UserComment = value;
            }
        }

        /// <summary>
        /// Title
        /// </summary>
        virtual public string Title
        {
            get
            {
                return ((IExif)_frame).Title;
            }
            set
            {
                ((IExif)_frame).Title = value;
            }
        }

        /// <summary>
        /// Image ID
        /// </summary>
        virtual public string ImageId
        {
            get
            {
                return ((IExif)_frame).ImageId;
            }
            set
            {
                ((IExif)_frame).ImageId = value;
            }
        }

        /// <summary>
        /// Group ID
        /// </summary>
        virtual public string GroupId
        {
            get
            {
                return ((IExif)_frame).GroupId;
            }
            set
            {
                ((IExif)_frame).GroupId = value;
            }
        }

        /// <summary>
        /// Site ID
        /// </summary>
        virtual public string SiteId
        {
            get
            {
                return ((IExif)_frame).SiteId;
            }
            set
            {
                ((IExif)_frame).SiteId = value;
            }
        }

        /// <summary>
        /// Panorama & Mosaic properties
        /// </summary>
        virtual public bool IsPanoramaParametersValid { [return: MarshalAs(UnmanagedType.U1)]get { return ((IExif)_frame).IsPanoramaParametersValid; } [param: MarshalAs(UnmanagedType.U1)]set { ((IExif)_frame).IsPanoramaParametersValid = value; } }

        /// <summary>
        /// Panorama & Mosaic properties
        /// </summary>
        virtual public Point StitchPosition
        {
            get
            {
                return ((IExif)_frame).StitchPosition;
            }
            set
            {
                ((IExif)_frame).StitchPosition = value;
            }
        }

        /// <summary>
        /// Panorama & Mosaic properties
        /// </summary>
        virtual public int StitchSequenceId
        {
            get
            {
                return ((IExif)_frame).StitchSequenceId;
            }
            set
            {
                ((IExif)_frame).StitchSequenceId = value;
            }
        }

        /// <summary>
        /// Zoom
        /// </summary>
        virtual public bool IsZoomActive { [return: MarshalAs(UnmanagedType.U1)]get { return ((IExif)_frame).IsZoomActive; } [param: MarshalAs(UnmanagedType.U1)]set { ((IExif)_frame).IsZoomActive = value; } }

        /// <summary>
        /// Zoom
        /// </summary>
        virtual public float ZoomFactor
        {
            get
            {
                return ((IExif)_frame).ZoomFactor;
            }
            set
            {
                ((IExif)_frame).ZoomFactor = value;
            }
        }

        /// <summary>
        /// Zoom
        /// </summary>
        virtual public System.Drawing.Size Pan
        {
            get
            {
                return ((IExif)_frame).Pan;
            }
            set
            {
                ((IExif)_frame).Pan = value;
            }
        }

        // Orientation
        virtual public float Rotation
        {
            get
            {
                return ((IExif)_frame).Rotation;
            }
            set
            {
                ((IExif)_frame).Rotation = value;
            }
        }

        /// <summary>
        /// Read-only here; orientation can only be changed through Rotation.
        /// </summary>
        virtual public short Orientation
        {
            get
            {
                return ((IExif)_frame).Orientation;
            }
        }

        #endregion

        #region GPS

        protected unsafe void LoadGPS(Stream stream)
        {
            // The position is saved so that reading the GPS image leaves the stream where the
            // caller had it.
            long currentPosition = stream.Position;
            try
            {
                // Image.FromStream reads from the current position; any failure here, such as a
                // stream that is not an image, is swallowed and GPS stays unset.
                System.Drawing.Image image = System.Drawing.Image.FromStream(stream);
                if (image != null)
                {
                    // GPS is attached only when the frame is a JpegFrame; any other frame type is
                    // left without GPS info.
                    JpegFrame jpegFrame = _frame as JpegFrame;
                    if (jpegFrame != null)
                    {
                        jpegFrame.GPSInfo = new GPSInfo(image, _iio);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Restored even after a failure, so later IR reads start from the original offset.
                stream.Position = currentPosition;
            }
        }

#endregion

        #region IO

        /// <summary>
        /// Create a IRImage frame from the IO layer
        /// </summary>
        protected unsafe void CreateFrame()
        {
            // A failed construction clears the frame and passes the error on to the caller.
            try
            {
                _frame = new JpegFrame(_iio, _exif, _commonFrameParameters, _sync);
            }
            catch (Exception)
            {
                _frame = null;
                throw;
            }
        }

        /// <summary>
        /// The buffer only grows: a shorter request reuses the larger array, so callers must use
        /// the length they asked for, not _frameBuffer.Length. Example: after 4096, a request for
        /// 1000 keeps the 4096-byte array.
        /// </summary>
        protected void AllocateFrameBuffer(int length)
        {
            // create or re-allocate frame buffer
            if (_frameBuffer == null || _frameBuffer.Length < length)
            {
                _frameBuffer = new byte[length];
            }
        }

        #endregion
        #region dispose/finalize

        /// <summary>
        /// This attribute lets a catch inside the dispose path see corrupted-state exceptions that
        /// could come from the unmanaged pointers.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only a true argument releases managed objects; false releases unmanaged resources
            // only.
            if (disposing)
            {
                Clear(true);

                // Take yourself off the Finalization queue
                GC.SuppressFinalize(this);
            }
            else
            { //! Allow for only the unmanaged resources to be released
                Clear(false);
            }
        }

        /// <summary>
        /// SuppressFinalize runs in both places; a repeated call has no further effect.
        /// </summary>
        public void Dispose()
        {
            // Dispose of the managed and unmanaged resources
            Dispose(true);

            // Take yourself off the Finalization queue
            GC.SuppressFinalize(this);
        }
        #endregion
    }
#endregion
}
