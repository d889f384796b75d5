/*
 * Backs the filter tests with an in-memory frame that serves as pixel buffer, frame with metadata,
 * radiometric model, colour scale, isotherm list and fusion settings at once. The pixel members
 * forward to a 16-bit Image filled from the constructor's signals. The radiometric members map a
 * signal s to s / 100 output units and back. Scale, fusion and metadata values are stored state
 * that tests set and filters read back. Lock and unlock calls do nothing, and members the filters
 * leave alone return fixed values or throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml.Linq;
using Valvobex.Cronos.Filter;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using PixelFormat = Valvobex.Cronos.IR.Formats.PixelFormat;

namespace Valvobex.Cronos.Filter.Tests
{
    /// <summary>
    /// A frame made by the tests: 16-bit signals in an Image, a linear radiometric model
    /// (Celsius = signal / 100), a scale, isotherms and an optional fusion with a visual image.
    /// </summary>
    internal class TestFrame : IFrame, IRadiometric, IScale3, IIsotherms, IFusion
    {
        /// <summary>
        /// The single pixel store; each IPixels member below reads from it or forwards to it.
        /// </summary>
        private readonly Image _pixels;

        /// <summary>
        /// Signals fill the pixels row by row from the top-left corner, so with width 3 the fifth
        /// signal (index 4) lands in row 1, column 1.
        /// </summary>
        public TestFrame(int width, int height, params ushort[] signals)
        {
            _pixels = Fill(new Image(new Size(width, height), PixelFormat.Format16u), signals);
        }

        /// <summary>
        /// Writes the values in row-major order and honours Stride, so row padding is skipped.
        /// Pixels beyond values.Length are left as they are. The same image is returned, so a
        /// caller can create and fill it in one expression.
        /// </summary>
        public static Image Fill(Image image, ushort[] values)
        {
            // Format16u pixels take 2 bytes; any other format is written as 4-byte pixels.
            int bpp = image.PixelFormat == PixelFormat.Format16u ? 2 : 4;
            for (int i = 0; i < values.Length; i++)
            {
                // Byte address of pixel i is row i / Width times Stride plus column i % Width
                // times bytes per pixel. Width 3 and i = 4 give PixelData + Stride + 2 for 16-bit
                // pixels.
                var at = image.PixelData + (i / image.Width) * image.Stride + (i % image.Width) * bpp;
                // The cast to short keeps the 16-bit pattern, so a signal such as 65535 is stored
                // as the same two bytes.
                if (bpp == 2) System.Runtime.InteropServices.Marshal.WriteInt16(at, (short)values[i]);
                else System.Runtime.InteropServices.Marshal.WriteInt32(at, values[i]);
            }
            return image;
        }

        // IPixels
        public int Width { get { return _pixels.Width; } }
        public int Height { get { return _pixels.Height; } }
        public PixelFormat PixelFormat { get { return _pixels.PixelFormat; } }
        public uint PixelMask { get { return _pixels.PixelMask; } }
        public int Stride { get { return _pixels.Stride; } }
        public IntPtr PixelData { get { return _pixels.PixelData; } }
        /// <summary>
        /// Pixel locking is a no-op here, so PixelData can be read without a matching lock call.
        /// </summary>
        public void LockPixelData() { }
        public void UnlockPixelData() { }
        public void SetSize(int width, int height) { _pixels.SetSize(width, height); }
        /// <summary>
        /// Attach forwards to the wrapped image, while Detach below does nothing.
        /// </summary>
        public void Attach(IPixels pix) { _pixels.Attach(pix); }
        public void Detach() { }

        // IFrame
        public XElement Meta = new XElement("Meta");
        public int Index { get { return 0; } }
        public DateTime CreationTime { get { return DateTime.MinValue; } }
        public TimeSpan CreationTimeOffset { get { return TimeSpan.Zero; } }
        /// <summary>
        /// Returns the live Meta element, so a caller's changes to it show up in later calls.
        /// </summary>
        public XElement MetaData() { return Meta; }
        /// <summary>
        /// Only PanX and PanY are recorded, as attributes; zoomFactor is ignored.
        /// </summary>
        public void SetMetaData(float panX, float panY, float zoomFactor) { Meta.SetAttributeValue("PanX", panX); Meta.SetAttributeValue("PanY", panY); }
        /// <summary>
        /// Replaces Meta entirely, so an element returned earlier by MetaData is no longer the
        /// frame's.
        /// </summary>
        public void SetMetaData(XElement element) { Meta = element; }
        public void LockWrite() { }
        public void UnlockWrite() { }
        public void Lock() { }
        public void Unlock() { }
        /// <summary>
        /// Saving is not supported by the test frame, and any call throws.
        /// </summary>
        public void Save(Stream stream, Bitmap thumbnail) { throw new NotSupportedException(); }

        // IRadiometric (Celsius = signal / 100)
        public OutputUnit OutputUnit { get; set; } = OutputUnit.Celsius;
        public bool IsDiff { get; set; }
        /// <summary>
        /// Overflow and Underflow mark the ends of the full 16-bit range, 0 to 65535.
        /// </summary>
        public int Overflow { get { return 65535; } }
        public int Underflow { get { return 0; } }
        public int Min { get; set; }
        public int Max { get; set; } = 65535;
        /// <summary>
        /// Linear model: signal 2345 gives 23.45.
        /// </summary>
        public double ExtrapOutputFromSignal(int signal) { return signal / 100.0; }
        /// <summary>
        /// Inverse of the model, rounded to the nearest signal: 23.456 gives 2345.6 and so 2346.
        /// Math.Round rounds halves to even, so 0.125 gives 12.
        /// </summary>
        public int ExtrapSignalFromOutput(double output) { return (int)Math.Round(output * 100); }
        /// <summary>
        /// Fills values[0..max-min] with the output of each signal from min to max inclusive, so
        /// min 100 and max 102 give 1.00, 1.01 and 1.02. The array needs at least max - min + 1
        /// entries. Nothing is written when max is below min.
        /// </summary>
        public void SignalsToOutput(int min, int max, IRValue[] values)
        {
            for (int s = min; s <= max; s++)
                values[s - min].Value = ExtrapOutputFromSignal(s);
        }

        // IScale3
        public double ScaleMin = 1, ScaleMax = 3;
        double IScale.Min { get { return ScaleMin; } }
        double IScale.Max { get { return ScaleMax; } }
        /// <summary>
        /// The scale type is fixed at its default, and Set(ScaleType) below ignores its argument.
        /// </summary>
        public ScaleType ScaleType { get { return default(ScaleType); } }
        public ColorDistribution ColorDistribution { get; set; }
        public void Set(double min, double max) { ScaleMin = min; ScaleMax = max; }
        public void Set(ScaleType type) { }
        public bool UseUnderflowAndOverflowColors { get; set; }
        public bool UseBelowAndAboveSpanColors { get; set; }
        /// <summary>
        /// Auto-adjust just reports the current span, so tests control its result through Set or
        /// the fields.
        /// </summary>
        public void GetAutoAdjustMinMax(out double min, out double max) { min = ScaleMin; max = ScaleMax; }
        public ColorDistributionSettings ColorDistributionSettings { get; set; }

        // IIsotherms
        public List<IIsotherm> IsothermCollection { get; } = new List<IIsotherm>();

        // IFusion
        public bool IsValid { get; set; }
        public Rectangle RegionOfInterest { get; set; }
        public bool UseBlending { get; set; }
        public double Blending { get; set; }
        public double ThresholdMin { get; set; }
        public double ThresholdMax { get; set; }
        public IPixels VisualImage { get; set; }
        public FusionMode Mode { get; set; }
        public FusionLevelSpanMode LevelSpanMode { get; set; }
        /// <summary>
        /// Only the threshold bounds are stored; the mode argument is dropped and LevelSpanMode is
        /// left unchanged.
        /// </summary>
        public void SetThreshold(FusionLevelSpanMode mode, double min, double max) { ThresholdMin = min; ThresholdMax = max; }
        // Members the filters do not use.
        short IFusion.ContourWidth { get; set; }
        short IFusion.ContourHeight { get; set; }
        double IFusion.ZoomFactor { get; set; }
        double IFusion.Rotation { get; set; }
        short IFusion.PanX { get; set; }
        short IFusion.PanY { get; set; }
        ColorMode IFusion.ColorMode { get; set; }
        /// <summary>
        /// These members throw, so a filter that reaches one fails the test instead of getting a
        /// made-up value.
        /// </summary>
        void IFusion.Attach(IFusion fusion) { throw new NotSupportedException(); }
        List<Point> IFusion.ReferencePointsIR { get; set; }
        List<Point> IFusion.ReferencePointsDC { get; set; }
        float IFusion.Alpha { get; set; }
        List<FusionMode> IFusion.ValidModes { get { throw new NotSupportedException(); } }
        FusionMode IFusion.OriginalMode { get { throw new NotSupportedException(); } }
        XElement IFusion.GetFusion() { throw new NotSupportedException(); }
        void IFusion.SetFusion(XElement xmlFusion) { throw new NotSupportedException(); }
        /// <summary>
        /// Reports the fusion as never attached.
        /// </summary>
        bool IFusion.IsAttached { get { return false; } }
        /// <summary>
        /// Apart from Precision, the explicit IRadiometric members below throw. That leaves
        /// SignalsToOutput and the two Extrap methods as the working radiometric path.
        /// </summary>
        IRValue IRadiometric.SignalToOutput(int signal) { throw new NotSupportedException(); }
        int IRadiometric.OutputToSignal(IRValue value) { throw new NotSupportedException(); }
        StatisticsValues IRadiometric.GetStatistics(Point[] points) { throw new NotSupportedException(); }
        StatisticsValues IRadiometric.GetStatistics(Point[] points, IRadiometricData objectParameters) { throw new NotSupportedException(); }
        StatisticsValues IRadiometric.GetStatistics(Rectangle rect) { throw new NotSupportedException(); }
        StatisticsValues IRadiometric.GetStatistics(Rectangle rect, IRadiometricData objectParameters) { throw new NotSupportedException(); }
        StatisticsValues IRadiometric.GetStatistics(ScanLine[] scanLines) { throw new NotSupportedException(); }
        StatisticsValues IRadiometric.GetStatistics(ScanLine[] scanLines, IRadiometricData objectParameters) { throw new NotSupportedException(); }
        StatisticsValues IRadiometric.GetStatistics(Rectangle roi, IntPtr mask, Rectangle maskRoi, int maskStride) { throw new NotSupportedException(); }
        StatisticsValues IRadiometric.GetStatistics(Rectangle roi, IntPtr mask, Rectangle maskRoi, int maskStride, IRadiometricData objectParameters) { throw new NotSupportedException(); }
        double IRadiometric.EmissCalc(double image, double known) { throw new NotSupportedException(); }
        double IRadiometric.CalcTempFromEmiss(double emiss, double knownTemp) { throw new NotSupportedException(); }
        IRValue IRadiometric.GetValue(Point point) { throw new NotSupportedException(); }
        void IRadiometric.GetValues(Point[] points, IRValue[] values) { throw new NotSupportedException(); }
        double[] IRadiometric.GetValues(Point[] points) { throw new NotSupportedException(); }
        double[] IRadiometric.GetValues(Rectangle rectangle) { throw new NotSupportedException(); }
        void IRadiometric.GetValues(Rectangle rect, IRValue[] values) { throw new NotSupportedException(); }
        void IRadiometric.GetValues(ScanLine[] scanLines, IRValue[] values) { throw new NotSupportedException(); }
        /// <summary>
        /// Two decimals, matching the one-hundredth step of the signal model.
        /// </summary>
        int IRadiometric.Precision { get { return 2; } }
        XElement IRadiometric.AvailableUnits { get { throw new NotSupportedException(); } }
        void IRadiometric.Attach(IRadiometric rad) { throw new NotSupportedException(); }
        void IRadiometric.GetLUT(IntPtr lut) { throw new NotSupportedException(); }
    }
}
