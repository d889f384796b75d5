using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml.Linq;
using System.Runtime.InteropServices;
using Valvobex.Cronos.Isotherms;
using Valvobex.Cronos.IR;
using Valvobex.Utilities;
using Valvobex.IRSdk;
using Valvobex.IRSdk.IO;
using Valvobex.IRSdk.IO.Exif;
using Valvobex.Cronos;
using Valvobex.Cronos.Common;

using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;



namespace Valvobex.Cronos.IR.Formats
{
    #region JPEGFFF_Format

    /// <summary>
    /// JPEGFFF_Format.cs - JPEG FFF format
    /// </summary>
    public partial class JPEGFFF_Format : IDisposable, IFormat, IExif, IPanorama, IFormat3, IFormat5, IJpgSettings, ISerializeApplicationData
    {
        /// <summary>
        /// Generates when the units has changed
        /// </summary>
        virtual public event EventHandler<EventArgs> AvailableUnitsMayHaveChanged;

        #region members

        /// <summary>
        /// Set once by Clear so that dispose work is done only once.
        /// </summary>
        private bool _disposed = false;

        private bool _scalingOff = false;
        private Stream _stream = null;
        private string _ID;

        private unsafe IIRSDKPtr* _irsdk = null;                        // pointer to irsdk
        private unsafe IImage* _image = null;                           // pointer to IRSDK image

        private unsafe IRImageIOFactoryPtr* _IOfactory = null;          // pointer to image factory
        private unsafe IIO* _iio = null;                                // pointer to ir image

        private ICommonFrameSettings _commonFrameParameters;

        /// <summary>
        /// True means the next Frame read must re-extract the IR data from _stream.
        /// </summary>
        private bool _needToLoadData;

        // Avia overlay
        private Palette _palette;
        private Isotherms.Isotherms _isotherms;
        private List<IAlarm> _alarms;
        private Dictionary<string, string> _textComments;
        private Measurements.Measurements _measurements;
        private SegmentationTools.SegmentationTools _segmentationTools;
        private Fusion _fusion;
        private GPSInfo _gpsInfo;
        private DeltaTCollection _deltas;

        private List<ILineMarker> _lineMarkers;
        private List<ISpotMarker> _spotMarkers;
        private List<IAreaMarker> _areaMarkers;

        // Getters
        private Frame _frame;

        // Sync read/write
        private ImageSync _sync;

        private unsafe Valvobex.Utilities.HistogramTable* _histogramData = null;

        private IRImageOverlay _imageOverlay;

        private int _quality;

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
        /// Load the data, temporarily requesting all image data when loadImageData is set.
        /// </summary>
        virtual public void Load(byte[] data, int offset, int length, [MarshalAs(UnmanagedType.U1)] bool loadImageData)
        {
            // The current LoadParameters are restored afterwards, so forcing a full load does not
            // change the caller's settings. If Load throws, they are not restored; the inner Load
            // swallows its own exceptions.
            var curr = this.LoadParameters;
            if (loadImageData)
            {
                // Requests every part of the image, including the IR and visual images, data,
                // markers, metadata and segmentation images.
                this.LoadParameters = LoadParameters.LoadIRImage | LoadParameters.LoadVisualImage | LoadParameters.LoadData | LoadParameters.LoadMarkers | LoadParameters.LoadMetaData | LoadParameters.LoadSegmentationImages;
                _needToLoadData = true;
            }

            // The length bytes of data from offset are used.
            Load(data, offset, length);

            if (loadImageData)
            {
                this.LoadParameters = curr;
            }
        }

        /// <summary>
        /// Given a array of byte, load the data into a IRImage object
        /// </summary>
        virtual public void Load(byte[] data, int offset, int length)
        {
            try
            {
                // Extraction failures are swallowed, so a bad buffer leaves the previous frame
                // unchanged without reporting an error.
                ExtractAndLoadIRDataFromJpeg(data, length, offset);
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Flag whether or not the image scaling is turned off due to customer request
        /// </summary>
        virtual public bool SetScalingOff { [return: MarshalAs(UnmanagedType.U1)]get { return _scalingOff; } [param: MarshalAs(UnmanagedType.U1)]set { _scalingOff = value; } }

        /// <summary>
        /// Open a stream with a know length and offset
        /// </summary>
        virtual public void Open(Stream stream, long length, long offset)
        {
            // A zero or negative offset leaves the position unchanged; the length argument is not
            // used.
            if (offset > 0)
            {
                stream.Position = stream.Position + offset;
            }

            Open(stream);
        }

        /// <summary>
        /// Open an a IR image. Does not load data until it is needed
        /// </summary>
        virtual public void Open(Stream stream)
        {
            // Only the stream is kept. The caller must keep it open and seekable until the first
            // Frame read, because extraction happens then.
            _stream = stream;
            _needToLoadData = true;
        }


        /// <summary>
        /// Save the radiometric IR image to a stream
        /// </summary>
        virtual public void Format_Save(Stream stream, XElement data)
        {
            Save(stream);
        }

        // Explicit Interface Case for IFormat.Save
        void IFormat.Save(Stream stream, XElement data)
        {
            Format_Save(stream, data);
        }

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
        /// U1 marshals the bool as a single byte, matching the other formats.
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
                // Unlike the JPEG format, the swap happens before the write lock, and a null
                // result throws when its Length is read; the finally block still unlocks.
                byte[] bits = _sync.Swap();
                _sync.LockWrite();
                Load(bits, 0, bits.Length);
            }
            finally
            {
                _sync.UnlockWrite();
            }
        }

        virtual public void CancelSavingOperation()
        {
        }

 
        #endregion

        #region IFormat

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
        // JPEGFFF does not support timelines
        //
        virtual public int SelectedIndex { get { return 0; } set { } }

        virtual public int Count { get { return 1; } }

        virtual public IFrame Frame
        {
            get
            {
                // Re-extraction runs only when a stream is present and a reload is pending.
                bool mustReExtract = true;

                if (_stream != null && _needToLoadData == mustReExtract)
                {
                    // Extraction runs under the write lock so that readers never see a half-loaded
                    // frame.
                    LockWrite();
                    try
                    {
                        if (ExtractAndLoadIRDataFromJpeg(_stream))
                        {
                            // The flag clears only on success, so a failed extraction is retried
                            // on the next read.
                            _needToLoadData = false;
                        }
                    }
                    finally
                    {
                        UnlockWrite();
                    }
                }

                return _frame;
            }
        }

        virtual public int SelectedChannelIndex { get { return 0; } set { } }

        /// <summary>
        /// Gets the nth frame of the file
        /// </summary>
        virtual public IFrame this[int i]
        {
            get
            {
                SelectedIndex = i;
                return Frame;
            }
        }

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

        virtual public bool UseIRIGBTime { [return: MarshalAs(UnmanagedType.U1)] get { return false; } [param: MarshalAs(UnmanagedType.U1)] set { } }

        virtual public void LoadMetaData(IFrame frame, LoadParameters loadParameters)
        {
            // Let's copy the contents from the given frame (unless they're the same) 
            if (!object.ReferenceEquals(frame, _frame))
            {
                Valvobex.Cronos.IR.Formats.FromImage.FromFrame(frame, _frame, loadParameters);
            }
        }

        /// <summary>
        /// Applies the frame's overlay data to the image and returns the image data.
        /// </summary>
        virtual public byte[] GetFormattedImageData()
        {
            // The overlays must be written into the image before GetData reads it, or the returned
            // bytes would lack them.
            ApplyImageData();
            return GetData(); 
        }

        /// <summary>
        /// Forces to re-read the frame image next time it is requested.
        /// </summary>
        virtual public void ForceReLoad()
        {
            // Takes effect only if a stream was opened; otherwise Frame returns the current frame
            // unchanged.
            _needToLoadData = true;
        }

        #endregion

        virtual public int Quality
        {
            get
            {
                return _quality;
            }
            set
            {
                // Values outside 1..100 are ignored silently and the previous quality is kept.
                // Example: 0 or 101 leave it as it was.
                if (value > 0 && value <= 100)
                {
                    _quality = value;
                }
            }
        }

        #region FomrmattedImageData data

        /// <summary>
        /// Each overlay kind is copied from the frame to the IRSDK image, one kind per call.
        /// </summary>
        private unsafe void ApplyImageData()
        {
            ToImage.Palette(_image, _frame);
            ToImage.Isotherms(_image, _frame);
            ToImage.TextAnnotations(_image, _frame);
            ToImage.Measurements(_image, _frame);
            ToImage.Alarms(_image, _frame);
            ToImage.DeltaT(_image, _frame);
            ToImage.Markers(_image, _frame);
        }

        #endregion

        #region IExif

        /// <summary>
        /// Like the other EXIF members, this reads the _frame field directly without triggering the
        /// lazy load, so it sees only data already loaded.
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
        /// Read-only; rotation is set through Rotation.
        /// </summary>
        virtual public short Orientation
        {
            get
            {
                return ((IExif)_frame).Orientation;
            }
        }

        #endregion


        #region private
        // Extract IRData using proper extraction method
        [return: MarshalAs(UnmanagedType.U1)]
        private bool ExtractAndLoadIRDataFromJpeg(Stream stream)
        {
            // Stays false on any exception, so a failed load is seen by the caller as false.
            bool loadedCorrectly = false;

            // always save the state of the current offset so that we can restore it when we're done
            long offset = stream.Position;
            try
            {
                // check which type of stream we have and call the appropriate Jpeg extraction method
                if (stream is FileStream fileStream && fileStream.Name != null)
                {
                    // we have a file - filename must not be null to extract from file
                    loadedCorrectly = ExtractAndLoadIRDataFromJpeg(fileStream.Name);
                }
                else
                {
                    // not a file: read the stream into memory and extract from the buffer
                    int length = (int)(stream.Length - offset);
                    byte[] buffer = new byte[length];
                    int total = 0;
                    int read;
                    while (total < length && (read = stream.Read(buffer, total, length - total)) > 0)
                    {
                        total += read;
                    }
                    // An empty read skips extraction and leaves loadedCorrectly false.
                    if (total > 0)
                    {
                        loadedCorrectly = ExtractAndLoadIRDataFromJpeg(buffer, total);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // restore the stream's offset whether the extract works or not
                stream.Position = offset;
            }

            return loadedCorrectly;
        }
        #endregion

        #region dispose/finalize

        /// <summary>
        /// This attribute lets a catch in the dispose path see corrupted-state exceptions from the
        /// unmanaged pointers.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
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
        /// Calling this more than once is harmless; Clear guards against a second cleanup.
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
