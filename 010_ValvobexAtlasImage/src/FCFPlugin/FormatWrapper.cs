/*
 * Hosts a format created by the ATS or IR SDK factory and delegates IFormat calls to it, adding a
 * Serialize layer that reads and writes frame tools, an image-size record and keyed XML blobs
 * around the image data. Open picks the inner format, pushes the load parameters into it and lets
 * Serialize open the stream when it recognises it; otherwise the inner format opens it directly.
 * Frame access goes through LoadFrame, which builds a FrameWrapper for the selected index and
 * caches it until navigation or a footer load sets _needToLoadData. Most members dereference the
 * inner format, so Open or SetInternalFormat must run first.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.Panorama;
using Valvobex.Atlas.Image.FCFPlugin.IO;
using Valvobex.Cronos.Measurements;
using Valvobex.Atlas.Image.FCFPlugin.IO.FCF;

namespace Valvobex.Atlas.Image.FCFPlugin
{
    internal class FormatWrapper : IContainerFormat, IRotate2
    {

        #region Fields
        private IFormat _internalFormat;
        /// <summary>
        /// Kept from Open and disposed in Dispose(true), so the wrapper takes ownership of the
        /// stream it opened.
        /// </summary>
        private Stream _streamOriginal;
        private string _ID;
        private string _singleFrameExtension;
        private string _multiFrameExtension;
        /// <summary>
        /// Index of the cached frame; LoadFrame overwrites it with the inner format's
        /// SelectedIndex.
        /// </summary>
        private int _currentFrameIndex;
        private LoadParameters _loadParameters = (LoadParameters)(0xFFF);
        /// <summary>
        /// Dirty flag: true forces the next frame access to build a new FrameWrapper even when the
        /// index is unchanged.
        /// </summary>
        private bool _needToLoadData;
        private bool _isDisposed;
        private FrameWrapper _currentFrame;
        private readonly Serialize _serialize = new Serialize();
        /// <summary>
        /// Key of the blob holding the width and height written by the SaveFooter methods and
        /// checked by LoadFooter.
        /// </summary>
        private static readonly Guid GuidImageSize = new Guid("5256CF37-2A6B-4B37-8B4D-2C7FC5D0BCB5");

        #endregion

        #region Constructors
        /// <summary>
        /// creates the class FormatWrapper
        /// </summary>
        /// <param name="id">identifier</param>
        public FormatWrapper(string id, string singleFrameExtension, string multiFrameExtension)
        {
            _ID = id;
            _singleFrameExtension = singleFrameExtension;
            _multiFrameExtension = multiFrameExtension;
            // Goes through the setter so the AlphaChannel flag is stripped; with no inner format
            // yet, the value is only stored and pushed into the inner format in Open.
            LoadParameters = _loadParameters;
            _currentFrameIndex = 0;
            _needToLoadData = true;
        }

        ~FormatWrapper()
        {
            Dispose(false);
        }
        #endregion

        #region Implementation of IFormat
        /// <summary>
        /// Event to indicate if unit of current frame (PresentationTemperatureScale, PresentationEmissivityCorrection) may have been changed internally. 
        /// </summary>
        public event EventHandler<EventArgs> AvailableUnitMayHaveChanged
        {
            add
            {
                // A handler added before Open or SetInternalFormat is dropped, because there is no
                // inner format to attach it to and it is not attached later.
                if (value != null && _internalFormat != null)
                {
                    _internalFormat.AvailableUnitMayHaveChanged += value;
                }
            }

            remove
            {
                if (_internalFormat != null)
                {
                    _internalFormat.AvailableUnitMayHaveChanged -= value;
                }
            }
        }

        /// <summary>
        ///  File format identity
        /// </summary>
        public string Identity
        {
            get { return _ID; }
        }

        public XElement MetaData()
        {
            return _internalFormat.MetaData();
        }

        /// <summary>
        /// loads one set of data reads from the buffer
        /// </summary>
        /// <param name="buffer"> memory address to read the data from</param>
        /// <param name="length">length of pointer from buffer</param>
        public void Load(IntPtr buffer, int length)
        {
            _internalFormat.Load(buffer, length);
        }

        /// <summary>
        /// loads a byte array into the format
        /// </summary>
        /// <param name="buffer"> the byte array to be loaded</param>
        /// <param name="offset">the offset</param>
        /// <param name="count">number of loadings to be done</param>
        public void Load(byte[] buffer, int offset, int count)
        {
            _internalFormat.Load(buffer, offset, count);
        }

        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Single")]
        private static string IdentifyFormat(Stream stream)
        {
            // The excluded identifier is the one FormatPlugin reports as its PluginIdentifier, so
            // this probe never asks the FCF plugin itself; FormatException is thrown when no other
            // plugin recognises the stream.
            foreach (IFormatPlugin plugin in FormatFactory.Instance.FormatPlugins.Where(p => p.PluginIdentifier != "6C31E0E0-1798-42fb-840C-9B4FEF6491CC"))
            {
                string format = plugin.IdentifyFormat(stream);
                // Rewinds after each probe so the next plugin and the caller start at the
                // beginning.
                stream.Position = 0;
                if (!string.IsNullOrEmpty(format))
                {
                    return format;
                }
            }

            throw new FormatException(string.Format(CultureInfo.InvariantCulture, "Unsupported format"));
        }

        /// <summary>
        /// Opens a stream with data
        /// </summary>
        /// <param name="stream">data for opening</param>
        /// <param name="length">length of the stream</param>
        /// <param name="offset">the offset</param>
        public void Open(Stream stream, long length, long offset)
        {
            Open(stream);
        }

        public void Open(Stream stream)
        {
            IRSDKFactory irsdkFactory = new IRSDKFactory();
            AtsSdkFactory atssdkFactory = new AtsSdkFactory();

            // The ATS factory gets the first chance; the IR factory is asked only when that
            // returns null.
            _internalFormat = atssdkFactory.Create(stream);
            if (_internalFormat == null)
            {
                _internalFormat = irsdkFactory.Create(stream);
            }

            // An extension passed to the constructor is kept; otherwise the inner format's
            // extension is used, with ptw reported as fcf.
            if (string.IsNullOrEmpty(_singleFrameExtension))
            {
                _singleFrameExtension = _internalFormat.SingleFrameExtensions;
                if (_singleFrameExtension.Equals("ptw",
                                                 StringComparison.InvariantCultureIgnoreCase))
                {
                    _singleFrameExtension = "fcf";
                }
            }

            // Set before any open call so the inner format reads the file with these flags.
            _internalFormat.LoadParameters = _loadParameters;
            _streamOriginal = stream;
            try
            {
                // Serialize.Open receives the frame built by the Frame getter for the current
                // index; the dirty flag is then set so the next frame access builds a new
                // FrameWrapper after opening.
                if (_serialize.OpenImage(_internalFormat, stream))
                {
                    _serialize.Open(_internalFormat, Frame, stream);
                    _needToLoadData = true;
                }
                else
                {
                    _internalFormat.Open(stream);
                }
            }
            catch (FormatException)
            {
                // A FormatException from Serialize falls back to a plain open by the inner format;
                // any other exception reaches the caller.
                _internalFormat.Open(stream);
            }
        }

        /// <summary>
        /// saves a stream
        /// </summary>
        /// <param name="stream">the stream to be saved</param>
        public void Save(Stream stream)
        {
            // The current frame is passed to Serialize, so a dirty frame is rebuilt before
            // writing.
            _serialize.Save(stream, _internalFormat, Frame);
        }

        public void Save(Stream stream, XElement data)
        {
            Save(stream);
        }

        public void Save(Stream stream, Bitmap thumbnail)
        {
            // The cast requires a FileStream, so any other stream type throws
            // InvalidCastException. The comparison is case-sensitive: a name ending ".jpg" writes
            // only the footer, while ".JPG" or ".png" goes through the full Save.
            if (Path.GetExtension(((FileStream)stream).Name) == ".jpg")
            {
                SaveFooter(stream, thumbnail);
            }
            else
            {
                Save(stream);
            }
        }

        public void SaveFooter(Stream stream, Bitmap thumbnail)
        {
            if (_serialize != null)
            {
                // The current frame's width and height are stored so LoadFooter can reject the
                // footer when the image size differs.
                XElement imgSizeElement = new XElement(XNames.ImageXName,
                            new XAttribute(XNames.WidthAttributeXName, Frame.Width),
                            new XAttribute(XNames.HeightAttributeXName, Frame.Height));

                //Save frame tools and image size
                _serialize.AddBlob(GuidImageSize, imgSizeElement);
                _serialize.SaveFrameTools(stream, Frame);
            }
        }

        public void First()
        {
            if (_currentFrameIndex != 0)
            {
                _currentFrameIndex = 0;
                _needToLoadData = true;
            }
        }

        public void Next()
        {
            // Stops at the last frame, e.g. with Count 3 and index 2 the call changes nothing.
            if (_currentFrameIndex < Count - 1)
            {
                _currentFrameIndex++;
                _needToLoadData = true;
            }
        }

        public void Previous()
        {
            if (_currentFrameIndex > 0)
            {
                _currentFrameIndex--;
                _needToLoadData = true;
            }
        }

        public void Last()
        {
            if (_currentFrameIndex != Count - 1)
            {
                _currentFrameIndex = Count - 1;
                _needToLoadData = true;
            }
        }

        /// <summary>
        /// Current frame index
        /// </summary>
        public int SelectedIndex
        {
            set
            {
                // Out-of-range or unchanged values are ignored without error, e.g. with Count 4 a
                // value of 4 or -1 leaves the index as it was.
                if (value >= 0 && value < Count && value != _currentFrameIndex)
                {
                    _currentFrameIndex = value;
                    _needToLoadData = true;
                }
            }

            get { return _currentFrameIndex; }
        }

        /// <summary>
        /// Gets the number of frames
        /// </summary>
        public int Count
        {
            get { return _internalFormat.Count; }
        }

        public IFrame Frame
        {
            // Goes through the indexer, so reading Frame may construct a new FrameWrapper.
            get { return this[_currentFrameIndex]; }
        }

        /// <summary>
        /// Gets an IFrame at the index specified
        /// </summary>
        /// <param name="i"></param>
        /// <returns>IFrame at position i</returns>
        public IFrame this[int i]
        {
            get
            {
                LoadFrame(i);
                return _currentFrame;
            }
        }

        private void LoadFrame(int i)
        {
            // A new wrapper is built when none exists, when the dirty flag is set, or when another
            // index is requested; otherwise the cached one is returned.
            if (_currentFrame == null || _needToLoadData ||
                i != _currentFrameIndex)
            {
                _currentFrame = new FrameWrapper(_internalFormat[i], _internalFormat.SelectedIndex);
                // The index is read back from the inner format after the lookup, so the cached
                // index follows the inner selection rather than i.
                _currentFrameIndex = _internalFormat.SelectedIndex; ;
                _needToLoadData = false;
            }
        }

        /// <summary>
        /// loadparameters
        /// </summary>
        public LoadParameters LoadParameters
        {
            // Reads the inner format's value, so before Open or SetInternalFormat this getter
            // fails on the null inner format.
            get { return _internalFormat.LoadParameters; }
            set
            {
                // make sure not to load the LoadParameters.AlphaChannel flag as it is illegal in this environment
                if ((value & LoadParameters.AlphaChannel) == LoadParameters.AlphaChannel)
                {
                    // Reached only when the flag is set, so the XOR clears exactly that bit;
                    // without the check above, XOR would set the flag on values that lacked it.
                    value = value ^ LoadParameters.AlphaChannel;
                }
                _loadParameters = value;
                if (_internalFormat != null)
                {
                    _internalFormat.LoadParameters = _loadParameters;
                }
            }
        }

        public int SelectedChannelIndex
        {
            get
            {
                return _internalFormat.SelectedChannelIndex;
            }
            set
            {
                _internalFormat.SelectedChannelIndex = value;
            }
        }

        #region Extract Methods
        public void Extract(Marks[] markers, int skipCount, PresetSettings preset, Stream destination, Action<Progress> progress)
        {
            // The frame tools of the current frame are appended to the destination after the inner
            // format has finished extracting.
            _internalFormat.Extract(markers, skipCount, preset, destination, progress);
            _serialize.SaveFrameTools(destination, Frame);
        }

        public void Extract(Marks[] markers, int skipCount, PresetSettings preset, Stream destination, Action<Progress> progress, System.Drawing.Rectangle cropRect)
        {
            _internalFormat.Extract(markers, skipCount, preset, destination, progress, cropRect);
            _serialize.SaveFrameTools(destination, Frame);
        }


        #endregion

        public void CancelSavingOperation()
        {
            _internalFormat.CancelSavingOperation();
        }

        #region Locking methods
        public void LockWrite()
        {
            _internalFormat.LockWrite();
        }

        public void UnlockWrite()
        {
            _internalFormat.UnlockWrite();
        }

        public void Lock()
        {
            _internalFormat.Lock();
        }

        public void Unlock()
        {
            _internalFormat.Unlock();
        }

        public bool UpdateBackBuffer(byte[] buffer, int offset, int count)
        {
            return _internalFormat.UpdateBackBuffer(buffer, offset, count);
        }

        public void Swap()
        {
            _internalFormat.Swap();
        }
        #endregion

        public string SingleFrameExtensions
        {
            get { return _internalFormat.SingleFrameExtensions; }
        }

        public string MultiFrameExtensions
        {
            get { return _multiFrameExtension; }
        }

        public bool UseIRIGBTime
        {
            get
            {
                return _internalFormat.UseIRIGBTime;
            }
            set
            {
                _internalFormat.UseIRIGBTime = value;
            }
        }
        #endregion

        #region Implementation of IFormatRO
        public void LoadMetaData(IFrame frame)
        {
            // Skips the call when given the wrapper's own cached frame, compared by reference; any
            // other frame is passed to the inner format.
            if (_currentFrame != frame)
            {
                _internalFormat.LoadMetaData(frame);
            }
        }

        public void LoadMetaData(IFrame frame, LoadParameters loadParameters)
        {
            if (_currentFrame != frame)
            {
                _internalFormat.LoadMetaData(frame, loadParameters);
            }
        }
        #endregion

        #region Implementation of IDisposable
        /// <summary>
        /// disposes this object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// disposes this object
        /// </summary>
        /// <param name="disposing">true:frees per hand</param>
        /// <param name="disposing">false: frees alone</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                // The finalizer path only marks the object disposed; the inner format and the
                // stream are released only through Dispose().
                if (disposing)
                {
                    if (_internalFormat != null)
                    {
                        _internalFormat.Dispose();
                        _internalFormat = null;
                    }

                    if (_streamOriginal != null)
                    {
                        _streamOriginal.Dispose();
                        _streamOriginal = null;
                    }
                    _currentFrame = null;
                }
                _isDisposed = true;
            }

        }
        #endregion


        #region IContainerFormat Members
        /// <summary>
        /// adds a blob (placed in the tag) to the file header
        /// </summary>
        /// <param name="key">the key is a Guid i.e the tagname</param>
        /// <param name="data">data must be an XML element</param>
        public void SetExtendedData(System.Guid key, XElement data)
        {
            // Kept in the Serialize store, where GetExtendedData and LoadFooter look blobs up by
            // the same key.
            _serialize.AddBlob(key, data);
        }

        /// <summary>
        /// gets the element from the tag 
        /// </summary>
        /// <param name="key">the key is a Guid i.e the tagname</param>
        /// <param name="data">data must be an XML element</param>
        public void GetExtendedData(System.Guid key, out XElement data)
        {
            data = _serialize.GetBlob(key);
        }

        public void SetInternalFormat(Cronos.IR.Formats.IFormat format)
        {
            // Replaces the inner format without setting the dirty flag, so a FrameWrapper built
            // from the previous format stays cached until navigation or a footer load.
            _internalFormat = format;
        }

        public void LoadFooter(Stream stream, Guid key, out XElement layout)
        {
            // The caller gets this empty layout when the footer has no size record, when the size
            // differs, or when anything throws.
            layout = new XElement(XNames.LayoutXName);
            // All exceptions are swallowed, including a missing width or height attribute in
            // CheckSize; the caller then receives the layout as it stood when the failure
            // occurred.
            try
            {
                if (_serialize != null)
                {
                    // Reads the footer into the serializer's store and the current frame before
                    // the size check runs.
                    _serialize.ExtractFooter(Frame, stream);

                    XElement imgSizeElement = _serialize.GetBlob(GuidImageSize);
                    if (imgSizeElement != null)
                    {
                        // Example: a footer saved for 320×240 and loaded onto a 640×480 frame
                        // fails the check, so measurements are cleared and the empty layout is
                        // returned.
                        if (CheckSize(Frame, imgSizeElement))
                        {
                            layout = _serialize.GetBlob(key);
                        }
                        else
                        {
                            ClearMeasurements();
                        }
                    }
                    else
                    {
                        ClearMeasurements();
                    }
                    // Forces the next frame access to build a new FrameWrapper once the footer has
                    // been applied.
                    _needToLoadData = true;
                }
            }
            catch (Exception) { }
        }

        private void ClearMeasurements()
        {
            if (Frame != null)
            {
                // Areas, ellipses, lines and spots are cleared one by one, skipping any list that
                // is null.
                IMeasurements measurement = Frame as IMeasurements;
                if (measurement.Areas != null)
                {
                    measurement.Areas.Clear();
                }
                if (measurement.Ellipses != null)
                {
                    measurement.Ellipses.Clear();
                }
                if (measurement.Lines != null)
                {
                    measurement.Lines.Clear();
                }
                if (measurement.Spots != null)
                {
                    measurement.Spots.Clear();
                }
                measurement = new Cronos.Measurements.Measurements();
            }
        }

        public void SaveFooter(Stream destination)
        {

            if (_serialize != null)
            {
                XElement imgSizeElement = new XElement(XNames.ImageXName,
                            new XAttribute(XNames.WidthAttributeXName, Frame.Width),
                            new XAttribute(XNames.HeightAttributeXName, Frame.Height));

                //Save frame tools and image size
                _serialize.AddBlob(GuidImageSize, imgSizeElement);
                // Same record as SaveFooter(Stream, Bitmap): the size blob goes into the store
                // before the frame tools are written, and LoadFooter reads it back through
                // GuidImageSize.
                _serialize.SaveFrameTools(destination, Frame);
            }
        }

        private bool CheckSize(IFrame Frame, XElement imgSizeElement)
        {
            // The explicit int conversion of a missing attribute throws ArgumentNullException,
            // which LoadFooter catches.
            int width = (int)imgSizeElement.Attribute(XNames.WidthAttributeXName);
            int height = (int)imgSizeElement.Attribute(XNames.HeightAttributeXName);

            if (Frame.Width != width || Frame.Height != height)
            {
                return false;
            }
            return true;
        }
        #endregion

        public void Rotate(double deg)
        {
            IRotate2 rotate;
            // An inner format without IRotate2 makes Rotate a no-op, and Rotation then returns 0.
            if ((rotate = _internalFormat as IRotate2) != null)
            {
                rotate.Rotate(deg);
            }
        }

        public double Rotation
        {
            get
            {
                IRotate2 rotate;
                if ((rotate = _internalFormat as IRotate2) != null)
                {
                    return rotate.Rotation;
                }

                return 0;
            }
        }
    }
}
