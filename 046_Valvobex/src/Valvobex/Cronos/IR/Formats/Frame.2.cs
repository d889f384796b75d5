using System;
using System.Drawing;
using System.IO;

namespace Valvobex.Cronos.IR.Formats
{
    public partial class Frame
    {
        public virtual System.DateTime CreationTime { get { throw ImagingEngine.NotAvailable("CreationTime"); } }
        public virtual System.TimeSpan CreationTimeOffset { get { throw ImagingEngine.NotAvailable("CreationTimeOffset"); } }
        public virtual global::System.Xml.Linq.XElement MetaData() { throw ImagingEngine.NotAvailable("MetaData"); }
        public virtual void Save(Stream @stream, Bitmap @thumbnail) { throw ImagingEngine.NotAvailable("Save"); }
        public virtual void SetMetaData(global::System.Xml.Linq.XElement @element) { throw ImagingEngine.NotAvailable("SetMetaData"); }
        public virtual void SetMetaData(float @panX, float @panY, float @zoomFactor) { throw ImagingEngine.NotAvailable("SetMetaData"); }
        public virtual unsafe int Height { get { return _externalPixels != null ? _externalPixels.Height : (_image != null ? _image->Height : 0); } }
        /// <summary>The raw signal, one 16-bit sample a pixel, as the image holds it.</summary>
        public virtual unsafe System.IntPtr PixelData { get { return _externalPixels != null ? _externalPixels.PixelData : (_image != null ? (System.IntPtr)_image->Signal : System.IntPtr.Zero); } }
        public virtual PixelFormat PixelFormat { get { return _externalPixels != null ? _externalPixels.PixelFormat : PixelFormat.Format16u; } }
        public virtual uint PixelMask { get { return _externalPixels != null ? _externalPixels.PixelMask : 0xFFFFu; } }
        public virtual void SetSize(int @width, int @height) { throw ImagingEngine.NotAvailable("SetSize"); }
        public virtual int Stride { get { return _externalPixels != null ? _externalPixels.Stride : Width * 2; } }
        public virtual unsafe int Width { get { return _externalPixels != null ? _externalPixels.Width : (_image != null ? _image->Width : 0); } }
        public virtual void Attach(IRadiometric @rad) { throw ImagingEngine.NotAvailable("Attach"); }
        public virtual global::System.Xml.Linq.XElement AvailableUnits { get { throw ImagingEngine.NotAvailable("AvailableUnits"); } }
        public virtual double CalcTempFromEmiss(double @emiss, double @knownTemp) { throw ImagingEngine.NotAvailable("CalcTempFromEmiss"); }
        public virtual double EmissCalc(double @image, double @known) { throw ImagingEngine.NotAvailable("EmissCalc"); }
        public virtual double ExtrapOutputFromSignal(int @signal) { throw ImagingEngine.NotAvailable("ExtrapOutputFromSignal"); }
        public virtual int ExtrapSignalFromOutput(double @output) { throw ImagingEngine.NotAvailable("ExtrapSignalFromOutput"); }
        public virtual void GetLUT(System.IntPtr @lut) { throw ImagingEngine.NotAvailable("GetLUT"); }
        public virtual StatisticsValues GetStatistics(Point[] @points) { throw ImagingEngine.NotAvailable("GetStatistics"); }
        public virtual StatisticsValues GetStatistics(Point[] @points, IRadiometricData @objectParameters) { throw ImagingEngine.NotAvailable("GetStatistics"); }
        public virtual StatisticsValues GetStatistics(Rectangle @rect) { throw ImagingEngine.NotAvailable("GetStatistics"); }
        public virtual StatisticsValues GetStatistics(Rectangle @rect, IRadiometricData @objectParameters) { throw ImagingEngine.NotAvailable("GetStatistics"); }
        public virtual StatisticsValues GetStatistics(Rectangle @roi, System.IntPtr @mask, Rectangle @maskRoi, int @maskStride) { throw ImagingEngine.NotAvailable("GetStatistics"); }
        public virtual StatisticsValues GetStatistics(ScanLine[] @scanLines) { throw ImagingEngine.NotAvailable("GetStatistics"); }
        public virtual StatisticsValues GetStatistics(ScanLine[] @scanLines, IRadiometricData @objectParameters) { throw ImagingEngine.NotAvailable("GetStatistics"); }
        public virtual global::Valvobex.Cronos.IR.IRValue GetValue(Point @point) { throw ImagingEngine.NotAvailable("GetValue"); }
        public virtual double[] GetValues(Point[] @points) { throw ImagingEngine.NotAvailable("GetValues"); }
        public virtual void GetValues(Point[] @points, global::Valvobex.Cronos.IR.IRValue[] @values) { throw ImagingEngine.NotAvailable("GetValues"); }
        public virtual void GetValues(Rectangle @rect, global::Valvobex.Cronos.IR.IRValue[] @values) { throw ImagingEngine.NotAvailable("GetValues"); }
        public virtual void GetValues(ScanLine[] @scanLines, global::Valvobex.Cronos.IR.IRValue[] @values) { throw ImagingEngine.NotAvailable("GetValues"); }
        /// <summary>Highest raw signal of the image.</summary>
        public virtual int IRadiometric_Max { get { return SignalRange(true); } }
        int IRadiometric.Max { get { return IRadiometric_Max; } }
        /// <summary>Lowest raw signal of the image.</summary>
        public virtual int IRadiometric_Min { get { return SignalRange(false); } }
        int IRadiometric.Min { get { return IRadiometric_Min; } }
        public virtual int OutputToSignal(global::Valvobex.Cronos.IR.IRValue @value) { throw ImagingEngine.NotAvailable("OutputToSignal"); }
        private OutputUnit m_OutputUnit;
        public virtual OutputUnit OutputUnit { get { return m_OutputUnit; } set { m_OutputUnit = value; } }
        public virtual int IRadiometric_Overflow { get { throw ImagingEngine.NotAvailable("Overflow"); } }
        int IRadiometric.Overflow { get { return IRadiometric_Overflow; } }
        public virtual int Precision { get { throw ImagingEngine.NotAvailable("Precision"); } }
        public virtual global::Valvobex.Cronos.IR.IRValue SignalToOutput(int @signal) { throw ImagingEngine.NotAvailable("SignalToOutput"); }
        public virtual void SignalsToOutput(int @min, int @max, global::Valvobex.Cronos.IR.IRValue[] @values) { throw ImagingEngine.NotAvailable("SignalsToOutput"); }
        public virtual int IRadiometric_Underflow { get { throw ImagingEngine.NotAvailable("Underflow"); } }
        int IRadiometric.Underflow { get { return IRadiometric_Underflow; } }
        public virtual global::Valvobex.Cronos.IR.IRValue ConvertIRValue(OutputUnit @inUnit, global::Valvobex.Cronos.IR.IRValue @value, OutputUnit @outUnit) { throw ImagingEngine.NotAvailable("ConvertIRValue"); }
        public virtual double ConvertIRValue(OutputUnit @inUnit, double @value, OutputUnit @outUnit) { throw ImagingEngine.NotAvailable("ConvertIRValue"); }
        public virtual StatisticsValues GetStatisticsExt(Point[] @points, IRadiometricData @objectParameters, System.IntPtr @mask) { throw ImagingEngine.NotAvailable("GetStatisticsExt"); }
        public virtual StatisticsValues GetStatisticsExt(Rectangle @rect, IRadiometricData @objectParameters, System.IntPtr @mask) { throw ImagingEngine.NotAvailable("GetStatisticsExt"); }
        public virtual StatisticsValues GetStatisticsExt(ScanLine[] @scanLines, IRadiometricData @objectParameters, System.IntPtr @mask) { throw ImagingEngine.NotAvailable("GetStatisticsExt"); }
        public virtual global::Valvobex.Cronos.IR.IRValueState GetValues(ScanLineFloat[] @scanLines, IRadiometricData @objectParameters) { throw ImagingEngine.NotAvailable("GetValues"); }
        public virtual global::Valvobex.Cronos.IR.IRValueState GetValues(ref double[] @values, Rectangle @rectangle, IRadiometricData @objectParameters, System.IntPtr @mask) { throw ImagingEngine.NotAvailable("GetValues"); }
        public virtual global::Valvobex.Cronos.IR.IRValueState GetValues(ref float[] @values, Point[] @points, IRadiometricData @objectParameters) { throw ImagingEngine.NotAvailable("GetValues"); }
        public virtual global::Valvobex.Cronos.IR.IRValueState GetValues(ref float[] @values, Rectangle @rectangle, IRadiometricData @objectParameters) { throw ImagingEngine.NotAvailable("GetValues"); }
        private double m_AtmosphericTemperature;
        public virtual double AtmosphericTemperature { get { return m_AtmosphericTemperature; } set { m_AtmosphericTemperature = value; } }
        private double m_Distance;
        public virtual double Distance { get { return m_Distance; } set { m_Distance = value; } }
        private double m_Emissivity;
        public virtual double Emissivity { get { return m_Emissivity; } set { m_Emissivity = value; } }
        private double m_ExternalOpticsTemperature;
        public virtual double ExternalOpticsTemperature { get { return m_ExternalOpticsTemperature; } set { m_ExternalOpticsTemperature = value; } }
        private double m_ExternalOpticsTransmission;
        public virtual double ExternalOpticsTransmission { get { return m_ExternalOpticsTransmission; } set { m_ExternalOpticsTransmission = value; } }
        private double m_ReferenceTemperature;
        public virtual double ReferenceTemperature { get { return m_ReferenceTemperature; } set { m_ReferenceTemperature = value; } }
        private double m_ReflectedTemperature;
        public virtual double ReflectedTemperature { get { return m_ReflectedTemperature; } set { m_ReflectedTemperature = value; } }
        private double m_RelativeHumidity;
        public virtual double RelativeHumidity { get { return m_RelativeHumidity; } set { m_RelativeHumidity = value; } }
        private double m_Transmission;
        public virtual double Transmission { get { return m_Transmission; } set { m_Transmission = value; } }
        public virtual float B { get { throw ImagingEngine.NotAvailable("B"); } }
        public virtual float F { get { throw ImagingEngine.NotAvailable("F"); } }
        public virtual float Gain { get { throw ImagingEngine.NotAvailable("Gain"); } }
        public virtual int Offset { get { throw ImagingEngine.NotAvailable("Offset"); } }
        public virtual float R { get { throw ImagingEngine.NotAvailable("R"); } }
        private global::Valvobex.Cronos.IR.ColorDistribution m_ColorDistribution;
        public virtual global::Valvobex.Cronos.IR.ColorDistribution ColorDistribution { get { return m_ColorDistribution; } set { m_ColorDistribution = value; } }
        public virtual double Max { get { throw ImagingEngine.NotAvailable("Max"); } }
        public virtual double Min { get { throw ImagingEngine.NotAvailable("Min"); } }
        public virtual global::Valvobex.Cronos.IR.ScaleType ScaleType { get { throw ImagingEngine.NotAvailable("ScaleType"); } }
        public virtual void Set(global::Valvobex.Cronos.IR.ScaleType @type) { throw ImagingEngine.NotAvailable("Set"); }
        public virtual void Set(double @min, double @max) { throw ImagingEngine.NotAvailable("Set"); }
        public virtual void GetAutoAdjustMinMax(out double @min, out double @max) { throw ImagingEngine.NotAvailable("GetAutoAdjustMinMax"); }
        private bool m_UseBelowAndAboveSpanColors;
        public virtual bool UseBelowAndAboveSpanColors { get { return m_UseBelowAndAboveSpanColors; } set { m_UseBelowAndAboveSpanColors = value; } }
        private bool m_UseUnderflowAndOverflowColors;
        public virtual bool UseUnderflowAndOverflowColors { get { return m_UseUnderflowAndOverflowColors; } set { m_UseUnderflowAndOverflowColors = value; } }
        private ColorDistributionSettings m_ColorDistributionSettings;
        public virtual ColorDistributionSettings ColorDistributionSettings { get { return m_ColorDistributionSettings; } set { m_ColorDistributionSettings = value; } }
        public virtual double GetValueFromPaletteIndex(int @index) { throw ImagingEngine.NotAvailable("GetValueFromPaletteIndex"); }
        public virtual global::System.Collections.IEnumerator GetEnumerator() { throw ImagingEngine.NotAvailable("GetEnumerator"); }
        public virtual void Calculate() { throw ImagingEngine.NotAvailable("Calculate"); }
        public virtual void Clear() { throw ImagingEngine.NotAvailable("Clear"); }
        public virtual double Frequency(int @index) { throw ImagingEngine.NotAvailable("Frequency"); }
        public virtual double Overflow { get { throw ImagingEngine.NotAvailable("Overflow"); } }
        public virtual double SampleCount { get { throw ImagingEngine.NotAvailable("SampleCount"); } }
        private double m_ScaleMax;
        public virtual double ScaleMax { get { return m_ScaleMax; } set { m_ScaleMax = value; } }
        private double m_ScaleMin;
        public virtual double ScaleMin { get { return m_ScaleMin; } set { m_ScaleMin = value; } }
        public virtual void SetScale(double @min, double @max) { throw ImagingEngine.NotAvailable("SetScale"); }
        public virtual double Underflow { get { throw ImagingEngine.NotAvailable("Underflow"); } }
        public virtual double this[int index] { get { throw ImagingEngine.NotAvailable("Item"); } }
        public virtual int SoundAnnotationDataLength { get { throw ImagingEngine.NotAvailable("SoundAnnotationDataLength"); } }
        public virtual SoundFormat SoundAnnotationFormat { get { throw ImagingEngine.NotAvailable("SoundAnnotationFormat"); } }
        private bool m_Enabled;
        public virtual bool Enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        private IPixels m_Sketch;
        public virtual IPixels Sketch { get { return m_Sketch; } set { m_Sketch = value; } }
        private System.DateTime m_Date;
        public virtual System.DateTime Date { get { return m_Date; } set { m_Date = value; } }
        private System.DateTime m_DateCreated;
        public virtual System.DateTime DateCreated { get { return m_DateCreated; } set { m_DateCreated = value; } }
        private System.DateTime m_DateDigitized;
        public virtual System.DateTime DateDigitized { get { return m_DateDigitized; } set { m_DateDigitized = value; } }
        private string m_GroupId;
        public virtual string GroupId { get { return m_GroupId; } set { m_GroupId = value; } }
        private string m_ImageId;
        public virtual string ImageId { get { return m_ImageId; } set { m_ImageId = value; } }
        private bool m_IsPanoramaParametersValid;
        public virtual bool IsPanoramaParametersValid { get { return m_IsPanoramaParametersValid; } set { m_IsPanoramaParametersValid = value; } }
        private bool m_IsZoomActive;
        public virtual bool IsZoomActive { get { return m_IsZoomActive; } set { m_IsZoomActive = value; } }
        public virtual string Make { get { throw ImagingEngine.NotAvailable("Make"); } }
        public virtual string Model { get { throw ImagingEngine.NotAvailable("Model"); } }
        public virtual short Orientation { get { throw ImagingEngine.NotAvailable("Orientation"); } }
        private Size m_Pan;
        public virtual Size Pan { get { return m_Pan; } set { m_Pan = value; } }
        private float m_Rotation;
        public virtual float Rotation { get { return m_Rotation; } set { m_Rotation = value; } }
        private string m_SiteId;
        public virtual string SiteId { get { return m_SiteId; } set { m_SiteId = value; } }
        private Point m_StitchPosition;
        public virtual Point StitchPosition { get { return m_StitchPosition; } set { m_StitchPosition = value; } }
        private int m_StitchSequenceId;
        public virtual int StitchSequenceId { get { return m_StitchSequenceId; } set { m_StitchSequenceId = value; } }
        private string m_Title;
        public virtual string Title { get { return m_Title; } set { m_Title = value; } }
        private string m_UserComment;
        public virtual string UserComment { get { return m_UserComment; } set { m_UserComment = value; } }
        private float m_ZoomFactor;
        public virtual float ZoomFactor { get { return m_ZoomFactor; } set { m_ZoomFactor = value; } }
        private int m_RotationSteps;
        int IRotate.Rotation { get { return m_RotationSteps; } set { m_RotationSteps = value; } }
        public virtual void Create() { throw ImagingEngine.NotAvailable("Create"); }
        public virtual bool IsSuperResolutionSupported { get { throw ImagingEngine.NotAvailable("IsSuperResolutionSupported"); } }
        public virtual double[,] GetPixelArray { get { throw ImagingEngine.NotAvailable("GetPixelArray"); } }
        private Rectangle m_AGCRectangle;
        public virtual Rectangle AGCRectangle { get { return m_AGCRectangle; } set { m_AGCRectangle = value; } }
        /// <summary>The stand-in image holds no compass block: no compass data.</summary>
        public virtual bool GetCompassInformation(out int @deg, out int @roll, out int @pitch) { @deg = @roll = @pitch = 0; return false; }
        public virtual void ReplaceFusionImage(byte[] @jpg, int @size, int @width, int @height, float @zoomFactor, int @xpanVal, int @ypanVal, float @rotateDeg, int @firstFusionX, int @lastFusionX, int @firstFusionY, int @lastFusionY) { throw ImagingEngine.NotAvailable("ReplaceFusionImage"); }
        public virtual bool ReplaceValues(ushort[] @values) { throw ImagingEngine.NotAvailable("ReplaceValues"); }
        public virtual bool ReplaceValues(ushort[] @values, int @width, int @height) { throw ImagingEngine.NotAvailable("ReplaceValues"); }
        private double m_Factor;
        public virtual double Factor { get { return m_Factor; } set { m_Factor = value; } }
        public virtual void SetTriggerData(int @flags, int @count) { throw ImagingEngine.NotAvailable("SetTriggerData"); }
        public virtual void TriggerSettings(out int @flags, out int @count) { throw ImagingEngine.NotAvailable("TriggerSettings"); }
        public virtual double Fov { get { throw ImagingEngine.NotAvailable("Fov"); } }
        bool IFov.IsValid { get { throw ImagingEngine.NotAvailable("IsValid"); } }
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
