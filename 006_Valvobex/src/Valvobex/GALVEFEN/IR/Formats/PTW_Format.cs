/*
 * Reads and writes PTW image sequences by wrapping a PTWio object (m_io), which holds the stream
 * and a cursor over the frames. The current frame is kept in m_frame. Every navigation entry point
 * moves that cursor while holding _formatLock and then hands m_io to LoadFrame. Saving writes
 * through m_io. Extraction walks the marked index ranges twice: the first pass counts frames for
 * the sequence header, and the second writes each frame and reports progress. Copying metadata
 * between frames is controlled by LoadParameters flags, and measurement geometry is mapped back
 * through rotation and mirroring by RotateBack. A separate ImageSync object (_sync) provides
 * reader/writer locking and a back buffer that Swap reloads from.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Valvobex.GALVEFEN.IR.Formats;
using Valvobex.GALVEFEN.IR.Formats.Measurement;
using Valvobex.Cronos;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.Isotherms;
using Valvobex.Cronos.SegmentationTools;
using Valvobex.Utilities;

namespace Valvobex.GALVEFEN.IR.Formats
{
    /// <summary>
    /// Class for reading/writing PTW files.
    /// </summary>
    public partial class PTW_Format : IDisposable, IFormat, IRotate2
    {
        /// <summary>
        /// Set by CancelSavingOperation and reset to false at the start of every InternalExtract;
        /// only the frame-writing loop of InternalExtract checks it.
        /// </summary>
        private bool _abortSavingOperation;
        protected bool m_disposed;
        /// <summary>
        /// Reader/writer and frame cursor; every access that moves or reads the cursor is wrapped
        /// in a lock on _formatLock, except Rotate and Rotation.
        /// </summary>
        protected PTWio m_io;
        private Measurements _measurements;
        private SegmentationTools _segmentationTools;
        private Scale _scale;
        /// <summary>
        /// Unmanaged buffer released with Marshal.FreeHGlobal in the finally block of Clear, so it
        /// is freed on the finalizer path as well as on Dispose.
        /// </summary>
        private unsafe HistogramTable* _histogramData;
        private Palette _palette;
        private Isotherms _isotherms;
        /// <summary>
        /// Synchronisation object separate from _formatLock; the Lock/Unlock and
        /// LockWrite/UnlockWrite pairs, UpdateBackBuffer and Swap all delegate to it.
        /// </summary>
        private ImageSync _sync;
        /// <summary>
        /// Holds the LoadParameters flags read by the LoadParameters property, the single-argument
        /// LoadMetaData and LoadParamFromFrame.
        /// </summary>
        private ICommonFrameSettings _commonFrameParameters;
        private Frame m_frame;
        private DeltaTCollection _deltas;
        private Stream _hsdrInfoStream;
        private Stream _hsdrDataStrem;
        /// <summary>
        /// Monitor object serialising use of m_io across threads; Clear disposes it if it is
        /// IDisposable and then sets it to null.
        /// </summary>
        protected object _formatLock;

        /// <summary>
        /// Finalizer path: Dispose(false) reaches Clear(false), which skips all managed members and
        /// frees only the unmanaged histogram buffer.
        /// </summary>
        ~PTW_Format()
        {
            Dispose(false);
        }

        /// <summary>
        ///     Returns if the currently loaded device supports the specified format.
        /// </summary>
        public static bool IsFormatSupported(string uri)
        {
            // A null or empty uri is rejected before Path.GetExtension is called.
            if (string.IsNullOrEmpty(uri))
                return false;
            // Only the last extension is compared, ignoring case, so "scan.PTW" returns true while
            // "scan.ptw.bak" returns false because GetExtension yields ".bak".
            return string.Equals(Path.GetExtension(uri), ".ptw", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Raised through raise_AvailableUnitsMayHaveChanged; IFormat subscribers are attached to
        /// this same delegate through the explicit interface event below.
        /// </summary>
        public virtual event EventHandler<EventArgs> AvailableUnitsMayHaveChanged;
        protected virtual void raise_AvailableUnitsMayHaveChanged(object sender, EventArgs e)
        {
            // Copying the delegate to a local first means an unsubscribe on another thread between
            // the null check and Invoke cannot cause a null dereference.
            EventHandler<EventArgs> evt = AvailableUnitsMayHaveChanged;
            evt?.Invoke(sender, e);
        }

        /// <summary>
        /// The interface event has a slightly different name, so add and remove forward to
        /// AvailableUnitsMayHaveChanged; both kinds of subscriber therefore receive the same raise.
        /// </summary>
        event EventHandler<EventArgs> IFormat.AvailableUnitMayHaveChanged
        {
            add => AvailableUnitsMayHaveChanged += value;
            remove => AvailableUnitsMayHaveChanged -= value;
        }

        /// <summary>
        /// Loads a PTW into memory
        /// </summary>
        public virtual void Load(byte[] data, int offset, int length)
        {
            // Load the frame
            OpenStream(new MemoryStream(data, offset, length));
            // OpenStream takes and releases the lock itself, so the frame load is a second locked
            // step. Unlike Open, no MoveToSavedFrame is done before loading. The MemoryStream
            // wraps the caller's array range rather than copying it.
            lock (_formatLock)
            {
                LoadFrame(m_io);
            }
        }

        /// <summary>
        /// Open the stream for reading from the current position and load the current frame.
        /// </summary>
        public virtual void Open(Stream stream)
        {
            // Connect to the stream
            OpenStream(stream);
            lock (_formatLock)
            {
                // The cursor goes to the saved frame before loading, so Open shows that frame
                // rather than whatever position Initialize left.
                m_io.MoveToSavedFrame();
                LoadFrame(m_io);
            }
        }

        /// <summary>
        /// The offset is relative to the stream's current position and is applied only when it is
        /// positive. For example, position 100 with offset 20 starts reading at 120. Setting
        /// Position requires a seekable stream.
        /// </summary>
        public virtual void Open(Stream stream, long length, long offset)
        {
            // Move to the offset position
            if (offset > 0)
                stream.Position += offset;

            // Delegates to the single-argument Open, which attaches the stream, moves to the saved
            // frame and loads it.
            Open(stream);
        }

        /// <summary>
        /// Writes the file to the specified stream.
        /// </summary>
        public virtual void Save(Stream stream, Bitmap thumbnail)
        {
            // Holding the lock prevents navigation on another thread from moving m_io's cursor
            // while it is writing.
            lock (_formatLock)
                m_io.Save(stream);
        }

        public virtual void Format_Save(Stream stream, XElement data)
        {
            lock (_formatLock)
                m_io.Save(stream);
        }

        /// <summary>
        /// The explicit IFormat implementation forwards to the virtual Format_Save, so a subclass
        /// only needs to override that one method.
        /// </summary>
        void IFormat.Save(Stream stream, XElement data)
        {
            Format_Save(stream, data);
        }

        /// <summary>
        /// Writes the file to the specified stream.
        /// </summary>
        public virtual void Save(Stream stream)
        {
            lock (_formatLock)
                m_io.Save(stream);
        }

        /// <summary>
        /// Each navigation method moves the cursor and loads the frame inside one lock, so another
        /// thread never sees a moved cursor without the matching load.
        /// </summary>
        public virtual void First()
        {
            lock (_formatLock)
            {
                m_io.MoveFirst();
                LoadFrame(m_io);
            }
        }

        /// <summary>
        /// Same pattern as First: MoveNext followed by LoadFrame under _formatLock.
        /// </summary>
        public virtual void Next()
        {
            lock (_formatLock)
            {
                m_io.MoveNext();
                LoadFrame(m_io);
            }
        }

        /// <summary>
        /// Same pattern as First: MovePrevious followed by LoadFrame under _formatLock.
        /// </summary>
        public virtual void Previous()
        {
            lock (_formatLock)
            {
                m_io.MovePrevious();
                LoadFrame(m_io);
            }
        }

        /// <summary>
        /// Same pattern as First: MoveLast followed by LoadFrame under _formatLock.
        /// </summary>
        public virtual void Last()
        {
            lock (_formatLock)
            {
                m_io.MoveLast();
                LoadFrame(m_io);
            }
        }

        /// <summary>
        /// The indexer and Swap take this write lock around frame changes; it is independent of
        /// _formatLock, which guards m_io itself.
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

        /// <summary>
        /// Copies the data to the back buffer used if the data is currently locked for reading.
        /// </summary>
        /// <param name="buffer">The buffer to copy onto the back buffer.</param>
        /// <param name="offset">The position in the defined by the start of the buffer to copy from.</param>
        /// <param name="count">The number of bytes to copy.</param>
        public virtual bool UpdateBackBuffer(byte[] buffer, int offset, int count)
        {
            // The return value is whatever _sync reports for the copy into its back buffer.
            return _sync.UpdateBackBuffer(buffer, offset, count);
        }

        /// <summary>
        /// Swaps the back buffer data onto the front.
        /// </summary>
        public virtual void Swap()
        {
            // The bytes returned by _sync.Swap are parsed by Load while the sync write lock is
            // held. The finally block releases the write lock even if Load throws.
            try
            {
                var raw = _sync.Swap();
                _sync.LockWrite();
                Load(raw, 0, raw.Length);
            }
            finally
            {
                _sync.UnlockWrite();
            }
        }

        /// <summary>
        /// Extracts all the frames in the source stream described by the Mark[] mark into the
        /// destination stream. The progress delegate event is fired as the extraction process
        /// progress.
        /// </summary>
        public virtual void Extract(Marks[] markers, int skipCount, PresetSettings preset, Stream destination,
            Action<Progress> progress, Rectangle cropRect)
        {
            // Both public overloads funnel into InternalExtract, with the Rectangle boxed into its
            // ValueType parameter.
            InternalExtract(markers, skipCount, preset, destination, progress, cropRect);
        }

        /// <summary>
        /// Extracts all the frames in the source stream described by the Mark[] mark into the
        /// destination stream. The progress delegate event is fired as the extraction process
        /// progress.
        /// </summary>
        public virtual void Extract(Marks[] markers, int skipCount, PresetSettings preset, Stream destination,
            Action<Progress> progress)
        {
            // Passing null for the crop tells InternalExtract and m_io that no crop rectangle was
            // given.
            InternalExtract(markers, skipCount, preset, destination, progress, null);
        }
        

        /// <summary>
        /// Abort any saving operation that the current format is in the process of
        /// performing, this can be extracting or writing out, it is important to make
        /// sure that the format is fast in aborting its operation or many of these operations
        /// will occur at the same time.  Make sure that they the format is best implemented in
        /// another thread thus not blocking UI processing
        /// </summary>
        public virtual void CancelSavingOperation() { _abortSavingOperation = true; }

        /// <summary>
        /// Gets/Sets the position of the currently selected image.
        /// </summary>
        public virtual int SelectedIndex
        {
            // Reads the cursor position from m_io under the lock; no frame is loaded by reading.
            get
            {
                lock (_formatLock)
                {
                    return m_io.SelectedIndex();
                }
            }
            // Setting the index moves m_io and reloads the frame through InternalSelectImage,
            // under the same lock.
            set
            {
                lock (_formatLock)
                {
                    InternalSelectImage(value);
                }
            }
        }

        /// <summary>
        /// Gets the total count of images currently loaded.
        /// </summary>
        public virtual int Count
        {
            get
            {
                lock (_formatLock)
                {
                    // Frame count as reported by m_io, read under the lock.
                    return m_io.Count();
                }
            }
        }

        /// <summary>
        /// Returns a reference to the frame currently open for reading/writing.
        /// </summary>
        public virtual IFrame Frame => m_frame;

        /// <summary>
        /// Gets/Sets the position of the currently selected channel.
        /// </summary>
        public virtual int SelectedChannelIndex
        {
            get
            {
                lock (_formatLock)
                {
                    return m_io.SelectedChannelIndex();
                }
            }
            set
            {
                lock (_formatLock)
                {
                    // After switching channel, the frame at the current index is reloaded so the
                    // loaded frame matches the new channel.
                    m_io.SelectChannel(value);
                    // Reads the index back from m_io rather than keeping the old value, so the
                    // reload uses exactly where m_io stands after SelectChannel.
                    InternalSelectImage(m_io.SelectedIndex());
                }
            }
        }

        /// <summary>
        /// Takes a snapshot of the specified frame.
        /// </summary>
        /// <param name="i">The number of the frame in the sequence to take a snapshot of.</param>

        public virtual IFrame this[int i]
        {
            // Selecting frame i leaves SelectedIndex at i after the call returns. The result is
            // the object Frame refers to at that moment, taken while the sync write lock is held.
            get
            {
                IFrame frame = null;
                LockWrite();

                try
                {
                    SelectedIndex = i;
                    frame = Frame;
                }
                finally
                {
                    UnlockWrite();
                }

                return frame;
            }
        }

        /// <summary>
        /// Specifies the parameters that will be loaded when the Load operation is performed.
        /// </summary>
        public virtual LoadParameters LoadParameters
        {
            // Stored in _commonFrameParameters rather than on this class, so LoadParamFromFrame
            // and the single-argument LoadMetaData read the same flags.
            get { return _commonFrameParameters.LoadParameters; }
            set { _commonFrameParameters.LoadParameters = value; }
        }

        /// <summary>
        /// A semi-colon delimited list of extensions supported by the format for single images.
        /// </summary>
        public virtual string SingleFrameExtensions => "ptw";

        /// <summary>
        /// A semi-colon delimited list of extensions supported by the format for multi images.
        /// </summary>
        public virtual string MultiFrameExtensions => "ptw";

        /// <summary>
        /// Load only the metadata of the specified frame and store it into the loaded frame.
        /// </summary>
        public virtual void LoadMetaData(IFrame frame, LoadParameters loadParameters)
        {
            // The passed frame is the source and m_frame the destination. Copying a frame onto
            // itself is skipped, because the copy clears destination collections before refilling
            // them from the source.
            if (!ReferenceEquals(frame, m_frame))
                LoadMetaData(frame, m_frame, loadParameters);
        }

        /// <summary>
        /// Load only the metadata of the specified frame and store it into the loaded frame.
        /// </summary>
        public virtual void LoadMetaData(IFrame frame)
        {
            // Same as the overload above, but uses the flags from the LoadParameters property.
            if (!ReferenceEquals(frame, m_frame))
                LoadMetaData(frame, m_frame, LoadParameters);
        }

        // Manages stream initialization
        private void OpenStream(Stream stream)
        {
            // m_io is reset with Initialize before the new stream is attached, so state from a
            // previous stream does not carry over.
            lock (_formatLock)
            {
                m_io.Initialize();
                m_io.SetStream(stream);
            }
        }

        /// <summary>
        /// These IScale members forward directly to m_frame, so they need a loaded frame and cannot
        /// be used after Clear has set m_frame to null.
        /// </summary>
        public virtual double IScale_Min => m_frame.Min;

        public virtual double IScale_Max => m_frame.Max;

        public virtual ScaleType IScale_ScaleType => m_frame.ScaleType;

        public virtual ColorDistribution IScale_ColorDistribution
        {
            get => m_frame.ColorDistribution;
            set => m_frame.ColorDistribution = value;
        }

        /// <summary>
        /// Switches the frame's scale to the given automatic type; LoadMetaData uses the same call
        /// for non-manual scales.
        /// </summary>
        public virtual void Set(ScaleType type)
        {
            m_frame.Set(type);
        }

        /// <summary>
        /// Sets an explicit range on the frame; LoadMetaData uses this form when the source scale
        /// is Manual.
        /// </summary>
        public virtual void Set(double min, double max)
        {
            m_frame.Set(min, max);
        }

        #region IRotate2 Members

        /// <summary>
        /// The angle is passed to m_io only; this method does not reload the frame.
        /// </summary>
        public virtual void Rotate(double deg)
        {
            m_io.SetRotate(deg);
        }

        /// <summary>
        /// Reads the rotation back from m_io, the same place Rotate stores it.
        /// </summary>
        public virtual double Rotation => m_io.GetRotation();

        #endregion

        /// <summary>
        /// Releases the resources held by the format.
        /// </summary>
        protected unsafe void Clear(bool disposing)
        {
            // The guard makes Clear safe to call more than once, because m_disposed is set in the
            // finally block on the first call.
            if (m_disposed)
                return;

            try
            {
                // Managed members are touched only when disposing is true; on the finalizer path
                // they may already have been finalized.
                if (disposing)
                {
                    if (m_frame != null)
                    {
                        ((IDisposable)m_frame).Dispose();
                        m_frame = null;
                    }

                    if (_measurements != null)
                    {
                        ((IDisposable)_measurements).Dispose();
                        _measurements = null;
                    }

                    if (_segmentationTools != null)
                    {
                        ((IDisposable)_segmentationTools).Dispose();
                        _segmentationTools = null;
                    }

                    if (_scale != null)
                    {
                        ((IDisposable)_scale).Dispose();
                        _scale = null;
                    }

                    if (_palette != null)
                    {
                        (_palette as IDisposable)?.Dispose();
                        _palette = null;
                    }

                    if (_isotherms != null)
                    {
                        (_isotherms as IDisposable)?.Dispose();
                        _isotherms = null;
                    }

                    if (_deltas != null)
                    {
                        (_deltas as IDisposable)?.Dispose();
                        _deltas = null;
                    }

                    if (_hsdrInfoStream != null)
                    {
                        // Each stream is closed, disposed and nulled, so a repeated Clear cannot
                        // reach a released stream.
                        _hsdrInfoStream.Close();
                        _hsdrInfoStream.Dispose();
                        _hsdrInfoStream = null;
                    }

                    if (_hsdrDataStrem != null)
                    {
                        _hsdrDataStrem.Close();
                        _hsdrDataStrem.Dispose();
                        _hsdrDataStrem = null;
                    }

                    (_formatLock as IDisposable)?.Dispose();
                    _formatLock = null;

                    // m_io is released after the frame, tools and streams above have been
                    // disposed.
                    if (m_io != null)
                        ((IDisposable)m_io).Dispose();
                    m_io = null;
                }
            }
            finally
            {
                // Running in finally frees the unmanaged histogram buffer even if one of the
                // managed Dispose calls throws; nulling the pointer prevents a second FreeHGlobal.
                if (_histogramData != null)
                {
                    Marshal.FreeHGlobal((IntPtr)_histogramData);
                    _histogramData = null;
                }
                m_disposed = true;
            }
        }

        /// <summary>
        /// Copies the parameters selected by the load parameters from the old frame to the new frame.
        /// </summary>
        protected void LoadParamFromFrame(Frame newFrame, Frame oldFrame)
        {
            // Uses the stored flags, not a parameter, and handles only Palette and
            // ObjectParameters, unlike LoadMetaData. The palette is copied by treating oldFrame as
            // an IPalette.
            if ((_commonFrameParameters.LoadParameters & LoadParameters.Palette) != 0)
                newFrame.Set((IPalette)oldFrame);

            if ((_commonFrameParameters.LoadParameters & LoadParameters.ObjectParameters) != 0)
            {
                // Nine radiometric values are copied one by one through the IRadiometricData view
                // of the new frame.
                IRadiometricData target = newFrame;
                target.AtmosphericTemperature = oldFrame.AtmosphericTemperature;
                target.Distance = oldFrame.Distance;
                target.Emissivity = oldFrame.Emissivity;
                target.ExternalOpticsTemperature = oldFrame.ExternalOpticsTemperature;
                target.ExternalOpticsTransmission = oldFrame.ExternalOpticsTransmission;
                target.ReferenceTemperature = oldFrame.ReferenceTemperature;
                target.ReflectedTemperature = oldFrame.ReflectedTemperature;
                target.RelativeHumidity = oldFrame.RelativeHumidity;
                target.Transmission = oldFrame.Transmission;
            }
        }

        /// <summary>
        /// Copies the metadata selected by the load parameters from the source frame to the destination frame.
        /// </summary>
        protected void LoadMetaData(IFrame srcFrame, IFrame dstFrame, LoadParameters loadParameters)
        {
            // Categories are copied in a fixed order: unit, palette, isotherms, annotations,
            // measurements with deltas, object parameters, then scale. The empty catch swallows
            // any exception, so a failure keeps the categories already copied and skips the rest.
            try
            {
                if ((loadParameters & LoadParameters.Unit) != 0)
                {
                    // Each category uses "as" casts and is skipped unless both frames implement
                    // the interface.
                    var srcRadiometric = srcFrame as IRadiometric;
                    var dstRadiometric = dstFrame as IRadiometric;
                    if (srcRadiometric != null && dstRadiometric != null)
                        dstRadiometric.OutputUnit = srcRadiometric.OutputUnit;
                }

                if ((loadParameters & LoadParameters.Palette) != 0)
                {
                    var srcPalette = srcFrame as IPalette;
                    var dstPalette = dstFrame as IPalette;
                    if (srcPalette != null && dstPalette != null)
                        dstPalette.Set(srcPalette);
                }

                if ((loadParameters & LoadParameters.Isotherms) != 0)
                {
                    var srcIsotherms = srcFrame as IIsotherms;
                    var dstIsotherms = dstFrame as IIsotherms;
                    // Skipping when both frames share one collection matters, because clearing the
                    // destination would otherwise empty the source before it is read.
                    if (srcIsotherms != null && dstIsotherms != null &&
                        !ReferenceEquals(dstIsotherms.IsothermCollection, srcIsotherms.IsothermCollection))
                    {
                        dstIsotherms.IsothermCollection.Clear();
                        for (int i = 0; i < srcIsotherms.IsothermCollection.Count; i++)
                        {
                            IIsotherm source = srcIsotherms.IsothermCollection[i];
                            // Each destination isotherm is a new object built field by field, and
                            // its palette is a new Palette constructed from the source's palette.
                            var isotherm = new Isotherm();
                            isotherm.Color = source.Color;
                            isotherm.ContrastColor = source.ContrastColor;
                            isotherm.FillMode = source.FillMode;
                            isotherm.Identifier = source.Identifier;
                            isotherm.Max = source.Max;
                            isotherm.Min = source.Min;
                            if (source.Palette != null)
                                isotherm.Palette = new Palette(source.Palette);
                            isotherm.Type = source.Type;
                            dstIsotherms.IsothermCollection.Add(isotherm);
                        }
                    }
                }

                if ((loadParameters & LoadParameters.Annotations) != 0)
                {
                    var srcAnnotations = srcFrame as IAnnotations;
                    var dstAnnotations = dstFrame as IAnnotations;
                    if (srcAnnotations != null && srcAnnotations.TextAnnotations != null &&
                        dstAnnotations != null && dstAnnotations.TextAnnotations != null &&
                        !ReferenceEquals(dstAnnotations.TextAnnotations, srcAnnotations.TextAnnotations))
                    {
                        // The destination annotations are cleared first, so keys in the
                        // destination that are absent from the source are dropped.
                        dstAnnotations.TextAnnotations.Clear();
                        foreach (KeyValuePair<string, string> annotation in srcAnnotations.TextAnnotations)
                            dstAnnotations.TextAnnotations.Add(annotation.Key, annotation.Value);
                    }
                }

                if ((loadParameters & LoadParameters.Measurements) != 0)
                {
                    var srcMeasurements = srcFrame as IMeasurements;
                    var dstMeasurements = dstFrame as IMeasurements;
                    // The source image's pixel size is passed to RotateBack, which uses it to
                    // mirror coordinates back.
                    Size imageSize = default(Size);
                    IPixels pixels = srcFrame;
                    if (pixels != null)
                    {
                        imageSize.Width = pixels.Width;
                        imageSize.Height = pixels.Height;
                    }

                    if (srcMeasurements != null && dstMeasurements != null)
                    {
                        // The same shared-collection check as for isotherms protects each
                        // measurement list before it is cleared.
                        if (!ReferenceEquals(dstMeasurements.Areas, srcMeasurements.Areas))
                        {
                            dstMeasurements.Areas.Clear();
                            foreach (IArea area in srcMeasurements.Areas)
                            {
                                IMeasurement source = area;
                                // Geometry stored in rotated or mirrored form is mapped back
                                // before being added to the destination.
                                Rectangle rect = RotateBack(area.AreaRect, imageSize, srcMeasurements.Rotate, srcMeasurements.Flip);
                                dstMeasurements.AddArea(source.Name, source.UniqueIdentifier, rect, dstFrame as IRadiometric);
                                // The newly created area is taken to be the last entry in Areas,
                                // which relies on AddArea appending to the end.
                                IArea added = dstMeasurements.Areas[dstMeasurements.Areas.Count - 1];
                                if (added != null)
                                {
                                    IMeasurement target = added;
                                    // AddArea receives only the name, identifier and rectangle, so
                                    // radiometric data and colour are copied onto the added item
                                    // afterwards.
                                    target.RadiometricData = source.RadiometricData;
                                    target.RGBColor = source.RGBColor;
                                }
                            }
                        }

                        if (!ReferenceEquals(dstMeasurements.Ellipses, srcMeasurements.Ellipses))
                        {
                            dstMeasurements.Ellipses.Clear();
                            foreach (IEllipse ellipse in srcMeasurements.Ellipses)
                            {
                                IMeasurement source = ellipse;
                                // Ellipses follow the same pattern as areas: map back, add, then
                                // copy radiometric data and colour onto the last entry.
                                Rectangle rect = RotateBack(ellipse.EllipseRect, imageSize, srcMeasurements.Rotate, srcMeasurements.Flip);
                                dstMeasurements.AddEllipse(source.Name, source.UniqueIdentifier, rect, dstFrame as IRadiometric);
                                IEllipse added = dstMeasurements.Ellipses[dstMeasurements.Ellipses.Count - 1];
                                if (added != null)
                                {
                                    IMeasurement target = added;
                                    target.RadiometricData = source.RadiometricData;
                                    target.RGBColor = source.RGBColor;
                                }
                            }
                        }

                        if (!ReferenceEquals(dstMeasurements.Lines, srcMeasurements.Lines))
                        {
                            dstMeasurements.Lines.Clear();
                            foreach (ILine line in srcMeasurements.Lines)
                            {
                                IMeasurement source = line;
                                // Start and End are passed to AddLine as they are. Only the Points
                                // list is mapped back, and it is assigned to the added line
                                // afterwards.
                                dstMeasurements.AddLine(source.Name, source.UniqueIdentifier, line.Start, line.End, dstFrame as IRadiometric);
                                var points = new List<Point>();
                                for (int i = 0; i < line.Points.Count; i++)
                                    points.Add(RotateBack(line.Points[i], imageSize, srcMeasurements.Rotate, srcMeasurements.Flip));

                                ILine added = dstMeasurements.Lines[dstMeasurements.Lines.Count - 1];
                                if (added != null)
                                {
                                    added.Points = points;
                                    IMeasurement target = added;
                                    target.RadiometricData = source.RadiometricData;
                                    target.RGBColor = source.RGBColor;
                                }
                            }
                        }

                        if (!ReferenceEquals(dstMeasurements.Spots, srcMeasurements.Spots))
                        {
                            dstMeasurements.Spots.Clear();
                            foreach (ISpot spot in srcMeasurements.Spots)
                            {
                                IMeasurement source = spot;
                                // Spots map a single point back through the Point overload of
                                // RotateBack.
                                Point point = RotateBack(spot.Point, imageSize, srcMeasurements.Rotate, srcMeasurements.Flip);
                                dstMeasurements.AddSpot(source.Name, source.UniqueIdentifier, point, dstFrame as IRadiometric);
                                ISpot added = dstMeasurements.Spots[dstMeasurements.Spots.Count - 1];
                                if (added != null)
                                {
                                    IMeasurement target = added;
                                    target.RadiometricData = source.RadiometricData;
                                    target.RGBColor = source.RGBColor;
                                }
                            }
                        }
                    }

                    // Deltas are copied under the Measurements flag. The destination is filled by
                    // calling Add with the source's delta objects.
                    var srcDeltas = srcFrame as IDeltas;
                    var dstDeltas = dstFrame as IDeltas;
                    if (srcDeltas != null && dstDeltas != null && !ReferenceEquals(dstDeltas.Deltas, srcDeltas.Deltas))
                    {
                        dstDeltas.Deltas.Clear();
                        foreach (IDeltaT delta in srcDeltas.Deltas)
                            dstDeltas.Add(delta);
                    }
                }

                // The same nine radiometric values as in LoadParamFromFrame, guarded here by the
                // parameter flags instead of the stored ones.
                if ((loadParameters & LoadParameters.ObjectParameters) != 0)
                {
                    var source = srcFrame as IRadiometricData;
                    var target = dstFrame as IRadiometricData;
                    if (source != null && target != null)
                    {
                        target.AtmosphericTemperature = source.AtmosphericTemperature;
                        target.Distance = source.Distance;
                        target.Emissivity = source.Emissivity;
                        target.ExternalOpticsTemperature = source.ExternalOpticsTemperature;
                        target.ExternalOpticsTransmission = source.ExternalOpticsTransmission;
                        target.ReferenceTemperature = source.ReferenceTemperature;
                        target.ReflectedTemperature = source.ReflectedTemperature;
                        target.RelativeHumidity = source.RelativeHumidity;
                        target.Transmission = source.Transmission;
                    }
                }

                if ((loadParameters & LoadParameters.Scale) != 0)
                {
                    var srcScale = srcFrame as IScale;
                    var dstScale = dstFrame as IScale;
                    if (srcScale != null && dstScale != null)
                    {
                        // A non-manual scale type is copied as a type, so the destination applies
                        // that type itself. A Manual scale copies the explicit minimum and maximum
                        // instead.
                        if (srcScale.ScaleType != ScaleType.Manual)
                            dstScale.Set(srcScale.ScaleType);
                        else
                            dstScale.Set(srcScale.Min, srcScale.Max);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes the frames described by the markers into the destination stream.
        /// </summary>
        protected void InternalExtract(Marks[] markers, int skipCount, PresetSettings preset, Stream destination,
            Action<Progress> progress, ValueType cropRect)
        {
            // Used first as the count for the header, then reset and reused as the running
            // progress count.
            uint frameCount = 0;
            _abortSavingOperation = false;
            // Returns without writing anything or raising progress when the destination is not
            // writable or m_io is gone.
            if (!destination.CanWrite || m_io == null)
                return;

            lock (_formatLock)
            {
                // Remembered so the selection, and with it the loaded frame, is put back after
                // both passes.
                int originalIndex = m_io.SelectedIndex();

                // Count the frames to extract
                foreach (Marks mark in markers)
                {
                    InternalSelectImage(mark.StartIndex);
                    int start = m_io.SelectedIndex();
                    InternalSelectImage(mark.StopIndex);
                    int stop = m_io.SelectedIndex();
                    // The loop advances from the index m_io reports plus one, so each iteration
                    // counts one frame that was actually selected.
                    for (int index = start; index <= stop; index = m_io.SelectedIndex() + 1)
                    {
                        InternalSelectImage(index);
                        frameCount++;
                    }
                }

                // With nothing to extract, the selection is restored and neither the header nor
                // any frame is written.
                if (frameCount == 0)
                {
                    InternalSelectImage(originalIndex);
                    return;
                }

                // The sequence header is written first, with the total frame count and crop,
                // before any frame data.
                m_io.UpdateChangeInSequenceHeader(destination, frameCount, cropRect);
                uint total = frameCount;
                frameCount = 0;

                foreach (Marks mark in markers)
                {
                    InternalSelectImage(mark.StartIndex);
                    int start = m_io.SelectedIndex();
                    InternalSelectImage(mark.StopIndex);
                    int stop = m_io.SelectedIndex();

                    // The abort flag is checked before each frame. Once it is set, every remaining
                    // mark's loop ends at once, but the selection is still restored.
                    for (int index = start; index <= stop && !_abortSavingOperation; index++)
                    {
                        InternalSelectImage(index);
                        // If m_io lands past the requested index, the skipped frames still count
                        // toward progress. For example, requesting 4 and landing on 6 gives a step
                        // of 3, and the loop continues from 7.
                        int step = m_io.SelectedIndex() + 1 - index;
                        index = m_io.SelectedIndex();
                        // A failed write ends only the current mark's range; the outer loop goes
                        // on to the next mark.
                        if (!m_io.SaveCurrentFrameIntoStream(destination, cropRect))
                            break;

                        frameCount += (uint)step;
                        // progress is invoked without a null check, so callers must pass a
                        // delegate whenever frames exist.
                        progress(new Progress((int)frameCount, (int)total));
                    }
                }

                InternalSelectImage(originalIndex);
            }
        }

        /// <summary>
        /// Callers hold _formatLock, and every caller in this class does so, so the move and the
        /// load happen together.
        /// </summary>
        protected void InternalSelectImage(int nImage)
        {
            m_io.MoveTo(nImage);
            LoadFrame(m_io);
        }

        /// <summary>
        /// Maps a rectangle of the rotated/mirrored image back onto the original image.
        /// </summary>
        protected static Rectangle RotateBack(Rectangle rect, Size imageSize, Valvobex.Cronos.IR.RotateFlipType? rotate, MirrorMode flip)
        {
            // For 90 and 270 degrees the width and height swap. The corner of the result comes
            // from the point mapping of the rectangle corner that becomes the top-left after the
            // inverse rotation.
            Rectangle result = rect;
            if (rotate.HasValue)
            {
                if (rotate.Value == Valvobex.Cronos.IR.RotateFlipType.Rotate90)
                {
                    // Example for Rotate90 with image width 10 and a rectangle at (2,3) with size
                    // 4x1: corner (6,3) maps to (3,3), giving rectangle (3,3) with size 1x4.
                    Point corner = RotateBack(new Point(rect.Right, rect.Top), imageSize, rotate, MirrorMode.None);
                    result = new Rectangle(corner, new Size(rect.Height, rect.Width));
                }
                else if (rotate.Value == Valvobex.Cronos.IR.RotateFlipType.Rotate180)
                {
                    // For 180 degrees the bottom-right corner maps to the new top-left and the
                    // size is unchanged.
                    Point corner = RotateBack(new Point(rect.Right, rect.Bottom), imageSize, rotate, MirrorMode.None);
                    result = new Rectangle(corner, new Size(rect.Width, rect.Height));
                }
                else if (rotate.Value == Valvobex.Cronos.IR.RotateFlipType.Rotate270)
                {
                    // For 270 degrees the bottom-left corner maps to the new top-left, with width
                    // and height swapped.
                    Point corner = RotateBack(new Point(rect.Left, rect.Bottom), imageSize, rotate, MirrorMode.None);
                    result = new Rectangle(corner, new Size(rect.Height, rect.Width));
                }
            }

            if (flip != MirrorMode.None)
            {
                // Mirroring uses the image dimensions with width and height exchanged when the
                // rotation was 90 or 270, matching the swap done for the rectangle above.
                Size size = imageSize;
                if (rotate.HasValue && (rotate.Value == Valvobex.Cronos.IR.RotateFlipType.Rotate90 ||
                                        rotate.Value == Valvobex.Cronos.IR.RotateFlipType.Rotate270))
                    size = new Size(imageSize.Height, imageSize.Width);

                if ((flip & MirrorMode.Vertical) != 0)
                {
                    // The nested call passes no rotation and a single mirror mode, so only that
                    // one flip is applied to the corner.
                    Point corner = RotateBack(new Point(result.Left, result.Bottom), size, null, MirrorMode.Vertical);
                    result = new Rectangle(corner, new Size(result.Width, result.Height));
                }

                if ((flip & MirrorMode.Horizontal) != 0)
                {
                    // A horizontal mirror maps the top-right corner to the new top-left, keeping
                    // the size unchanged.
                    Point corner = RotateBack(new Point(result.Right, result.Top), size, null, MirrorMode.Horizontal);
                    result = new Rectangle(corner, new Size(result.Width, result.Height));
                }
            }

            return result;
        }

        /// <summary>
        /// Maps a point of the rotated/mirrored image back onto the original image.
        /// </summary>
        protected static Point RotateBack(Point pt, Size imageSize, Valvobex.Cronos.IR.RotateFlipType? rotate, MirrorMode flip)
        {
            // Rotation values other than 90, 180 and 270 leave the point as given, and mirroring
            // is applied after rotation.
            Point result = pt;
            if (rotate.HasValue)
            {
                if (rotate.Value == Valvobex.Cronos.IR.RotateFlipType.Rotate90)
                {
                    // With a width of 640, the point (10,20) becomes (20,629).
                    result.X = pt.Y;
                    result.Y = imageSize.Width - 1 - pt.X;
                }
                else if (rotate.Value == Valvobex.Cronos.IR.RotateFlipType.Rotate180)
                {
                    // With a 640x480 image, the point (10,20) becomes (629,459).
                    result.X = imageSize.Width - 1 - pt.X;
                    result.Y = imageSize.Height - 1 - pt.Y;
                }
                else if (rotate.Value == Valvobex.Cronos.IR.RotateFlipType.Rotate270)
                {
                    // With a height of 480, the point (10,20) becomes (459,10).
                    result.X = imageSize.Height - 1 - pt.Y;
                    result.Y = pt.X;
                }
            }

            if (flip != MirrorMode.None)
            {
                // The mirror uses imageSize as passed in, which the rectangle overload has already
                // swapped for 90 and 270 rotations.
                if ((flip & MirrorMode.Vertical) != 0)
                    result.Y = imageSize.Height - 1 - result.Y;

                if ((flip & MirrorMode.Horizontal) != 0)
                    result.X = imageSize.Width - 1 - result.X;
            }

            return result;
        }

        /// <summary>
        /// Raises the event with this instance as sender and a new EventArgs.
        /// </summary>
        protected virtual void OnAvailableUnitsMayHaveChanged()
        {
            raise_AvailableUnitsMayHaveChanged(this, new EventArgs());
        }

        /// <summary>
        /// The true path releases managed and unmanaged resources and suppresses finalization; the
        /// false path, used by the finalizer, frees only unmanaged memory.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Clear(true);
                GC.SuppressFinalize(this);
            }
            else
            {
                Clear(false);
            }
        }

        /// <summary>
        /// Public entry point; Clear's m_disposed guard makes repeated calls return early.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
