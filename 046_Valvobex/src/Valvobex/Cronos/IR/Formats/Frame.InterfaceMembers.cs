/*
 * Implements Frame's radiometric, scale, metadata and image-information members over a raw 16-bit
 * signal. Pixel members read from _externalPixels when it is set and otherwise from the native
 * _image. Values are handled in signal units: conversions, auto limits and output lookups succeed
 * only while OutputUnit is Signal. The statistics and value overloads turn their region into
 * points and pass it to SignalStatistics, SignalAt or SignalsAt. Members that need calibration,
 * histogram or camera data throw the exception ImagingEngine.NotAvailable returns, named after the
 * member. Plain properties store what they are given.
 */
using System;
using System.Drawing;
using System.IO;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class Frame
    {
        /// <summary>
        /// Creation time and its offset throw on read, so callers must not rely on them being
        /// present.
        /// </summary>
        public virtual System.DateTime CreationTime { get { throw ImagingEngine.NotAvailable("CreationTime"); } }
        public virtual System.TimeSpan CreationTimeOffset { get { throw ImagingEngine.NotAvailable("CreationTimeOffset"); } }
        /// <summary>What the stand-in image holds: its size. No camera block is read, so no other attribute.</summary>
        // A single FFF image is a still frame: its frame rate is 0.
        public virtual global::System.Xml.Linq.XElement MetaData() { return new global::System.Xml.Linq.XElement(XNames.SourceInfoXName, new global::System.Xml.Linq.XAttribute(XNames.WidthAttributeXName, Width), new global::System.Xml.Linq.XAttribute(XNames.HeightAttributeXName, Height), new global::System.Xml.Linq.XAttribute(XNames.FrameRateAttributeXName, 0), _frameMetaData == null ? null : _frameMetaData.Elements()); }
        /// <summary>A snapshot: the thumbnail as a JPEG carrying the frame's FFF, its spots included.</summary>
        public virtual unsafe void Save(Stream @stream, Bitmap @thumbnail) { ToImage.Measurements(_image, this); Valvobex.IRSdk.IImage.WriteJpeg(_image, @thumbnail, @stream); }
        // Metadata written to the frame is held with it, one element a name.
        public virtual void SetMetaData(global::System.Xml.Linq.XElement @element)
        {
            // The metadata element is created on the first write with the SourceInfo name. Until
            // then MetaData() passes null as content, which the XElement constructor ignores, so
            // only size and frame rate appear.
            if (_frameMetaData == null) _frameMetaData = new global::System.Xml.Linq.XElement(XNames.SourceInfoXName);
            // Writing an element named X twice leaves only the second one, because every earlier X
            // child is removed before the add.
            global::System.Xml.Linq.Extensions.Remove(_frameMetaData.Elements(@element.Name));
            // The element is copied, so later changes to the caller's own object do not reach the
            // stored metadata.
            _frameMetaData.Add(new global::System.Xml.Linq.XElement(@element));
        }
        /// <summary>
        /// The pan-and-zoom overload throws instead of storing anything.
        /// </summary>
        public virtual void SetMetaData(float @panX, float @panY, float @zoomFactor) { throw ImagingEngine.NotAvailable("SetMetaData"); }
        /// <summary>
        /// Height, Width and PixelData read the attached external pixels first, then the native
        /// image. With neither present they give 0 and IntPtr.Zero rather than throwing.
        /// </summary>
        public virtual unsafe int Height { get { return _externalPixels != null ? _externalPixels.Height : (_image != null ? _image->Height : 0); } }
        /// <summary>The raw signal, one 16-bit sample a pixel, as the image holds it.</summary>
        public virtual unsafe System.IntPtr PixelData { get { return _externalPixels != null ? _externalPixels.PixelData : (_image != null ? (System.IntPtr)_image->Signal : System.IntPtr.Zero); } }
        /// <summary>
        /// Without external pixels, the format is fixed at 16-bit unsigned and the mask at 0xFFFF,
        /// matching one sample per pixel.
        /// </summary>
        public virtual PixelFormat PixelFormat { get { return _externalPixels != null ? _externalPixels.PixelFormat : PixelFormat.Format16u; } }
        public virtual uint PixelMask { get { return _externalPixels != null ? _externalPixels.PixelMask : 0xFFFFu; } }
        /// <summary>Resizes the raw signal (or the attached pixels); what the new size holds is written by the caller.</summary>
        public virtual unsafe void SetSize(int @width, int @height) { if (_externalPixels != null) _externalPixels.SetSize(@width, @height); else Valvobex.IRSdk.IImage.Resize(_image, @width, @height); _histogramDirty = true; }
        /// <summary>
        /// Two bytes per 16-bit sample and no row padding: a native image 320 pixels wide gives a
        /// stride of 640.
        /// </summary>
        public virtual int Stride { get { return _externalPixels != null ? _externalPixels.Stride : Width * 2; } }
        public virtual unsafe int Width { get { return _externalPixels != null ? _externalPixels.Width : (_image != null ? _image->Width : 0); } }
        public virtual void Attach(IRadiometric @rad) { throw ImagingEngine.NotAvailable("Attach"); }
        public virtual global::System.Xml.Linq.XElement AvailableUnits { get { throw ImagingEngine.NotAvailable("AvailableUnits"); } }
        public virtual double CalcTempFromEmiss(double @emiss, double @knownTemp) { throw ImagingEngine.NotAvailable("CalcTempFromEmiss"); }
        public virtual double EmissCalc(double @image, double @known) { throw ImagingEngine.NotAvailable("EmissCalc"); }
        /// <summary>
        /// Extrapolation here is plain conversion. Both directions go through SignalToOutput and
        /// OutputToSignal, so both throw unless OutputUnit is Signal.
        /// </summary>
        public virtual double ExtrapOutputFromSignal(int @signal) { return SignalToOutput(@signal).Value; }
        public virtual int ExtrapSignalFromOutput(double @output) { return OutputToSignal(new global::Valvobex.Cronos.IR.IRValue(@output)); }
        public virtual void GetLUT(System.IntPtr @lut) { throw ImagingEngine.NotAvailable("GetLUT"); }
        /// <summary>
        /// Every GetStatistics overload ignores the object parameters and measures the raw signal.
        /// Rectangles, masks and scan lines are first expanded to a point list by the Points
        /// helpers.
        /// </summary>
        public virtual StatisticsValues GetStatistics(Point[] @points) { return SignalStatistics(@points); }
        public virtual StatisticsValues GetStatistics(Point[] @points, IRadiometricData @objectParameters) { return SignalStatistics(@points); }
        public virtual StatisticsValues GetStatistics(Rectangle @rect) { return SignalStatistics(Points(@rect)); }
        public virtual StatisticsValues GetStatistics(Rectangle @rect, IRadiometricData @objectParameters) { return SignalStatistics(Points(@rect)); }
        /// <summary>
        /// The masked overload hands the region, mask pointer, mask region and stride to Points and
        /// leaves the choice of points to it.
        /// </summary>
        public virtual StatisticsValues GetStatistics(Rectangle @roi, System.IntPtr @mask, Rectangle @maskRoi, int @maskStride) { return SignalStatistics(Points(@roi, @mask, @maskRoi, @maskStride)); }
        public virtual StatisticsValues GetStatistics(ScanLine[] @scanLines) { return SignalStatistics(Points(@scanLines)); }
        public virtual StatisticsValues GetStatistics(ScanLine[] @scanLines, IRadiometricData @objectParameters) { return SignalStatistics(Points(@scanLines)); }
        /// <summary>
        /// Values come from SignalAt and SignalsAt directly, not through SignalToOutput, so these
        /// calls make no OutputUnit check of their own.
        /// </summary>
        public virtual global::Valvobex.Cronos.IR.IRValue GetValue(Point @point) { return SignalAt(@point); }
        /// <summary>
        /// This overload returns a new array with one entry per point, in point order; the IRValue
        /// overloads instead fill an array the caller supplies.
        /// </summary>
        public virtual double[] GetValues(Point[] @points) { return System.Array.ConvertAll(@points, p => SignalAt(p).Value); }
        public virtual void GetValues(Point[] @points, global::Valvobex.Cronos.IR.IRValue[] @values) { SignalsAt(@points, @values); }
        public virtual void GetValues(Rectangle @rect, global::Valvobex.Cronos.IR.IRValue[] @values) { SignalsAt(Points(@rect), @values); }
        public virtual void GetValues(ScanLine[] @scanLines, global::Valvobex.Cronos.IR.IRValue[] @values) { SignalsAt(Points(@scanLines), @values); }
        /// <summary>Highest raw signal of the image.</summary>
        public virtual int IRadiometric_Max { get { return SignalRange(true); } }
        /// <summary>
        /// The interface members are explicit and forward to public virtual properties, so a
        /// subclass can override what the interface reports.
        /// </summary>
        int IRadiometric.Max { get { return IRadiometric_Max; } }
        /// <summary>Lowest raw signal of the image.</summary>
        public virtual int IRadiometric_Min { get { return SignalRange(false); } }
        int IRadiometric.Min { get { return IRadiometric_Min; } }
        /// <summary>
        /// Only the signal case works: the value is truncated to int, so 1234.7 becomes 1234. Any
        /// other unit throws.
        /// </summary>
        public virtual int OutputToSignal(global::Valvobex.Cronos.IR.IRValue @value) { if (OutputUnit != OutputUnit.Signal) throw ImagingEngine.NotAvailable("OutputToSignal"); return (int)@value.Value; }
        /// <summary>
        /// Any unit can be set here; the conversion members then throw on use unless it is Signal.
        /// </summary>
        public virtual OutputUnit OutputUnit { get; set; }
        /// <summary>No sensor limits are read (the calibration holds them): the 16-bit samples' own range, 0 to PixelMask.</summary>
        public virtual int IRadiometric_Overflow { get { return (int)PixelMask; } }
        int IRadiometric.Overflow { get { return IRadiometric_Overflow; } }
        public virtual int Precision { get { throw ImagingEngine.NotAvailable("Precision"); } }
        /// <summary>In signal units the output is the signal; other units need the calibration.</summary>
        public virtual global::Valvobex.Cronos.IR.IRValue SignalToOutput(int @signal) { if (OutputUnit != OutputUnit.Signal) throw ImagingEngine.NotAvailable("SignalToOutput"); return new global::Valvobex.Cronos.IR.IRValue(@signal); }
        /// <summary>
        /// Fills values[s - min] for each signal from min to max inclusive, so the array needs max
        /// - min + 1 slots. For example, min 100 and max 103 write indices 0 to 3. If min exceeds
        /// max, nothing is written.
        /// </summary>
        public virtual void SignalsToOutput(int @min, int @max, global::Valvobex.Cronos.IR.IRValue[] @values) { for (int s = @min; s <= @max; s++) @values[s - @min] = SignalToOutput(s); }
        /// <summary>
        /// Underflow is fixed at 0, the lowest 16-bit sample, and pairs with the overflow at
        /// PixelMask.
        /// </summary>
        public virtual int IRadiometric_Underflow { get { return 0; } }
        int IRadiometric.Underflow { get { return IRadiometric_Underflow; } }
        /// <summary>
        /// Both ConvertIRValue overloads return the value unchanged only for Signal to Signal.
        /// Every other pair throws, including same-unit pairs such as Celsius to Celsius.
        /// </summary>
        public virtual global::Valvobex.Cronos.IR.IRValue ConvertIRValue(OutputUnit @inUnit, global::Valvobex.Cronos.IR.IRValue @value, OutputUnit @outUnit) { if (@inUnit == OutputUnit.Signal && @outUnit == OutputUnit.Signal) return @value; throw ImagingEngine.NotAvailable("ConvertIRValue"); }
        public virtual double ConvertIRValue(OutputUnit @inUnit, double @value, OutputUnit @outUnit) { if (@inUnit == OutputUnit.Signal && @outUnit == OutputUnit.Signal) return @value; throw ImagingEngine.NotAvailable("ConvertIRValue"); }
        /// <summary>
        /// The extended statistics overloads and the IRValueState GetValues overloads throw, unlike
        /// the GetStatistics and GetValues overloads above.
        /// </summary>
        public virtual StatisticsValues GetStatisticsExt(Point[] @points, IRadiometricData @objectParameters, System.IntPtr @mask) { throw ImagingEngine.NotAvailable("GetStatisticsExt"); }
        public virtual StatisticsValues GetStatisticsExt(Rectangle @rect, IRadiometricData @objectParameters, System.IntPtr @mask) { throw ImagingEngine.NotAvailable("GetStatisticsExt"); }
        public virtual StatisticsValues GetStatisticsExt(ScanLine[] @scanLines, IRadiometricData @objectParameters, System.IntPtr @mask) { throw ImagingEngine.NotAvailable("GetStatisticsExt"); }
        public virtual global::Valvobex.Cronos.IR.IRValueState GetValues(ScanLineFloat[] @scanLines, IRadiometricData @objectParameters) { throw ImagingEngine.NotAvailable("GetValues"); }
        public virtual global::Valvobex.Cronos.IR.IRValueState GetValues(ref double[] @values, Rectangle @rectangle, IRadiometricData @objectParameters, System.IntPtr @mask) { throw ImagingEngine.NotAvailable("GetValues"); }
        public virtual global::Valvobex.Cronos.IR.IRValueState GetValues(ref float[] @values, Point[] @points, IRadiometricData @objectParameters) { throw ImagingEngine.NotAvailable("GetValues"); }
        public virtual global::Valvobex.Cronos.IR.IRValueState GetValues(ref float[] @values, Rectangle @rectangle, IRadiometricData @objectParameters) { throw ImagingEngine.NotAvailable("GetValues"); }
        /// <summary>
        /// The object parameters are plain stored values, kept as given without range checks.
        /// </summary>
        public virtual double AtmosphericTemperature { get; set; }
        public virtual double Distance { get; set; }
        public virtual double Emissivity { get; set; }
        public virtual double ExternalOpticsTemperature { get; set; }
        public virtual double ExternalOpticsTransmission { get; set; }
        public virtual double ReferenceTemperature { get; set; }
        public virtual double ReflectedTemperature { get; set; }
        public virtual double RelativeHumidity { get; set; }
        public virtual double Transmission { get; set; }
        /// <summary>
        /// The calibration constants throw on read.
        /// </summary>
        public virtual float B { get { throw ImagingEngine.NotAvailable("B"); } }
        public virtual float F { get { throw ImagingEngine.NotAvailable("F"); } }
        public virtual float Gain { get { throw ImagingEngine.NotAvailable("Gain"); } }
        public virtual int Offset { get { throw ImagingEngine.NotAvailable("Offset"); } }
        public virtual float R { get { throw ImagingEngine.NotAvailable("R"); } }
        /// <summary>
        /// The colour distribution is only stored and returned.
        /// </summary>
        private global::Valvobex.Cronos.IR.ColorDistribution m_ColorDistribution;
        public virtual global::Valvobex.Cronos.IR.ColorDistribution ColorDistribution { get { return m_ColorDistribution; } set { m_ColorDistribution = value; } }
        /// <summary>The limits set by Set(min, max); otherwise the auto limits (see GetAutoAdjustMinMax).</summary>
        public virtual double Max { get { return ScaleLimit(true); } }
        /// <summary>
        /// Both limits come from ScaleLimit, with true asking for the upper limit and false for the
        /// lower one, the same flag convention SignalRange uses.
        /// </summary>
        public virtual double Min { get { return ScaleLimit(false); } }
        /// <summary>
        /// The scale type defaults to AutoAdjust. Set(type) changes only the type and leaves any
        /// stored manual limits untouched.
        /// </summary>
        private global::Valvobex.Cronos.IR.ScaleType m_ScaleType = global::Valvobex.Cronos.IR.ScaleType.AutoAdjust;
        public virtual global::Valvobex.Cronos.IR.ScaleType ScaleType { get { return m_ScaleType; } }
        public virtual void Set(global::Valvobex.Cronos.IR.ScaleType @type) { m_ScaleType = @type; }
        /// <summary>
        /// Both are zero until the first Set(min, max).
        /// </summary>
        private double m_ManualMin, m_ManualMax;
        /// <summary>
        /// Stores the pair as given and switches the type to Manual in the same call.
        /// </summary>
        public virtual void Set(double @min, double @max) { m_ManualMin = @min; m_ManualMax = @max; m_ScaleType = global::Valvobex.Cronos.IR.ScaleType.Manual; }
        /// <summary>The raw signal's lowest and highest value, in signal units only (other units need the calibration).</summary>
        public virtual void GetAutoAdjustMinMax(out double @min, out double @max)
        {
            // Auto limits are raw signal extremes, so they are refused in any other unit rather
            // than returned in the wrong one.
            if (OutputUnit != OutputUnit.Signal)
                throw ImagingEngine.NotAvailable("GetAutoAdjustMinMax");
            // The false flag asks SignalRange for the lowest sample and true for the highest, as
            // in IRadiometric_Min and IRadiometric_Max.
            @min = SignalRange(false);
            @max = SignalRange(true);
        }
        /// <summary>
        /// The display flags and colour distribution settings are only stored.
        /// </summary>
        public virtual bool UseBelowAndAboveSpanColors { get; set; }
        public virtual bool UseUnderflowAndOverflowColors { get; set; }
        public virtual ColorDistributionSettings ColorDistributionSettings { get; set; }
        /// <summary>
        /// The palette and histogram members throw. ScaleMax and ScaleMin are plain stored values
        /// that SetScale does not reach, since SetScale throws.
        /// </summary>
        public virtual double GetValueFromPaletteIndex(int @index) { throw ImagingEngine.NotAvailable("GetValueFromPaletteIndex"); }
        public virtual global::System.Collections.IEnumerator GetEnumerator() { throw ImagingEngine.NotAvailable("GetEnumerator"); }
        public virtual void Calculate() { throw ImagingEngine.NotAvailable("Calculate"); }
        public virtual void Clear() { throw ImagingEngine.NotAvailable("Clear"); }
        public virtual double Frequency(int @index) { throw ImagingEngine.NotAvailable("Frequency"); }
        public virtual double Overflow { get { throw ImagingEngine.NotAvailable("Overflow"); } }
        public virtual double SampleCount { get { throw ImagingEngine.NotAvailable("SampleCount"); } }
        public virtual double ScaleMax { get; set; }
        public virtual double ScaleMin { get; set; }
        public virtual void SetScale(double @min, double @max) { throw ImagingEngine.NotAvailable("SetScale"); }
        public virtual double Underflow { get { throw ImagingEngine.NotAvailable("Underflow"); } }
        public virtual double this[int index] { get { throw ImagingEngine.NotAvailable("Item"); } }
        /// <summary>The stand-in image holds no sound annotation.</summary>
        public virtual int SoundAnnotationDataLength { get { return 0; } }
        /// <summary>
        /// Only the annotation length is answered; asking for the format throws.
        /// </summary>
        public virtual SoundFormat SoundAnnotationFormat { get { throw ImagingEngine.NotAvailable("SoundAnnotationFormat"); } }
        /// <summary>
        /// The image information from here to ZoomFactor is stored as set, except Make and Model,
        /// which throw, and Orientation, which is fixed.
        /// </summary>
        public virtual bool Enabled { get; set; }
        public virtual IPixels Sketch { get; set; }
        public virtual System.DateTime Date { get; set; }
        public virtual System.DateTime DateCreated { get; set; }
        public virtual System.DateTime DateDigitized { get; set; }
        public virtual string GroupId { get; set; }
        public virtual string ImageId { get; set; }
        public virtual bool IsPanoramaParametersValid { get; set; }
        public virtual bool IsZoomActive { get; set; }
        public virtual string Make { get { throw ImagingEngine.NotAvailable("Make"); } }
        public virtual string Model { get { throw ImagingEngine.NotAvailable("Model"); } }
        /// <summary>The stand-in image holds no EXIF block: no orientation (0).</summary>
        public virtual short Orientation { get { return 0; } }
        public virtual Size Pan { get; set; }
        /// <summary>
        /// This float Rotation is independent of IRotate.Rotation below: setting one leaves the
        /// other unchanged.
        /// </summary>
        public virtual float Rotation { get; set; }
        public virtual string SiteId { get; set; }
        public virtual Point StitchPosition { get; set; }
        public virtual int StitchSequenceId { get; set; }
        public virtual string Title { get; set; }
        public virtual string UserComment { get; set; }
        public virtual float ZoomFactor { get; set; }
        /// <summary>
        /// Holds IRotate.Rotation exactly as given, with no wrapping to a range.
        /// </summary>
        private int m_RotationSteps;
        int IRotate.Rotation { get { return m_RotationSteps; } set { m_RotationSteps = value; } }
        /// <summary>
        /// Creation, super-resolution support and the pixel array all throw.
        /// </summary>
        public virtual void Create() { throw ImagingEngine.NotAvailable("Create"); }
        public virtual bool IsSuperResolutionSupported { get { throw ImagingEngine.NotAvailable("IsSuperResolutionSupported"); } }
        public virtual double[,] GetPixelArray { get { throw ImagingEngine.NotAvailable("GetPixelArray"); } }
        public virtual Rectangle AGCRectangle { get; set; }
        /// <summary>The stand-in image holds no compass block: no compass data.</summary>
        public virtual bool GetCompassInformation(out int @deg, out int @roll, out int @pitch) { @deg = @roll = @pitch = 0; return false; }
        /// <summary>
        /// Fusion-image and value replacement throw, so ReplaceValues never reaches its bool
        /// result.
        /// </summary>
        public virtual void ReplaceFusionImage(byte[] @jpg, int @size, int @width, int @height, float @zoomFactor, int @xpanVal, int @ypanVal, float @rotateDeg, int @firstFusionX, int @lastFusionX, int @firstFusionY, int @lastFusionY) { throw ImagingEngine.NotAvailable("ReplaceFusionImage"); }
        public virtual bool ReplaceValues(ushort[] @values) { throw ImagingEngine.NotAvailable("ReplaceValues"); }
        public virtual bool ReplaceValues(ushort[] @values, int @width, int @height) { throw ImagingEngine.NotAvailable("ReplaceValues"); }
        /// <summary>
        /// Factor is stored only; trigger data can be neither set nor read.
        /// </summary>
        public virtual double Factor { get; set; }
        public virtual void SetTriggerData(int @flags, int @count) { throw ImagingEngine.NotAvailable("SetTriggerData"); }
        public virtual void TriggerSettings(out int @flags, out int @count) { throw ImagingEngine.NotAvailable("TriggerSettings"); }
        /// <summary>
        /// Fov throws on read while IFov.IsValid answers false, so callers should test IsValid
        /// first.
        /// </summary>
        public virtual double Fov { get { throw ImagingEngine.NotAvailable("Fov"); } }
        // The FFF structs the stand-in reads carry no lens data: no valid field of view.
        bool IFov.IsValid { get { return false; } }
        /// <summary>
        /// Unlike the field-of-view flag, the area-distance validity is stored and starts false.
        /// </summary>
        private bool m_IsValid;
        bool IAreaDistance.IsValid { get { return m_IsValid; } set { m_IsValid = value; } }

        private ExternalSensors _externalSensors;

        /// <summary>
        /// The engine objects (_image, _signal, _objectParameters, _exif) are not owned here: the
        /// stand-in image belongs to the format that made it.
        /// </summary>
        private void DisposeUnmanaged()
        {
        }
    }
}
