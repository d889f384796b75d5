using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Xml.Linq;
using Valvobex.Cronos.Filter.Adapter;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using PixelFormat = Valvobex.Cronos.IR.Formats.PixelFormat;

namespace Valvobex.Cronos.Filter
{
    /// <summary>
    /// AGC colorization filter
    /// </summary>
    public class AgcColorizationFilter : IColorizationFilter2
    {
        private bool _isDisposed;                                                   // Flag: Has Dispose already been called?
        private AgcFilter _filter = new AgcFilter();
        private Image _outputImage = null;
        private Image _input = null;
        private IPalette _palette = null;
        private bool _isDirty = false;
        private bool _active = true;
        private bool _isDirtyPalette = false;
        private IRadiometric _radiometric = null;
        private Guid _uniqueId;
        private XElement _XmlParameterData = null;
        private Bitmap _scaleBitmap = null;
        private IPixels _externalOutputBuffer = null;
        private PaletteLUT _paletteLUT = null;

        private ColorDistribution _colorDistribution;
        private ColorDistributionSettings _colorDistributionSettings;

        /// <summary>
        /// Default constructor
        /// </summary>
        public AgcColorizationFilter()
        {
            // Exceptions here are swallowed, and the object is still constructed.
            try
            {
                // This goes through the property, so the filter is marked dirty only when the
                // value differs from the field's default.
                this.ColorDistribution = ColorDistribution.Gamma;

                // set identifier of filters
                _uniqueId = new System.Guid("{D6ABFB0A-AABA-41F9-AB87-953D5045EBB2}");

                // The parameter element is built at construction, so Parameters is never read
                // before it exists.
                this.SerializeParameters();
            }
            catch (Exception) { }
        }

        public AgcColorizationFilter(ColorDistribution colorDistribution)
        {
            try
            {
                ColorDistribution = colorDistribution;
                // set identifier of filters
                _uniqueId = new System.Guid("{D6ABFB0A-AABA-41F9-AB87-953D5045EBB2}");

                this.SerializeParameters();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~AgcColorizationFilter()
        {
            // The finalizer passes false, so it only sets _isDisposed and never touches other
            // objects.
            this.Dispose(false);
        }

        public ColorDistribution ColorDistribution
        {
            get
            {
                return _colorDistribution;
            }
            set
            {
                // Assigning the current value raises no Dirty event.
                if (_colorDistribution != value)
                {
                    _colorDistribution = value;
                    this.IsDirty = true;
                }
            }
        }

        public ColorDistributionSettings ColorDistributionSettings
        {
            get
            {
                return _colorDistributionSettings;
            }
            set
            {
                // Two flags are set: IsDirty forces a recompute, and the private flag makes Update
                // copy these settings back to the frame's scale.
                if( !_colorDistributionSettings.Equals(value) )
                {
                    _colorDistributionSettings = value;
                    this.IsDirty = true;
                    IsColorDistributionSettingsDirty = true;
                }
            }
        }

        private bool IsColorDistributionSettingsDirty
        {
            get;
            set;
        }

        #region IFilter implementation

        /// <summary>
        /// To be used by clients to classify filters in their own GUIs as they wish
        /// </summary>
        public FilterClassification Classification
        {
            get { return FilterClassification.Undefined; }
        }

        /// <summary>
        /// Used when filters added to pipeline, so can identify the logical section of pipeline or algo type
        /// </summary>
        public FilterType Type
        {
            get { return FilterType.Colorization; }
        }

        /// <summary>
        /// Set a reference to the palette
        /// </summary>
        public IPalette Palette
        {
            set
            {
                // The first assignment creates a Palette owned by this filter and loads the value
                // into it. Later assignments mark the filter dirty only when the new palette
                // differs by Equals.
                if (_palette == null)
                {
                    _palette = new Palette();
                    _palette.Set(value);
                    this.IsPaletteDirty = true;
                    this.IsDirty = true;
                }
                else if (!_palette.Equals(value))
                {
                    _palette.Set(value);
                    this.IsPaletteDirty = true;
                    this.IsDirty = true;
                }
            }
        }


        /// <summary>
        /// Determines whether palette need be updated
        /// </summary>
        public bool IsPaletteDirty
        {
            get { return _isDirtyPalette; }
            set
            {
                // Unlike IsDirty, changing this flag raises no event.
                if (_isDirtyPalette != value)
                {
                    _isDirtyPalette = value;
                }
            }
        }

        /// <summary>
        ///  Determines whether scale has become dirty  
        /// </summary>
        public bool IsScaleDirty
        {
            get;
            set;
        }

        /// <summary>
        /// Get a friendly name for this filter
        /// </summary>
        public string FriendlyName
        {
            get { return "Agc"; }
        }

        /// <summary>
        ///  Unique identifier used to retrieve filter from factory
        /// </summary>
        public Guid Identifier
        {
            get
            {
                return _uniqueId;
            }
        }

        /// <summary>
        /// Get or set algorithm parameters and serialize it with XML format
        /// </summary>
        public XElement Parameters
        {
            get
            {
                this.SerializeParameters();
                return _XmlParameterData;
            }
            set { this.SetParameters(value); }
        }

        /// <summary>
        /// True if filter produces linear output, which is only used where another downstream filters works in a linear domain
        /// </summary>
        public bool IsLinear
        {
            get { return false; }
        }

        /// <summary>
        /// Defines which pixel format this update requires of its input buffer
        /// </summary>
        public PixelFormat PixelFormatIn
        {
            get { return PixelFormat.Convergence16; }
        }

        /// <summary>
        /// Defines the output pixel format of the filter
        /// </summary>
        public PixelFormat PixelFormatOut
        {
            get { return PixelFormat.BGRA32; }
        }

        /// <summary>
        /// Indicates if any of the filter parameters are dirty, that is, different than last Update()
        /// </summary>
        public bool IsDirty
        {
            get
            {
                // An inactive filter always reports not dirty, but _isDirty keeps its value.
                if (!Active)
                { return false; }
                return _isDirty;
            }
            set
            {
                // Dirty is raised only on a false-to-true transition. Repeated sets raise it once,
                // and clearing the flag raises nothing.
                if (_isDirty != value)
                {
                    _isDirty = value;
                    if (_isDirty)
                    {
                        FilterEventArgs evt = new FilterEventArgs(this);
                        this.OnDirty(evt);
                    }
                }
            }
        }

        /// <summary>
        /// Access to the output image
        /// </summary>
        public IPixels Image
        {
            get { return _outputImage; }
        }

        /// <summary>
        /// Pass radiometric reference for possible use, i.e. IR data rendering
        /// </summary>
        public IRadiometric Radiometric
        {
            get { return _radiometric; }
            set
            {
                _radiometric = value;
                this.IsDirty = true;
            }
        }

        /// <summary>
        /// Bitmap representation of current scale
        /// </summary>
        public Bitmap ScaleRepresentation
        {
            get { return _scaleBitmap; }
        }

        /// <summary>
        /// Determine whether this filter is Active and should be run when the pipeline is updated
        /// </summary>
        public bool Active
        {
            get
            {
                return _active;
            }
            set
            {
                // Deactivating clears the dirty flag, and reactivating sets it, so the first
                // Update after reactivation recomputes.
                if (_active != value)
                {
                    _active = value;
                    // need to re-run when re-activated
                    this.IsDirty = value;
                }
            }
        }

        /// <summary>
        /// Scale calculations
        /// Not used
        /// </summary>
        public bool CalculateScaleLimits
        {
            get;
            set;
        }

        /// <summary>
        /// Scale update
        /// Not used
        /// </summary>
        public bool CanModifyScaleLimits
        {
            get { return false; }
        }

        /// <summary>
        /// Use underflow and overflow colors
        /// </summary>
        public bool UseUnderflowAndOverflowColors
        {
            get;
            set;
        }

        /// <summary>
        /// Use below and above span colors
        /// </summary>
        public bool UseBelowAndAboveSpanColors
        {
            get;
            set;
        }

        /// <summary>
        /// Indicate whether the filter is currently buffering frames
        /// </summary>
        public bool IsBuffering
        {
            get { return false; }
        }


        /// <summary>
        /// Indicate if first time to update
        /// </summary>
        private IFrame PreviousFrame
        {
            get;
            set;
        }

        /// <summary>
        /// Set an external image buffer for the filter output.
        /// Please note that if the supplied output image buffer is not the same size
        /// as the input image buffer it will be resized to fit. This will cause one (1) allocation 
        /// but is needed to allow pipeline clients to use non fixed size image buffers and still 
        /// make use of the benefit passing a buffer to pipeline.Update
        /// This will make the filter output its data directly to that buffer
        /// </summary>
        /// <param name="outputImage">Externally managed image buffer</param>
        public void AttachOutputImage(IPixels outputImage)
        {
            // This is a reference comparison, so re-attaching the same buffer does not force a
            // recompute.
            if (_externalOutputBuffer != outputImage)
            {
                _externalOutputBuffer = outputImage;
                IsDirty = true;
            }
        }

        /// <summary>
        /// Clear any externally managed image buffer used by the filter
        /// </summary>
        public void DetachOutputImage()
        {
            // Detaching marks the filter dirty, so the next Update rebuilds into the internal
            // image.
            if (_externalOutputBuffer != null)
            {
                _externalOutputBuffer = null;
                IsDirty = true;
            }
        }

        private void SetPalette(IFrame frame)
        {
            // Frames that do not carry a palette fall back to grey. Because the Palette setter
            // compares by Equals, only the first such frame marks the palette dirty.
            if (frame is IPalette)
                Palette = frame as IPalette;
            else
            {
                // failsafe, we have to have a palette to work
                Palette = Palettes.Grey;
            }

            if (IsPaletteDirty)
            {
                _filter.setPalette(_palette.PaletteColors, _palette.Inverted);
            }
        }

        private void SetRadiometric(IFrame frame)
        {
            Radiometric = frame as IRadiometric;
        }

        /// <summary>
        /// Update the filter according to the input pixels and its state.
        /// </summary>
        /// <param name="inputImage">The input pixels</param>
        /// <returns>The output pixels</returns>
        public IPixels Update(ref IFrame frame, IPixels inputImage)
        {
            // If inactive we simply pass through
            if (!Active)
            { return inputImage; }

            if (inputImage == null)
                throw new ArgumentException("inputImage");

            // Input checks run before any state changes, so a rejected call leaves the filter
            // untouched.
            if (inputImage.PixelFormat != PixelFormat.Convergence16)
                throw new ArgumentException("The source image pixel format must be 16 bit unsigned data");

            if (!(frame is IRadiometric))
                throw new ArgumentException("The frame doesn't implement IRadiometric");

            // This is a reference comparison, so a new frame object forces a recompute even when
            // no parameter has changed.
            if (PreviousFrame != frame)
                IsDirty = true;

            // Radiometric's setter marks the filter dirty even when given the same reference, so
            // every Update on an active filter reaches the recompute branch below.
            SetRadiometric(frame);
            // This must run before CreateOutput, because the palette is pushed into _filter only
            // while IsPaletteDirty is set, and that flag is cleared after the output is built.
            SetPalette(frame);

            // This runs before the dirty check so that _scaleBitmap and _paletteLUT exist and the
            // output matches the input size before CreateOutput and CreateIsotherms use them.
            AllocateBuffers(inputImage);

            if (IsDirty)
            {
                IRadiometricData2 radiometricData = frame as IRadiometricData2;
                IScale3 iScale = frame as IScale3;
                IRadiometric2 radiometricFrame = frame as IRadiometric2;

                // Scale data is pushed only when the frame implements all three interfaces;
                // otherwise _filter keeps whatever scale data it was last given.
                if (radiometricData != null && iScale != null && radiometricFrame!=null)
                    _filter.setScaleData(iScale, radiometricFrame, radiometricData);


                CreateOutput(inputImage);

                // The isotherm LUT is applied after the base colorization has written the output,
                // so this call must stay after CreateOutput.
                CreateIsotherms(frame, inputImage);

                // Settings are written back to the frame's scale only when they have changed since
                // the last recompute, and only for IScale3 frames.
                if( IsColorDistributionSettingsDirty && iScale!=null )
                    iScale.ColorDistributionSettings = ColorDistributionSettings;

                // store the frame, next time we come we can see if a new frame is used
                PreviousFrame = frame;

                // reset dirty flags
                IsDirty = false;
                // IsPaletteDirty must be cleared only after CreateOutput; clearing it earlier
                // would skip the setPalette push on the next frame.
                IsPaletteDirty = false;
                IsColorDistributionSettingsDirty = false;

                // Indicate to any subscribers that this filter is done updating
                FilterEventArgs evt = new FilterEventArgs(this);
                // Updated is raised only when a recompute ran, and it is raised even if
                // CreateOutput logged a failure.
                this.OnUpdated(evt);
            }

            // When an external buffer is attached, the result goes there and the internal image is
            // neither allocated nor returned.
            if (_externalOutputBuffer == null)
                return _outputImage;

            return _externalOutputBuffer;
        }

        private void CreateOutput(IPixels inputImage)
        {
            _filter.setColorDistribution( this.ColorDistribution );
            _filter.setColorDistributionSettings(ColorDistributionSettings);

            var lockData = new BitmapData();
            // The scale bitmap is always 1 x 224 pixels (AllocateBuffers enforces this), so the
            // lock rectangle covers the whole bitmap.
            _scaleBitmap.LockBits(new Rectangle(0, 0, 1, 224), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb, lockData);

            try
            {
                if (_externalOutputBuffer != null)
                {
                    // An external buffer is locked only for the duration of Create and is unlocked
                    // even if Create throws.
                    _externalOutputBuffer.LockPixelData();
                    try
                    {
                        _filter.Create(inputImage, _externalOutputBuffer, lockData.Scan0);
                    }
                    finally
                    {
                        _externalOutputBuffer.UnlockPixelData();
                    }
                }
                else
                {
                    _filter.Create(inputImage, _outputImage, lockData.Scan0);
                }

            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so Update still clears the dirty flags
                // and raises Updated.
                System.Diagnostics.Trace.TraceError("Failed to create scale: {0}", ex);
            }
            finally
            {
                // Unlocking in finally keeps the bitmap from staying locked when Create throws.
                _scaleBitmap.UnlockBits(lockData);
            }
        }

        /// <summary>
        /// Converts the frame's scale limits to raw signal values clamped to 0..65535. It reads
        /// _radiometric, which SetRadiometric must already have set from this frame.
        /// </summary>
        private void GetScaleSignal(IFrame frame, ref uint minVal, ref uint maxVal)
        {
            double scaleMin = 0;
            double scaleMax = 65536;

            var iscale = frame as IScale;
            if (iscale != null)
            {
                scaleMin = iscale.Min;
                scaleMax = iscale.Max;
            }

            // For a frame that is not IRadiometric, minVal and maxVal keep the values the caller
            // passed in.
            if (frame is IRadiometric)
            {
                // The casts truncate toward zero, so a limit of 12.9 becomes 12.
                int min = (int)scaleMin;
                int max = (int)scaleMax;
                // In any unit other than Signal, the limits are converted back to signal counts
                // first.
                if (_radiometric.OutputUnit != OutputUnit.Signal)
                {
                    min = _radiometric.ExtrapSignalFromOutput(scaleMin);
                    max = _radiometric.ExtrapSignalFromOutput(scaleMax);
                }

                // The result is clamped to the 16-bit range. For example, -12 becomes 0 and 70000
                // becomes 65535.
                minVal = (uint)Math.Min(Math.Max(0, min), 65535);
                maxVal = (uint)Math.Min(Math.Max(0, max), 65535);
            }
        }

        private void CreateIsotherms(IFrame frame, IPixels inputImage)
        {
            var isotherms = frame as IIsotherms;
            // With no isotherms, or an empty collection, the output is left exactly as
            // CreateOutput produced it.
            if (isotherms != null && isotherms.IsothermCollection.Count > 0)
            {
                uint scaleMin = 0;
                // Update rejects frames that are not IRadiometric, so GetScaleSignal always
                // overwrites these initial values on this path.
                uint scaleMax = 65536;
                GetScaleSignal(frame, ref scaleMin, ref scaleMax);

                // The LUT is prepared with 65536 entries, one for each 16-bit input value from 0
                // to 65535, before the isotherms are added.
                _paletteLUT.AllocColor(0, 65536);
                _paletteLUT.ClearColorRBFTab();

                var isothermLUT = new IsothermLUT();

                isothermLUT.AddIsothermsToPaletteLUT(isotherms,
                                                        frame as IRadiometric,
                                                        scaleMin,
                                                        scaleMax,
                                                        _palette.PaletteColors,
                                                        _paletteLUT,
                                                        _palette.SpecialColorIsotherm1,
                                                        _palette.SpecialColorIsotherm2);


                if (_externalOutputBuffer != null)
                {
                    _externalOutputBuffer.LockPixelData();
                    try
                    {

                        _filter.applyIsothermLut(inputImage, _externalOutputBuffer, _paletteLUT);
                    }
                    finally
                    {
                        _externalOutputBuffer.UnlockPixelData();
                    }
                }
                else
                {
                    _filter.applyIsothermLut(inputImage, _outputImage, _paletteLUT);
                }
            }
        }

        /// <summary>
        /// Check if we need to re-allocate space for input and output images.
        /// Done before every Update().
        /// </summary>
        private void AllocateBuffers(IPixels inputImage)
        {
            // Check if we can assume that the pipeline contains a resizing filter that
            // will always resize the buffers we pass into the pipeline
            if (_externalOutputBuffer == null)
            {
                // The internal image is reallocated only when the input size changes, and it is
                // reused for same-size frames.
                if (_outputImage == null || 
                    inputImage.Width != _outputImage.Width || 
                    _outputImage.Height != inputImage.Height)
                {
                    _outputImage = new Image(new Size(inputImage.Width, inputImage.Height), PixelFormat.BGRA32);
                }
            }
            else
            {
                // An attached buffer is resized in place rather than replaced, so the caller's
                // reference remains the output target.
                if (_externalOutputBuffer.Width != inputImage.Width || 
                    _externalOutputBuffer.Height != inputImage.Height)
                {
                    _externalOutputBuffer.SetSize(inputImage.Width, inputImage.Height);
                }
            }


            // A new bitmap is created only when none exists or its height is not 224; the lock
            // calls rely on exactly 224 rows.
            if (_scaleBitmap == null || _scaleBitmap.Height != 224)
                _scaleBitmap = new Bitmap(1, 224, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            // The LUT is created once and reused for every frame.
            if (_paletteLUT == null)
                _paletteLUT = new PaletteLUT();
        }


        #endregion

        /// <summary>
        /// Serialize filter parameters with XML format
        /// </summary>
        private void SerializeParameters()
        {

            // The parameter element holds no child elements, and the Parameters getter rebuilds it
            // on every read.
            _XmlParameterData = new XElement(XNames.FiltersParametersXName);
        }

        /// <summary>
        /// Set filter parameters from serialized data
        /// </summary>
        /// <param name="XmlParameterData">XML formated data containing filter parameters</param>
        private void SetParameters(XElement XmlParameterData)
        {
            XElement[] elementsarray;
            XAttribute attribut;

            try
            {
                elementsarray = XmlParameterData.Elements().ToArray<XElement>();
                foreach (XElement element in elementsarray)
                {
                    // Elements missing the ID or Value attribute are skipped, and a parse failure
                    // ends the loop through the catch below.
                    attribut = element.Attribute(XNames.IdAttributeXName);

                    // skip elements without an ID attribute
                    if (attribut == null)
                        continue;

                    if (element.Attribute(XNames.ValueAttributeXName) == null)
                        continue;

                    int nIdParameter = int.Parse(attribut.Value);
                    string sValue = element.Attribute(XNames.ValueAttributeXName).Value;
                }
            }
            catch (Exception) { }
        }

        #region Events
        /// <summary>
        /// Signify when filter has updated
        /// </summary>
        public event EventHandler<FilterEventArgs> Updated;
        protected void OnUpdated(FilterEventArgs e)
        {
            EventHandler<FilterEventArgs> updated = Updated;

            if (updated != null)
            {
                updated(this, e);
            }
        }

        public event EventHandler<FilterEventArgs> Dirty;
        protected void OnDirty(FilterEventArgs e)
        {
            EventHandler<FilterEventArgs> dirty = Dirty;

            if (dirty != null)
            {
                dirty(this, e);
            }
        }
        #endregion


        #region IDisposible implementations

        /// <summary>
        /// IDisposable destructor
        /// </summary>
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);

            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Implementation of IDisposable dispose functionality
        /// </summary>
        /// <param name="disposing">If true, clean managed objects</param>
        protected virtual void Dispose(bool disposing)
        {
            // A second call does nothing, and the finalizer path (disposing false) releases no
            // members.
            if (!_isDisposed)
            {
                if (disposing)
                {
                    if (_outputImage != null)
                    {
                        _outputImage.Dispose();
                        _outputImage = null;
                    }

                    if (_input != null)
                    {
                        _input.Dispose();
                        _input = null;
                    }

                    if (_filter != null)
                    {
                        _filter.Dispose();
                        _filter = null;
                    }

                    if (_paletteLUT != null)
                    {
                        _paletteLUT.Dispose();
                        _paletteLUT = null;
                    }
                }

                // indicate that the instance has been disposed.
                _isDisposed = true;
            }
        }

        #endregion
    }

    /// <summary>
    /// Handles the current colorization filters
    /// </summary>
    class ColorizationHelper
    : IDisposable
    {
        #region IDisposable

        /// <summary>
        /// Flag to tell if Dispose have been called
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Destructor
        /// </summary>
        ~ColorizationHelper()
        {
            Dispose(false);
        }

        #endregion // IDisposable


        /// <summary>
        /// linear mapping of signal to palette
        /// </summary>
        private SignalLinear _signalLinear = null;

        /// <summary>
        /// linear mapping of temperature to palette
        /// </summary>
        private TemperatureLinear _temperatureLinear = null;

        /// <summary>
        /// non-linear mapping of signal to palette
        /// </summary>
        private HistogramEqualizationSqrt _histogramEq = null;

        /// <summary>
        /// color Distrubution using c++ filter AGC 
        /// </summary>
        private AgcFilter _agcFilter = null; 
        private bool _useAgcFilter = false;

        /// <summary>
        /// Bitmap scale creator
        /// </summary>
        private ScaleColorization _scaleColorization = null;

        /// <summary>
        /// Default constructor
        /// </summary>
        public ColorizationHelper()
        {
        }

        /// <summary>
        /// Update the filter given input image and isotherms
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="palette"></param>
        /// <param name="isotherms"></param>
        /// <param name="rgbPalette"></param>
        /// <param name="paletteLUT"></param>
        /// <param name="scaleMin"></param>
        /// <param name="scaleMax"></param>
        /// <param name="useOverflowColors"></param>
        /// <param name="useSpanColors"></param>
        /// <param name="scaleBitmap"></param>
        public void Update(IFrame frame, 
                        IPalette palette, 
                        IIsotherms isotherms,
                        Signal rgbPalette, 
                        PaletteLUT paletteLUT,
                        uint scaleMin, 
                        uint scaleMax, 
                        bool useOverflowColors, 
                        bool useSpanColors,
                        ref Bitmap scaleBitmap
                        )
        {
            // AllocateFilter keeps exactly one strategy alive and disposes the others. For the AGC
            // modes, all three LUT strategies are left null.
            AllocateFilter(frame as IScale);

            // nothing to do here when using the agc filter
            if (_agcFilter != null)
                return;

            // Scoped lock while we create the scale
            var lockData = new BitmapData();
            // The lock height equals the palette color count, so scaleBitmap must be at least that
            // tall. The lock is outside the try, so a size mismatch reaches the caller.
            scaleBitmap.LockBits(new Rectangle(0, 0, 1, palette.PaletteColors.Count), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb, lockData);

            try
            {
                // use our different modes to create the palette, each strategy
                if (_signalLinear != null)
                {
                    // AllocateFilter leaves only one strategy non-null, so the final else branch
                    // is always the Sqrt histogram path.
                    _signalLinear.FillPaletteLUT(frame as IRadiometric, 
                        rgbPalette.Data,
                        rgbPalette.Length,
                        scaleMin, 
                        scaleMax, 
                        paletteLUT);
                }
                else if (_temperatureLinear != null)
                {
                    _temperatureLinear.FillPaletteLUT(frame as IRadiometric, 
                        rgbPalette.Data, 
                        rgbPalette.Length,
                        scaleMin, 
                        scaleMax, 
                        paletteLUT);
                }
                else
                {
                    // interpolate the color spae to add over/underflow and span colors if needed
                    List<Color> colors = PaletteHandler.GetPaletteColors(palette, useOverflowColors, useSpanColors);
                    // In Sqrt mode the frame must also be IPixels. Otherwise the call throws, the
                    // catch swallows it, and the LUT and scale are left unfilled.
                    var pixels = frame as IPixels;
                    _histogramEq.FillPaletteLUT(frame as IRadiometric, 
                        pixels.PixelData, 
                        pixels.Stride,
                        new Size(pixels.Width, pixels.Height),
                        colors,
                        scaleMin, 
                        scaleMax,
                        paletteLUT);
                }

                // Create the scale image according to current palette
                _scaleColorization.SetPaletteLUT(paletteLUT);
                // The scale is drawn from paletteLUT, so this call must follow FillPaletteLUT.
                _scaleColorization.Update(frame as IRadiometric, scaleMin, scaleMax, lockData.Scan0, new Size(scaleBitmap.Width, scaleBitmap.Height), false);
            }
            catch (Exception)
            {
                // Failed to create a valid scale image, but don't crash because of it.
                // We need to finally unlockbits
            }
            finally
            {
                scaleBitmap.UnlockBits(lockData);
            }

            // RotateFlip cannot run while the bits are locked, so it follows UnlockBits.
            // Rotate180FlipX is equivalent to a vertical flip, which puts row 0 at the bottom.
            scaleBitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);

            // isotherms will override all other colortones
            var i = isotherms;
            // Isotherms are added to paletteLUT after the scale bitmap has been drawn, so they
            // color the image LUT but not the scale bar.
            if (i != null && i.IsothermCollection.Count > 0)
            {
                var isothermLUT = new IsothermLUT();
                isothermLUT.AddIsothermsToPaletteLUT(i, 
                    frame as IRadiometric, 
                    scaleMin, 
                    scaleMax, 
                    palette.PaletteColors, 
                    paletteLUT, 
                    palette.SpecialColorIsotherm1,
                    palette.SpecialColorIsotherm2);
            }
        }


        /// <summary>
        ///  Allocate the image filter object according to mode
        /// </summary>
        private void AllocateFilter( IScale scale)
        {
            if (_scaleColorization == null)
                _scaleColorization = new ScaleColorization();

            // The flag is reset on every call and set again only for the AGC modes.
            _useAgcFilter = false;

            // allocate the filter we need according to mode
            switch (scale.ColorDistribution)
            {
                // The scale colorizer's distribution is set only when the strategy is first
                // created, not on every frame.
                case ColorDistribution.Signal_Linear:
                    if (_signalLinear == null)
                    {
                        _signalLinear = new SignalLinear();
                        _scaleColorization.SetColorDistibution(ColorDistribution.Signal_Linear);
                    }
                    if (_temperatureLinear != null)
                    {
                        _temperatureLinear.Dispose();
                        _temperatureLinear = null;
                    }
                    if (_histogramEq != null)
                    {
                        _histogramEq.Dispose();
                        _histogramEq = null;
                    }
                    if (_agcFilter != null)
                    {
                        _agcFilter.Dispose();
                        _agcFilter = null;
                    }
                    break;

                case ColorDistribution.Temperature_Linear:
                    if (_temperatureLinear == null)
                    {
                        _temperatureLinear = new TemperatureLinear();
                        _scaleColorization.SetColorDistibution(ColorDistribution.Temperature_Linear);
                    }
                    if (_signalLinear != null)
                    {
                        _signalLinear.Dispose();
                        _signalLinear = null;
                    }
                    if (_histogramEq != null)
                    {
                        _histogramEq.Dispose();
                        _histogramEq = null;
                    }
                    if (_agcFilter != null)
                    {
                        _agcFilter.Dispose();
                        _agcFilter = null;
                    }
                    break;
                case ColorDistribution.Sqrt:
                    if (_histogramEq == null)
                    {
                        _histogramEq = new HistogramEqualizationSqrt();
                        _scaleColorization.SetColorDistibution(ColorDistribution.Sqrt);
                    }
                    if (_signalLinear != null)
                    {
                        _signalLinear.Dispose();
                        _signalLinear = null;
                    }
                    if (_temperatureLinear != null)
                    {
                        _temperatureLinear.Dispose();
                        _temperatureLinear = null;
                    }
                    if (_agcFilter != null)
                    {
                        _agcFilter.Dispose();
                        _agcFilter = null;
                    }
                    break;
                // These four modes share the AGC filter, and the scale colorizer's distribution is
                // not changed for them.
                case ColorDistribution.Gamma:
                case ColorDistribution.PiecewiseLinear:
                case ColorDistribution.Speed:
                case ColorDistribution.Aurora:
                    if (_agcFilter == null)
                        _agcFilter = new AgcFilter();
                    if (_histogramEq != null)
                    {
                        _histogramEq.Dispose();
                        _histogramEq = null;
                    }
                    if (_signalLinear != null)
                    {
                        _signalLinear.Dispose();
                        _signalLinear = null;
                    }
                    if (_temperatureLinear != null)
                    {
                        _temperatureLinear.Dispose();
                        _temperatureLinear = null;
                    }
                    _useAgcFilter = true;
                    break;
                // Unrecognized distributions fall back to the Sqrt histogram mapping.
                default:
                    if (_histogramEq == null)
                    {
                        _histogramEq = new HistogramEqualizationSqrt();
                        _scaleColorization.SetColorDistibution(ColorDistribution.Sqrt);
                    }
                    if (_signalLinear != null)
                    {
                        _signalLinear.Dispose();
                        _signalLinear = null;
                    }
                    if (_temperatureLinear != null)
                    {
                        _temperatureLinear.Dispose();
                        _temperatureLinear = null;
                    }
                    if (_agcFilter != null)
                    {
                        _agcFilter.Dispose();
                        _agcFilter = null;
                    }
                    break;
            }


        }


        /// <summary>
        /// This does work only when the last AllocateFilter call chose an AGC mode, so the other
        /// Update overload must run first for the frame.
        /// </summary>
        public void Update(IFrame frame, 
                            IPixels inputImage, 
                            IPixels inputVisualImage,
                            IPalette palette, 
                            IIsotherms isotherms, 
                            IFusion fusion,
                            uint scaleMin, 
                            uint scaleMax, 
                            ref IPixels output, 
                            ref Bitmap scaleBitmap)
        { 
            // unless using agc filter everything is taken care of if all data are marked dirty
        if (_agcFilter != null)
            {

            // The palette is pushed on every call, without a dirty check.
            _agcFilter.setPalette(palette.PaletteColors, palette.Inverted);

            var scale = frame as IScale3;
            if (scale != null)
            {
                // The distribution and its settings are pushed only for IScale3 frames; otherwise
                // the AGC filter keeps its previous values.
                _agcFilter.setColorDistribution( scale.ColorDistribution );
                _agcFilter.setColorDistributionSettings( scale.ColorDistributionSettings );
            }

            IRadiometricData2 radiometricData = frame as IRadiometricData2;
            IRadiometric2 radiometricFrame = frame as IRadiometric2;


            // Scale data is pushed only when the frame implements all three interfaces.
            if (radiometricData != null && scale!=null && radiometricFrame!=null)
                _agcFilter.setScaleData(scale, radiometricFrame, radiometricData);

            // Scoped lock while we create the scale
            var lockData = new BitmapData();
            // The caller's scaleBitmap must be at least 1 x 224 pixels, matching the AGC scale
            // height.
            scaleBitmap.LockBits(new Rectangle(0, 0, 1, 224), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb, lockData);

            try
            {
                _agcFilter.Create(inputImage, inputVisualImage, output, lockData.Scan0, frame as IRadiometric, fusion);
            }
            catch (Exception ex)
            {
                // The failure is logged and not rethrown, and the bits are still unlocked below.
                System.Diagnostics.Trace.TraceError("Failed to create scale: {0}", ex);
            }
            finally
            {
                scaleBitmap.UnlockBits(lockData);
            }

            }
        }    

        #region IDisposable

        /// <summary>
        /// IDisposable destructor
        /// </summary>
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);

            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Implementation of IDisposable dispose functionality
        /// </summary>
        /// <param name="disposing">If true, clean managed objects</param>
        protected virtual void Dispose(bool disposing)
        {
            // A repeated Dispose does nothing once _isDisposed is set.
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // get rid of managed resources
                    if (_signalLinear != null)
                    {
                        _signalLinear.Dispose();
                        _signalLinear = null;
                    }
                    if( _temperatureLinear!=null )
                    {
                        _temperatureLinear.Dispose();
                        _temperatureLinear = null;
                    }
                    if( _histogramEq!=null )
                    {
                        _histogramEq.Dispose();
                        _histogramEq = null;
                    }
                    if( _scaleColorization !=null )
                    {
                        _scaleColorization.Dispose();
                        _scaleColorization = null;
                    }
                    if (_agcFilter != null)
                    {
                        _agcFilter.Dispose();
                        _agcFilter = null;
                    }
                }

                // Indicate that the instance has been disposed.
                _isDisposed = true;
            }
        }

        #endregion

        /// <summary>
        /// This reflects the mode chosen by the most recent AllocateFilter call.
        /// </summary>
        public bool UseAgcFilter
        {
            get { return _useAgcFilter; }
        }
    }
}
