/*
 * Wraps one infrared frame, reached through IrsdkWrapper, and exposes its radiometry, display
 * pipeline, rotation, mirroring and overlays as one image object. Create or CreateFFF first calls
 * Initialize, which builds every helper (parameters, measurements, isotherms, alarms, scale, zoom,
 * fusion) on the same wrapper and subscribes their change events so they all end in OnChanged or
 * RaiseChangedEvent. Rendering (RenderTo, ImageArray, RunPipeline) runs a filter Pipeline over the
 * frame. It merges ThermalPipeline filters when their count changes and swaps in the chosen
 * colorization filter; when fusion is valid, the fusion pipeline is used instead. Rotation is held
 * in _RotationAngle and pushed into the pipeline, and point lookups and fusion regions are mapped
 * back through it. LoadImage runs after a frame is loaded and applies units, collections, fusion,
 * palette, EXIF orientation and colour distribution, in that order.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Valvobex.Atlas.Image.Alarms;
using Valvobex.Atlas.Image.Filters;
using Valvobex.Atlas.Image.Fusion;
using Valvobex.Atlas.Image.Helpers;
using Valvobex.Atlas.Image.ImageProcessing;
using Valvobex.Atlas.Image.Internal;
using Valvobex.Atlas.Image.Isotherms;
using Valvobex.Atlas.Image.Measurements;
using Valvobex.Atlas.Image.Palettes;
using Valvobex.Atlas.Image.SegmentationTools;
using Valvobex.Cronos.Filter;
using Valvobex.Cronos.Filter.Adapter;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.IR.Math;
using IFilter = Valvobex.Cronos.Filter.IFilter;
using Valvobex.Atlas.Image.Interfaces;
using Valvobex.Atlas.Image.Sensors;

using Pipeline = Valvobex.Cronos.Filter.Pipeline;
using IPixels = Valvobex.Cronos.IR.Formats.IPixels;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using RotateFlipType = Valvobex.Cronos.IR.RotateFlipType;
using IColorizationFilter = Valvobex.Cronos.Filter.IColorizationFilter;
using TemperatureLinearColorizationFilter = Valvobex.Cronos.Filter.TemperatureLinearColorizationFilter;
using HistogramEqualizationColorizationFilter = Valvobex.Cronos.Filter.HistogramEqualizationColorizationFilter;
using SignalLinearColorizationFilter = Valvobex.Cronos.Filter.SignalLinearColorizationFilter;
using DDEColorizationFilter = Valvobex.Cronos.Filter.DDEColorizationFilter;
using AgcColorizationFilter = Valvobex.Cronos.Filter.AgcColorizationFilter;

#endregion

namespace Valvobex.Atlas.Image
{
    /// <summary>
    ///   Class representing an IR image.
    /// </summary>
    public class ThermalImage : ImageBase, IDisposable
    {
        #region member variables

        /// <summary>
        /// Built in Initialize and rebuilt in LoadImage, so after a load it reflects the frame that
        /// was just read.
        /// </summary>
        private CameraInformation _cameraInformation;
        private PaletteManager _palettes;
        private IsothermCollection _isotherms;
        private AlarmCollection _alarms;
        /// <summary>
        /// Always created in Initialize, but the public Fusion property points at it only when
        /// SetupFusion finds valid fusion data in the frame. Dispose unhooks and disposes this
        /// instance whether or not Fusion was ever set.
        /// </summary>
        private Fusion.Fusion _fusion;
        private Scale _scale;
        private ZoomSettings _zoom;
        /// <summary>
        /// Number of ThermalPipeline filters last merged into Pipeline. Initialize sets it to 0.
        /// Each render path compares only this count with ThermalPipeline.Count: when they differ
        /// it re-adds every ThermalPipeline filter and stores the new count.
        /// </summary>
        private int _pipelineCount;
        private MagicWand _magicWand;

        /// <summary>
        /// Backing bitmap for JpegImage. This object owns it, and the JpegImage setter disposes the
        /// old one when a different bitmap is assigned.
        /// </summary>
        private Bitmap _thumbnail;

        /// <summary>
        /// Created lazily by ThermalMeasurements on first access, using the wrapper that exists at
        /// that moment.
        /// </summary>
        private Calculator calculator;

        /// <summary>
        /// Static, so every ThermalImage in the process shares these two defaults.
        /// </summary>
        public static TemperatureUnit DefaultTemperatureUnit;
        public static DistanceUnit DefaultDistanceUnit;

        #region Added

        /// <summary>
        /// Created lazily by the Palette getter or setter, which is also the only place its Changed
        /// event is subscribed. Dispose unhooks it only if it was created.
        /// </summary>
        private Palette _palette;

        /// <summary>
        /// Running sum of the angles passed to RotateImageWithUpdate, with no wrap-around: 90 and
        /// then 270 gives 360. SetRotate and Rotate do not change it.
        /// </summary>
        private int totalRotation;

        /// <summary>
        /// Internal override for DateTime. While it is null, DateTime falls back to the frame's
        /// creation time plus its offset.
        /// </summary>
        private DateTime? _dateTime;

        private SensorsCollection _sensorsCollection;

        /// <summary>
        /// Created on the first call to GetThermalImageExt and reused afterwards.
        /// </summary>
        private ThermalImageExt thermalImageExt;

        #endregion

        #endregion


        #region serialization

        /// <summary>
        /// SaveSnapshot uses this XML to carry the current overlay and settings onto the temporary
        /// copy it builds.
        /// </summary>
        internal virtual XElement Serialize()
        {
            return SerializeThermalImageFile.Serialize(this);
        }

        /// <summary>
        /// Restores settings written by Serialize onto an image that already has its frame loaded.
        /// </summary>
        internal virtual void DeSerialize(XElement xml)
        {
            SerializeThermalImageFile.DeSerialize(this, xml);
        }

        #endregion

        #region baseclass implementation

        /// <summary>
        /// Writes a snapshot in one of two ways. A frame that implements IFrame2 writes itself to a
        /// file stream. Otherwise the raw data is reloaded into a temporary ThermalImage, its
        /// rotation is reapplied, settings are restored from XML, and the copy saves itself. Any
        /// exception, including the argument check, reaches the caller wrapped in ThermalException.
        /// </summary>
        public override void SaveSnapshot(string filename, Bitmap overlay)
        {
            try
            {
                // If WSM6/WSM7, register new style, save's it all 
                if (IrsdkWrapper.Frame is IFrame2)
                {
                    IFrame2 f2 = IrsdkWrapper.Frame as IFrame2;
                    
                    // The ArgumentException is thrown inside the try, so callers receive it as the
                    // inner exception of ThermalException.
                    if (string.IsNullOrEmpty(filename))
                    {
                        throw new ArgumentException(AllResources.PathMustBeValid, "filename");
                    }

                    // A name without an extension gets ".jpg" added, so "shot" becomes "shot.jpg";
                    // "shot.png" is left as it is.
                    if (string.IsNullOrEmpty(Path.GetExtension(filename)))
                        filename = filename + ".jpg";

                    // FileMode.Create truncates an existing file with the same name.
                    using (FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        f2.SaveSnapshot(stream, overlay);
                    }
                    
                    return;
                }

                // The settings are captured from this image before the copy exists, so the copy
                // can take them over after it loads the raw bytes.
                XElement xml = Serialize();

                byte[] safeBytes = GetData();
                // The copy is disposed at the end of the using block, which also unhooks every
                // handler its Initialize attached.
                using (ThermalImage image = new ThermalImage())
                {
                    // Create runs Initialize on the copy, so it gets its own wrapper and helpers
                    // before Load fills the frame.
                    image.Create(IrsdkWrapper.Format.Identity);
                    image.Load(safeBytes);
                    if (Pipeline != null)
                    {
                        // Rotation is reapplied before DeSerialize, so restored overlays land on
                        // the rotated geometry. Rotate returns a rendered bitmap that is only
                        // wanted for its side effect, so it is disposed at once.
                        if (Pipeline.RotateFlip != null)
                        {
                            Bitmap temp = image.Rotate(RotateFlipToInt(Pipeline.RotateFlip.Value));
                            temp.Dispose();
                        }
                    }
                    image.DeSerialize(xml);
                    image.InternalSaveSnapshot(filename, overlay);
                }
            }
            catch (Exception e)
            {
                throw new ThermalException(AllResources.IRIMage_SaveFailed, e);
            }
        }

        /// <summary>
        /// Converts only the three pure rotations into degrees, for example Rotate270FlipNone to
        /// 270. Any other value, including flipped ones, throws InvalidOperationException, which
        /// SaveSnapshot then wraps.
        /// </summary>
        private int RotateFlipToInt(RotateFlipType flip)
        {
            switch (flip)
            {
                case RotateFlipType.Rotate270FlipNone:
                    return 270;

                case RotateFlipType.Rotate180FlipNone:
                    return 180;

                case RotateFlipType.Rotate90FlipNone:
                    return 90;

                default:
                    throw new InvalidOperationException("Rotation value out of range");
            }
        }

        /// <summary>
        /// Detaches every handler that Initialize and the Palette property attached, so child
        /// objects no longer call back into a disposed image. It then disposes fusion and scale,
        /// and calls base.Dispose last.
        /// </summary>
        public void Dispose()
        {

            // TemperatureUnitChanged is this class's own event; Initialize subscribed
            // CurrentTemperature_UnitChanged to it, and that self-subscription is removed here.
            if (TemperatureUnitChanged != null)
            {
                // Unsubscribe the calls to CurrentTemperature_UnitChanged
                TemperatureUnitChanged -= CurrentTemperature_UnitChanged;
            }

            if (_scale != null)
            {
                _scale.MinMaxChanged -= ScaleMinMaxChanged;
            }

            if (_zoom != null)
            {
                _zoom.ZoomChanged -= _zoom_ZoomChanged;
            }

            if (ThermalParameters != null)
            {
                ThermalParameters.ImageParametersChanged -= ThermalParameters_ImageParametersChanged;
            }

            // _fusion is set to null so that a second Dispose call skips this block.
            if (_fusion != null)
            {
                _fusion.ImageFusionParameterChanged -= _fusion_ImageFusionParameterChanged;
                _fusion.Dispose();
                _fusion = null;
            }

            if (Measurements != null)
            {
                Measurements.Added -= Measurements_Added;
                Measurements.Removed -= Measurements_Removed;
            }

            if (_palette != null)
            {
                _palette.Changed -= PaletteChanged;
            }

            if (_isotherms != null)
            {
                // Unsubscribe the calls to CurrentIsotherm_Changed
                _isotherms.Changed -= _isotherms_Changed;
                _isotherms.Added -= _isotherms_Changed;
                _isotherms.Removed -= _isotherms_Changed;
            }
            if (_alarms != null)
            {
                _alarms.Changed -= _alarms_Changed;
                _alarms.Added -= _alarms_Changed;
                _alarms.Removed -= _alarms_Changed;
            }
            // MinMaxChanged was removed in the earlier _scale block; this block removes Changed
            // and then disposes the scale.
            if (_scale != null)
            {
                _scale.Changed -= _scale_Changed;
                _scale.Dispose();
            }

            base.Dispose();
        }

        /// <summary>
        /// Replaces the wrapper and builds every helper around that same wrapper, so all of them
        /// work on one frame. Create and CreateFFF call it before base.Create, so the helpers exist
        /// when the frame loads. Each call builds fresh objects and attaches fresh handlers.
        /// </summary>
        protected virtual void Initialize()
        {
            //initialize wrapper
            IrsdkWrapper = new IrsdkWrapper();
            //initialize information region
            _cameraInformation = new CameraInformation(IrsdkWrapper);

            //initialize radiometric settings
            ThermalParameters = new ImageParameters(IrsdkWrapper);
            // A parameter change first invalidates measurements and then raises an image change
            // (see the handler below).
            ThermalParameters.ImageParametersChanged += ThermalParameters_ImageParametersChanged;

            // Set the units
            TemperatureUnitChanged += CurrentTemperature_UnitChanged;

            // initialize fusion parameter values
            _fusion = new Fusion.Fusion(IrsdkWrapper, this);
            _fusion.ImageFusionParameterChanged += _fusion_ImageFusionParameterChanged;

            //initialize measurement collection
            Measurements = new MeasurementCollection(IrsdkWrapper);
            Measurements.Added += Measurements_Added;
            Measurements.Removed += Measurements_Removed;

            //initialize palettes
            _palettes = new PaletteManager(IrsdkWrapper);

            // Set drawings	
            _isotherms = new IsothermCollection(IrsdkWrapper);
            _isotherms.Changed += _isotherms_Changed;
            _isotherms.Added += _isotherms_Changed;
            _isotherms.Removed += _isotherms_Changed;

            // Alarms receive this image as well as the wrapper; their three events also share one
            // handler.
            _alarms = new AlarmCollection(IrsdkWrapper, this);
            _alarms.Changed += _alarms_Changed;
            _alarms.Added += _alarms_Changed;
            _alarms.Removed += _alarms_Changed;

            //initialize settings zoom
            _zoom = new ZoomSettings(IrsdkWrapper);
            _zoom.ZoomChanged += _zoom_ZoomChanged;

            //initialize image processing settings
            _scale = new Scale(IrsdkWrapper, this);
            _scale.Changed += _scale_Changed;
            _scale.MinMaxChanged += ScaleMinMaxChanged;
            _imageProcessing = new ImageProcessing.ImageProcessing(IrsdkWrapper, this);
            _magicWand = new MagicWand(this.IrsdkWrapper, this);
            // Resetting the count to 0 makes the next render merge any ThermalPipeline filters
            // into the new pipeline.
            _pipelineCount = 0;

            Trigger = new TriggerData(IrsdkWrapper);

            Histogram = new Histogram(IrsdkWrapper);

            _sensorsCollection = new SensorsCollection(IrsdkWrapper);
        }

        /// <summary>
        /// This handler and the five below forward a change in a child object to OnChanged with a
        /// new ImageChangedEventArgs, so subscribers see one image-level change notice whatever the
        /// source.
        /// </summary>
        private void Measurements_Removed(object sender, MeasurementEventArgs e)
        {
            OnChanged(new ImageChangedEventArgs());
        }

        private void Measurements_Added(object sender, MeasurementEventArgs e)
        {
            OnChanged(new ImageChangedEventArgs());
        }

        private void _scale_Changed(object sender, ScaleChangedEventArgs e)
        {
            OnChanged(new ImageChangedEventArgs());
        }

        private void _alarms_Changed(object sender, AlarmEventArgs e)
        {
            OnChanged(new ImageChangedEventArgs());
        }

        private void _isotherms_Changed(object sender, IsothermEventArgs e)
        {
            OnChanged(new ImageChangedEventArgs());
        }

        private void _zoom_ZoomChanged(object sender, EventArgs e)
        {
            OnChanged(new ImageChangedEventArgs());
        }

        /// <summary>
        /// Points Fusion at _fusion only when the frame implements IFusion and reports IsValid, and
        /// sets it to null otherwise. When there is no frame, Fusion keeps its previous value.
        /// </summary>
        protected void SetupFusion()
        {
            if (IrsdkWrapper.Frame != null)
            {
                if (IrsdkWrapper.Frame is IFusion fusionInformation && fusionInformation.IsValid)
                {
                    this.Fusion = this._fusion;
                }
                else
                {
                    this.Fusion = null;
                }
            }
        }

        private void _fusion_ImageFusionParameterChanged(object sender, ImageFusionParametersChangedEventArgs e)
        {
            OnChanged(new ImageChangedEventArgs());
        }

        /// <summary>
        /// Measurements are invalidated before the change is raised, so listeners that read them
        /// get values computed with the new parameters.
        /// </summary>
        private void ThermalParameters_ImageParametersChanged(object sender, ImageParametersChangedEventArgs e)
        {
            Measurements.Invalidate();
            OnChanged(new ImageChangedEventArgs());
        }

        /// <summary>
        /// Order matters: Initialize must run before base.Create so the helpers exist while the
        /// frame loads. The ColorDistribution setter then needs a frame that implements IScale,
        /// otherwise it throws InvalidOperationException.
        /// </summary>
        public override bool Create(string formatId, bool loadAll = true)
        {
            Initialize();

            bool ret = base.Create(formatId, loadAll);

            // Default we set to use histogram color distribution
            ColorDistribution = ColorDistribution.HistogramEqualization;

            return ret;
        }

        /// <summary>
        /// Same steps as Create, but with a fixed format identifier and loadAll set to true.
        /// </summary>
        public bool CreateFFF()
        {
            Initialize();

            bool ret = base.Create("2BCCDA76-3A41-48ec-99D4-C3289324D535;IR;FFF", true);

            // Default we set to use histogram color distribution
            ColorDistribution = ColorDistribution.HistogramEqualization;

            return ret;
        }


        #endregion


        #region saving jpeg parts

        /// <summary>
        /// Returns the stored thumbnail if there is one. Otherwise it returns a freshly rendered
        /// Image bitmap, which the caller owns and must dispose.
        /// </summary>
        protected Bitmap JpegImage
        {
            get => _thumbnail == null ? Image : _thumbnail;
            set
            {
                if (_thumbnail != null && _thumbnail != value)
                {
                    _thumbnail.Dispose();
                }
                _thumbnail = value;
            }
        }

        /// <summary>
        /// The overlay is disposed here only when it was rendered on demand. A stored thumbnail
        /// stays alive because this object still owns it through _thumbnail.
        /// </summary>
        public void SaveSnapshot(string filename)
        {
            Bitmap overlay = JpegImage;
            bool overlayIsUserOwned = (overlay != _thumbnail);
            try
            {
                SaveSnapshot(filename, overlay);
            }
            finally
            {
                if (overlayIsUserOwned)
                    overlay.Dispose();
            }
        }

        #endregion


        #region radiometry functions

        /// <summary>
        /// The location is given in displayed, possibly rotated, coordinates and is mapped back to
        /// the unrotated frame before the radiometric lookup.
        /// </summary>
        public ThermalValue GetValueAt(Point location)
        {
            var value = IrsdkWrapper.RadioMetric.GetValue(GetRotatePosition(location));
            return new ThermalValue(value);
        }

        /// <summary>
        /// Goes the other way from GetValueFromSignal: it turns an output value in the current unit
        /// into the raw signal.
        /// </summary>
        public int GetSignalFromOutput(double value)
        {
            return IrsdkWrapper.RadioMetric.ExtrapSignalFromOutput(value);
        }

        /// <summary>
        /// Maps a point in the rotated view back to unrotated frame coordinates using OriginalSize.
        /// For a 320x240 frame and the displayed point (10,5): Rotate90 gives (5,229), Rotate180
        /// gives (309,234), and Rotate270 gives (314,10). Math.Abs keeps coordinates non-negative
        /// even for points outside the frame.
        /// </summary>
        private Point GetRotatePosition(Point ptOrigin)
        {
            if (_RotationAngle == null)
                return ptOrigin;

            switch (_RotationAngle.Value)
            {
                case RotateFlipType.Rotate90FlipNone:
                    Rectangle rectcor90 = new Rectangle(0, 0, OriginalSize.Width, OriginalSize.Height);
                    int tempX90 = ptOrigin.X;
                    int tempY90 = ptOrigin.Y;
                    ptOrigin = new Point(tempY90, Math.Abs(OriginalSize.Height - 1 - tempX90));
                    break;
                case RotateFlipType.Rotate180FlipNone:
                    Rectangle rectcor180 = new Rectangle(0, 0, OriginalSize.Width, OriginalSize.Height);
                    int tempX180 = ptOrigin.X;
                    int tempY180 = ptOrigin.Y;
                    ptOrigin = new Point(Math.Abs(OriginalSize.Width - 1 - tempX180),
                        Math.Abs(OriginalSize.Height - 1 - tempY180));
                    break;
                case RotateFlipType.Rotate270FlipNone:
                    Rectangle rectcor270 = new Rectangle(0, 0, OriginalSize.Width, OriginalSize.Height);
                    int tempX270 = ptOrigin.X;
                    int tempY270 = ptOrigin.Y;
                    ptOrigin = new Point(Math.Abs(OriginalSize.Width - 1 - tempY270), tempX270);
                    break;
                default:
                    // Only the three pure rotations can reach this switch, because a null angle
                    // has already returned; any other value throws.
                    throw new InvalidOperationException("Rotation value out of range");
            }

            return ptOrigin;
        }

        public double GetValueFromSignal(int signal)
        {
            return IrsdkWrapper.RadioMetric.ExtrapOutputFromSignal(signal);
        }

        /// <summary>
        /// Unlike GetValueAt, these points go to the radiometric layer as given, with no mapping
        /// for rotation.
        /// </summary>
        public double[] GetValues(Point[] points)
        {
            return IrsdkWrapper.RadioMetric.GetValues(points);
        }

        public double[] GetValues(Rectangle rectangle)
        {
            return IrsdkWrapper.RadioMetric.GetValues(rectangle);
        }

        /// <summary>
        /// Gets the values at a specific rectangle
        /// Recomended for speed
        /// </summary>
        /// <param name="rectangle">the area of intrest</param>
        /// <param name="data">the variable where the data is stored</param>
        public void GetValues(Rectangle rectangle, ref double[] data)
        {
            // RadioMetric3 is null for formats without the by-reference read, and then the method
            // throws NotImplementedException instead of falling back.
            IRadiometric3 radiometric = IrsdkWrapper.RadioMetric3;
            if (radiometric == null)
                throw new NotImplementedException("Get values by ref is not implemented by the selected image format.");
            radiometric.GetValues(ref data, rectangle);
        }

        /// <summary>
        /// Both temperatures are taken in the current display unit and converted to kelvin before
        /// EmissCalc sees them.
        /// </summary>
        public double GetEmissivityFromValue(double temperatureMeasured, double actualTemperature)
        {
            return IrsdkWrapper.RadioMetric.EmissCalc(ConvertCurrentTempUnitToKelvin(temperatureMeasured),
                ConvertCurrentTempUnitToKelvin(actualTemperature));
        }

        /// <summary>
        /// The measured temperature is read through GetValueAt, so (x,y) is given in rotated
        /// display coordinates.
        /// </summary>
        public double GetEmissivityFromValue(int x, int y, double actualTemperature)
        {
            ThermalValue val = this.GetValueAt(new Point(x, y));
            return IrsdkWrapper.RadioMetric.EmissCalc(ConvertCurrentTempUnitToKelvin(val.Value),
                ConvertCurrentTempUnitToKelvin(actualTemperature));
        }

        /// <summary>
        /// Converts a value in the current unit to kelvin: 20 °C gives 293.15 K, and 68 °F gives
        /// (68+459.67)/1.8 = 293.15 K. Any unit other than Celsius or Fahrenheit throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private double ConvertCurrentTempUnitToKelvin(double value)
        {
            switch (TemperatureUnit)
            {
                case TemperatureUnit.Celsius:
                    return value + 273.15;
                case TemperatureUnit.Fahrenheit:
                    return (value + 459.67) / 1.8;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Emissivity must lie in [0,1] and the temperature, once in kelvin, in [0,65000];
        /// otherwise ArgumentOutOfRangeException is thrown. The kelvin result from
        /// CalcTempFromEmiss is converted back to the current unit.
        /// </summary>
        public double GetValueFromEmissivity(double emissivity, double temperature)
        {
            if (emissivity > 1.0 || emissivity < 0.0)
                throw new ArgumentOutOfRangeException();
            if (ConvertCurrentTempUnitToKelvin(temperature) > 65000 ||
                ConvertCurrentTempUnitToKelvin(temperature) < 0.0)
                throw new ArgumentOutOfRangeException();
            return
                ConvertKelvinToCurrentTempUnit(IrsdkWrapper.RadioMetric.CalcTempFromEmiss(emissivity, ConvertCurrentTempUnitToKelvin(temperature)));
        }

        /// <summary>
        /// Reverses the conversion above: 293.15 K gives 20 °C, and 293.15×1.8−459.67 gives 68 °F.
        /// </summary>
        private double ConvertKelvinToCurrentTempUnit(double value)
        {
            switch (TemperatureUnit)
            {
                case TemperatureUnit.Celsius:
                    return value - 273.15;
                case TemperatureUnit.Fahrenheit:
                    return value * 1.8 - 459.67;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns 0.0 when the frame has no radiometric data and NaN when any step throws. Without
        /// IRadiometric2 the result is just the emissivity in use. With it, all three radiation
        /// values are converted from the output unit to RadianceSignal before the
        /// reference-radiation calculation. The result is rounded to three decimals.
        /// </summary>
        public double CalculateEmissivity(double radiationMeasured, double? emissivityMeasured, double radiationKnown,
            double radiationReflected)
        {
            IRadiometricData data = IrsdkWrapper.RadioMetricData;
            //Note: In case of IModality2 null return for the property IrsdkWrapper.RadionMetricData -> "cast" to IModality
            if (data == null)
                return 0.0;
            try
            {
                // A null emissivityMeasured falls back to the frame's emissivity. For example, a
                // frame value of 0.95 with no IRadiometric2 returns 0.95.
                double emiss = !emissivityMeasured.HasValue ? data.Emissivity : emissivityMeasured.Value;
                double result = emiss;

                if (data is IRadiometric2 data2)
                {
                    result = EmissivityCalculator.CalculateEmissivityFromReferenceRadiation(
                            data2.ConvertIRValue(
                            data2.OutputUnit, radiationMeasured, OutputUnit.RadianceSignal),
                            emissivityMeasured ?? data.Emissivity, data2.ConvertIRValue(data2.OutputUnit, radiationKnown,
                            OutputUnit.RadianceSignal),
                            data2.ConvertIRValue(data2.OutputUnit, radiationReflected, OutputUnit.RadianceSignal));
                }
                // Rounding to three places turns, for example, 0.95437 into 0.954.
                return Math.Round(result, 3);
            }
            catch (Exception)
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// The signal limits and precision below are read directly from the radiometric interface
        /// on each access.
        /// </summary>
        public int OverflowSignalValue => IrsdkWrapper.RadioMetric.Overflow;

        public int UnderflowSignalValue => IrsdkWrapper.RadioMetric.Underflow;

        public int MinSignalValue => IrsdkWrapper.RadioMetric.Min;

        public int MaxSignalValue => IrsdkWrapper.RadioMetric.Max;

        public int Precision => IrsdkWrapper.RadioMetric.Precision;

        #endregion

        #region Image processing

        public ZoomSettings Zoom => _zoom;



        /// <summary>
        /// Maps the frame's core distribution enum to the public enum. It throws
        /// InvalidOperationException when there is no wrapper or frame, or when the frame lacks
        /// IScale. It throws ArgumentOutOfRangeException for a core value that has no mapping.
        /// </summary>
        public ColorDistribution ColorDistribution
        {
            get
            {
                if (IrsdkWrapper != null && IrsdkWrapper.Frame != null)
                {
                    if (IrsdkWrapper.Frame is IScale scale)
                    {
                        switch (scale.ColorDistribution)
                        {
                            case Cronos.IR.ColorDistribution.TemperatureLinear:
                                return ColorDistribution.TemperatureLinear;
                            case Cronos.IR.ColorDistribution.HistogramEqualization:
                                return ColorDistribution.HistogramEqualization;
                            case Cronos.IR.ColorDistribution.SignalLinear:
                                return ColorDistribution.SignalLinear;
                            case Cronos.IR.ColorDistribution.DigitalDetailEnhancement:
                                return ColorDistribution.DigitalDetailEnhancement;
                            case Cronos.IR.ColorDistribution.ADE:
                                return ColorDistribution.Ade;
                            case Cronos.IR.ColorDistribution.Entropy:
                                return ColorDistribution.Entropy;
                            case Cronos.IR.ColorDistribution.PlateauHistogramEqualisation:
                                return ColorDistribution.PlateauHistogramEq;
                            case Cronos.IR.ColorDistribution.GuidedFilterDDE:
                                return ColorDistribution.GuidedFilterDDE;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                }
                throw new InvalidOperationException("ColorDistribution");
            }
            set
            {
                // The guard only checks IScale. SetColorDistribution acts only on IScale3, so a
                // frame with only IScale still gets a changed event here but no new setting.
                if (IrsdkWrapper != null && IrsdkWrapper.Frame != null && IrsdkWrapper.Frame is IScale)
                {
                    SetColorDistribution(value);	
                    RaiseChangedEvent();
                }
                else
                {
                    throw new InvalidOperationException("ColorDistribution");
                }
            }
        }

        /// <summary>
        /// Writes the distribution to the frame's IScale3 and rebuilds the colorization stage of
        /// Pipeline. The four linear and DDE modes replace only the colorization filter. The four
        /// automatic-gain modes clear the whole pipeline and add one AgcColorizationFilter. When
        /// Fusion is set but not in ThermalOnly mode, only the frame setting changes here.
        /// </summary>
        protected void SetColorDistribution(ColorDistribution value)
        {
            if (!(IrsdkWrapper.Frame is IScale3 scale))
                return;

            switch (value)
            {
                case ColorDistribution.TemperatureLinear:
                    scale.ColorDistribution = Cronos.IR.ColorDistribution.TemperatureLinear;
                    // In the ThermalOnly branch Pipeline is used without a null check, so it must
                    // already exist; the non-fusion branch below creates one if needed.
                    if (Fusion != null)
                    {
                        if (Fusion.Mode is ThermalOnly)
                        {
                            IColorizationFilter thermalColorFilter = Pipeline.GetColorizationFilter(); //find current colorizationfilter
                            Pipeline.Remove(thermalColorFilter); // remove temperatur colorizationfilter from thermalpipeline
                            Pipeline.Add(new TemperatureLinearColorizationFilter());
                        }
                        else
                        {
                            // do nothing because fusion pipeline is updated by the time loop
                        }
                    }
                    else
                    {
                        // Without fusion, an existing pipeline loses its current colorization
                        // filter, or a new empty pipeline is created, before the new filter is
                        // added.
                        if (Pipeline != null)
                        {
                            IColorizationFilter thermalColorFilter = Pipeline.GetColorizationFilter(); //find current colorizationfilter
                            Pipeline.Remove(thermalColorFilter); // remove temperatur colorizationfilter from thermalpipeline
                        }
                        else 
                        {
                            //if there is no on go then create a new one
                            Pipeline = new Pipeline();
                        }
                        Pipeline.Add(new TemperatureLinearColorizationFilter());
                    }
                    break;
                // Same steps as the temperature-linear case, but the histogram-equalization filter
                // is installed.
                case ColorDistribution.HistogramEqualization:
                    scale.ColorDistribution = Cronos.IR.ColorDistribution.HistogramEqualization;
                    if (Fusion != null)
                    {
                        if (Fusion.Mode is ThermalOnly)
                        {
                            IColorizationFilter thermalColorFilter = Pipeline.GetColorizationFilter(); //find current colorizationfilter
                            Pipeline.Remove(thermalColorFilter); // remove histogram colorizationfilter from thermalpipeline
                            Pipeline.Add(new HistogramEqualizationColorizationFilter());
                        }
                        else
                        {
                            // do nothing because fusion pipeline is updated by the time loop
                        }
                    }
                    else
                    {
                        if (Pipeline != null)
                        {
                            IColorizationFilter thermalColorFilter = Pipeline.GetColorizationFilter(); //find current colorizationfilter
                            Pipeline.Remove(thermalColorFilter); // remove temperatur colorizationfilter from thermalpipeline
                        }
                        else 
                        {
                            //if there is no on go then create a new one
                            Pipeline = new Pipeline();
                        }
                        Pipeline.Add(new HistogramEqualizationColorizationFilter());
                    }
                    break;
                // Same steps again, with the signal-linear colorization filter.
                case ColorDistribution.SignalLinear:
                    scale.ColorDistribution = Cronos.IR.ColorDistribution.SignalLinear;
                    if (Fusion != null)
                    {
                        if (Fusion.Mode is ThermalOnly)
                        {
                            IColorizationFilter thermalColorFilter = Pipeline.GetColorizationFilter(); //find current colorizationfilter
                            Pipeline.Remove(thermalColorFilter); // remove signallinear colorizationfilter from thermalpipeline
                            Pipeline.Add(new SignalLinearColorizationFilter());
                        }
                        else
                        {
                            // do nothing because fusion pipeline is updated by the time loop
                        }
                    }
                    else
                    {
                        if (Pipeline != null)
                        {
                            IColorizationFilter thermalColorFilter = Pipeline.GetColorizationFilter(); //find current colorizationfilter
                            Pipeline.Remove(thermalColorFilter); // remove temperatur colorizationfilter from thermalpipeline
                        }
                        else 
                        {
                            //if there is no on go then create a new one
                            Pipeline = new Pipeline();
                        }
                        Pipeline.Add(new SignalLinearColorizationFilter());
                    }
                    break;
                // Same steps again, with the DDE colorization filter, for both the ThermalOnly
                // fusion branch and the non-fusion branch.
                case ColorDistribution.DigitalDetailEnhancement:
                    scale.ColorDistribution = Cronos.IR.ColorDistribution.DigitalDetailEnhancement;
                    if (Fusion != null)
                    {
                        if (Fusion.Mode is ThermalOnly)
                        {
                            IColorizationFilter thermalColorFilter = Pipeline.GetColorizationFilter(); //find current colorizationfilter
                            Pipeline.Remove(thermalColorFilter); // remove digitaldetailenhancement colorizationfilter from thermalpipeline
                            Pipeline.Add(new DDEColorizationFilter());
                        }
                        else
                        {
                            // do nothing because fusion pipeline is updated by the time loop
                        }
                    }
                    else
                    {
                        if (Pipeline != null)
                        {
                            IColorizationFilter thermalColorFilter = Pipeline.GetColorizationFilter(); //find current colorizationfilter
                            Pipeline.Remove(thermalColorFilter); // remove temperatur colorizationfilter from thermalpipeline
                        }
                        else 
                        {
                            //if there is no on go then create a new one
                            Pipeline = new Pipeline();
                        }
                        Pipeline.Add(new DDEColorizationFilter());
                    }
                    break;
                // Four modes share one branch: the nested ifs pick the matching core enum, and
                // then the pipeline is rebuilt the same way for all four.
                case ColorDistribution.Ade:
                case ColorDistribution.Entropy:
                case ColorDistribution.PlateauHistogramEq:
                case ColorDistribution.GuidedFilterDDE:
                    if (value == ColorDistribution.Ade)
                        scale.ColorDistribution = Cronos.IR.ColorDistribution.ADE;
                    else if (value == ColorDistribution.Entropy)
                        scale.ColorDistribution = Cronos.IR.ColorDistribution.Entropy;
                    else if (value == ColorDistribution.PlateauHistogramEq)
                        scale.ColorDistribution = Cronos.IR.ColorDistribution.PlateauHistogramEqualisation;
                    else if (value == ColorDistribution.GuidedFilterDDE)
                        scale.ColorDistribution = Cronos.IR.ColorDistribution.GuidedFilterDDE;
                    if (Pipeline == null)
                        Pipeline = new Pipeline();

                    // Clear removes every filter, not only the colorization one. _pipelineCount is
                    // not reset here, so the render paths re-merge ThermalPipeline filters only if
                    // its count later changes.
                    Pipeline.Clear();
                    // The filter is built from scale.ColorDistribution, which was just set above,
                    // and copies the frame's current distribution settings.
                    var agcColorizationFilter = new AgcColorizationFilter(scale.ColorDistribution);
                    agcColorizationFilter.ColorDistributionSettings = scale.ColorDistributionSettings;
                    Pipeline.Add( agcColorizationFilter);
                    break;
                default: throw new ArgumentOutOfRangeException("value");
            }
        }

        /// <summary>
        /// Needs a frame that implements IScale3; otherwise both get and set throw
        /// InvalidOperationException. The setter updates the pipeline filter first, then the frame,
        /// then raises a change.
        /// </summary>
        private ColorDistributionSettings ColorDistributionSettings
        {
            get
            {
                if (IrsdkWrapper != null && IrsdkWrapper.Frame != null)
                {
                    if (IrsdkWrapper.Frame is IScale3 scale)
                    {
                        return scale.ColorDistributionSettings;
                    }
                }
                throw new InvalidOperationException("ColorDistributionSettings");
            }
            set
            {
                if (IrsdkWrapper != null && IrsdkWrapper.Frame != null && IrsdkWrapper.Frame is IScale3)
                {
                    SetColorDistributionSettings(value);
                    IScale3 scale = IrsdkWrapper.Frame as IScale3;
                    if (scale != null)
                    {
                        scale.ColorDistributionSettings = value;
                    }
                    RaiseChangedEvent();
                }
                else
                {
                    throw new InvalidOperationException("ColorDistributionSettings");
                }
            }
        }

        /// <summary>
        /// Only a colorization filter that implements IColorizationFilter2 takes the settings; any
        /// other filter is left unchanged. Pipeline must not be null.
        /// </summary>
        protected void SetColorDistributionSettings(ColorDistributionSettings value)
        {
            if (Pipeline.GetColorizationFilter() is IColorizationFilter2 filter)
            {
                filter.ColorDistributionSettings = value;
            }
        }

        #endregion

        #region ThermalMeasurements

        /// <summary>
        /// Created on first access with the wrapper at that time; later reads return the same
        /// instance.
        /// </summary>
        public Calculator ThermalMeasurements
        {
            get { return calculator ?? (calculator = new Calculator(IrsdkWrapper)); }
        }

        #endregion

        #region Statistics

        /// <summary>
        /// Computes statistics over the whole frame, shifted by any zoom and pan found in the frame
        /// metadata. For frames rotated 90 or 270 degrees it uses swapped dimensions and swaps X
        /// and Y of the hot and cold spots. A frame without IRadiometric yields an empty
        /// ImageStatistics.
        /// </summary>
        public ImageStatistics Statistics
        {
            get
            {
                ImageStatistics result = new ImageStatistics();

                IRadiometric radiometric = null;
                if (IrsdkWrapper.Frame != null)
                    radiometric = IrsdkWrapper.Frame as IRadiometric;
                if (radiometric != null)
                {
                    Rectangle area;

                    //if is rotation, make sure that width and height is different or we can use class GetZoomPositionRotate
                    if (this.IrsdkWrapper.Frame is IRotate rotate)
                    {
                        //if rotation is 90' or 270'
                        if (rotate.Rotation == 90 || rotate.Rotation == 270)
                        {
                            //use a another function
                            area = GetZoomPositionRotate(new Rectangle(0, 0, this.IrsdkWrapper.Frame.Height, this.IrsdkWrapper.Frame.Width), this.IrsdkWrapper.Frame);
                            StatisticsValues results = radiometric.GetStatistics(area);
                            //but we need to adjust the cold and hot spot because XY are reverted
                            //hotspot
                            Point tempPoint = results.HotSpot;
                            tempPoint.X = results.HotSpot.Y;
                            tempPoint.Y = results.HotSpot.X;
                            results.HotSpot = tempPoint;
                            //hclodspot
                            tempPoint = results.HotSpot;
                            tempPoint.X = results.ColdSpot.Y;
                            tempPoint.Y = results.ColdSpot.X;
                            results.ColdSpot = tempPoint;

                            //fill the stats
                            result.Average = new ThermalValue(results.Avg);
                            result.Max = new ThermalValue(results.Max);
                            result.Min = new ThermalValue(results.Min);
                            result.StandardDeviation = new ThermalValue(results.StdDev);
                            result.HotSpot = results.HotSpot;
                            result.ColdSpot = results.ColdSpot;
                            return result;
                        }
                    }
                    //if not rotation or rotation of 0, 180
                    area = GetZoomPosition(new Rectangle(0, 0, this.IrsdkWrapper.Frame.Width, this.IrsdkWrapper.Frame.Height), this.IrsdkWrapper.Frame);
                    StatisticsValues statistics = radiometric.GetStatistics(area);

                    //fill the stats
                    result.Average = new ThermalValue(statistics.Avg);
                    result.Max = new ThermalValue(statistics.Max);
                    result.Min = new ThermalValue(statistics.Min);
                    result.StandardDeviation = new ThermalValue(statistics.StdDev);
                    result.HotSpot = statistics.HotSpot;
                    result.ColdSpot = statistics.ColdSpot;
                }
                return result;
            }
        }

        /// <summary>
        /// Shifts the full-frame rectangle by the zoom and pan offsets, keeping the frame size. For
        /// width 320, zoom 2 and panX 10: calcWidth = 320 and startX = 320−160+10 = 170. Any
        /// exception is swallowed and the input rectangle is returned unchanged.
        /// </summary>
        protected Rectangle GetZoomPosition(Rectangle rectPos, IFrame frame)
        {
            if (frame == null)
                throw new InvalidOperationException("Frame is null");
            Rectangle retVal = new Rectangle(rectPos.Location, rectPos.Size);
            try
            {
                float fZoomFactor;
                short sPanX;
                short sPanY;
                GetZoomAndPan(out fZoomFactor, out sPanX, out sPanY, frame);

                IPixels pframe = frame;

                int calcWidth = (int)System.Math.Round((pframe.Width * fZoomFactor) / 2f);
                int calcHeight = (int)System.Math.Round((pframe.Height * fZoomFactor) / 2f);

                int startX = calcWidth - (int)System.Math.Round((pframe.Width / 2f)) + sPanX;
                int startY = calcHeight - (int)System.Math.Round((pframe.Height / 2f)) + sPanY;

                var zoomPos = new Point(rectPos.Location.X + startX, rectPos.Location.Y + startY);
                retVal = new Rectangle(zoomPos, new Size(pframe.Width, pframe.Height));
            }
            catch (Exception)
            {
                //sink
            }
            return retVal;
        }

        /// <summary>
        /// Rotated form of GetZoomPosition: width and height swap, panY drives X, and panX is
        /// subtracted from Y. For a 320x240 frame with zoom 2, panX 10 and panY 4, startX =
        /// 240−120+4 = 124 and startY = 320−160−10 = 150. Unlike GetZoomPosition, a failure throws
        /// InvalidOperationException.
        /// </summary>
        protected Rectangle GetZoomPositionRotate(Rectangle rectPos, IFrame frame)
        {
            if (frame == null)
                throw new InvalidOperationException("Frame is null");
            Rectangle retVal = new Rectangle(rectPos.Location, rectPos.Size);
            try
            {
                float fZoomFactor;
                short sPanX;
                short sPanY;
                GetZoomAndPan(out fZoomFactor, out sPanX, out sPanY, frame);

                IPixels pframe = frame;

                int calcWidth = (int)System.Math.Round((pframe.Height * fZoomFactor) / 2f);
                int calcHeight = (int)System.Math.Round((pframe.Width * fZoomFactor) / 2f);

                int startX = calcWidth - (int)System.Math.Round((pframe.Height / 2f)) + sPanY;
                int startY = calcHeight - (int)System.Math.Round((pframe.Width / 2f)) - sPanX;

                var zoomPos = new Point(rectPos.Location.X + startX, rectPos.Location.Y + startY);
                retVal = new Rectangle(zoomPos, new Size(pframe.Height, pframe.Width));
            }
            catch
            {
                throw new InvalidOperationException("Zoom failed");
            }
            return retVal;
        }

        /// <summary>
        /// Defaults to zoom 1 and pan 0, and reads the attributes only when ZoomActive parses as
        /// true. The zoom factor is parsed with the invariant culture, while the pans are parsed as
        /// Int16 with the current culture. Any failure, including a null frame thrown inside the
        /// try, resets all three outputs so no partial values leak out.
        /// </summary>
        protected void GetZoomAndPan(out float zoomFactor, out short panX, out short panY, IFrame frame)
        {
            try
            {
                if (frame == null)
                    throw new InvalidOperationException("Frame is null");

                XElement xmlDoc = frame.MetaData();
                zoomFactor = 1.0f;
                panX = 0;
                panY = 0;
                if (xmlDoc != null)
                {
                    XAttribute zoomActive = xmlDoc.Attribute(XNames.ZoomActiveAttributeXName);
                    if (zoomActive != null && Boolean.Parse(zoomActive.Value))
                    {
                        XAttribute zoomFactorAttribute = xmlDoc.Attribute(XNames.ZoomFactorAttributeXName);
                        if (zoomFactorAttribute != null)
                            zoomFactor = float.Parse(zoomFactorAttribute.Value, NumberFormatInfo.InvariantInfo);

                        XAttribute panXAttribute = xmlDoc.Attribute(XNames.PanXAttributeXName);
                        if (panXAttribute != null)
                            panX = Int16.Parse(panXAttribute.Value);

                        XAttribute panYAttribute = xmlDoc.Attribute(XNames.PanYAttributeXName);
                        if (panYAttribute != null)
                            panY = Int16.Parse(panYAttribute.Value);
                    }
                }
            }
            catch (Exception)
            {
                zoomFactor = 1.0f;
                panX = 0;
                panY = 0;
            }
        }

        #endregion

        #region Events

        public event EventHandler<TemperatureUnitEventArgs> TemperatureUnitChanged;

        /// <summary>
        /// Acts only when the unit really changes. Measurements and scale are invalidated because
        /// their cached values are in the old unit, and fusion settings are reloaded for the same
        /// reason.
        /// </summary>
        protected virtual void CurrentTemperature_UnitChanged(object sender, TemperatureUnitEventArgs e)
        {
            // Update the measurements if the unit has been changed
            if (e.NewUnit != e.OldUnit)
            {
                Measurements.Invalidate();
                _scale.Invalidate();

                if (Fusion != null)
                {
                    Fusion.LoadFusionSettingsFromImage();
                }
            }
        }

        /// <summary>
        /// Does nothing while IsSilent is set. Otherwise sensors are reloaded before subscribers
        /// are told, so handlers see sensor values in the new unit. This overload is separate from
        /// the ImageChangedEventArgs calls used elsewhere.
        /// </summary>
        internal virtual void OnChanged(TemperatureUnitEventArgs e)
        {
            if (IsSilent)
                return;

            if (this.SensorsCollection != null)
                this.SensorsCollection.LoadFromImage();

            // Check for subscribers.
            TemperatureUnitChanged?.Invoke(this, e);
        }

        #endregion

        /// <summary>
        /// Invalidates measurements and scale before the base raises the event, so listeners read
        /// recalculated values. Measurements and _scale must exist, so Initialize has to have run
        /// first.
        /// </summary>
        protected override void RaiseChangedEvent()
        {
            Measurements.Invalidate();
            _scale.Invalidate();
            base.RaiseChangedEvent();
        }

        #region members and properties

        /// <summary>
        /// This handler and ScaleMinMaxChanged pass the shared Empty instance instead of allocating
        /// new event args.
        /// </summary>
        private void PaletteChanged(object sender, Palettes.PaletteChangedEventArgs e)
        {
            ImageChangedEventArgs empty = ImageChangedEventArgs.Empty;
            OnChanged(empty);
        }

        private void ScaleMinMaxChanged(object sender, ScaleChangedEventArgs e)
        {
            ImageChangedEventArgs empty = ImageChangedEventArgs.Empty;
            OnChanged(empty);
        }

        public ImageParameters ThermalParameters { get; protected set; }

        /// <summary>
        /// Reports Celsius when the frame has no radiometric interface, and in that case the setter
        /// does nothing. A real change writes the new unit to the frame and then raises
        /// TemperatureUnitChanged through OnChanged, which reaches CurrentTemperature_UnitChanged.
        /// </summary>
        public TemperatureUnit TemperatureUnit
        {
            get
            {
                if (IrsdkWrapper.RadioMetric != null)
                    return TemperatureConverter.ConvertFromAdapter(IrsdkWrapper.RadioMetric.OutputUnit);
                return TemperatureUnit.Celsius;
            }
            set
            {
                if (IrsdkWrapper.RadioMetric != null)
                {
                    TemperatureUnit oldValue = TemperatureConverter.ConvertFromAdapter(IrsdkWrapper.RadioMetric.OutputUnit);
                    
                    if (oldValue != value)
                    {
                        // Change the unit
                        IrsdkWrapper.RadioMetric.OutputUnit = TemperatureConverter.ConverToAdapter(value);
                        TemperatureUnitEventArgs e = new TemperatureUnitEventArgs(value, oldValue);
                        OnChanged(e);
                    }
                }
            }
        }

        /// <summary>
        /// Passes straight through to the wrapper with no change event, unlike TemperatureUnit.
        /// </summary>
        public DistanceUnit DistanceUnit
        {
            get
            {
                return IrsdkWrapper.DistanceUnit;
            }
            set
            {
                IrsdkWrapper.DistanceUnit = value;
            }
        }

        internal MagicWand MagicWand
        {
            get { return _magicWand; }
        }

        /// <summary>
        /// LoadImage replaces this through the internal setter after each load.
        /// </summary>
        public CameraInformation CameraInformation
        {
            get { return _cameraInformation; }
            internal set { _cameraInformation = value; }
        }

        public Histogram Histogram { get; private set; }

        public MeasurementCollection Measurements { get; private set; }

        public TriggerData Trigger { get; private set; }

        public Scale Scale
        {
            get { return _scale; }
            protected internal set { _scale = value; }
        }

        public PaletteManager PaletteManager
        {
            get
            {
                return _palettes;
            }
        }

        /// <summary>
        /// The getter creates the palette on first use. The setter copies value's palette into the
        /// frame only when the frame implements IPalette and keeps the existing _palette object
        /// instead of storing value. A null value throws NullReferenceException when the frame is
        /// an IPalette. With an IPalette frame, two change notices can result: the direct
        /// PaletteChanged call and then _palette's own Changed event.
        /// </summary>
        public Palette Palette
        {
            get
            {
                if (_palette == null)
                {
                    _palette = new Palette(this.IrsdkWrapper);
                    _palette.Changed += PaletteChanged;
                }
                return _palette;
            }
            set
            {
                if (_palette == null)
                {
                    _palette = new Palette(this.IrsdkWrapper);
                    _palette.Changed += PaletteChanged;
                }
                IPalette palette = IrsdkWrapper.Frame as IPalette;
                if (palette != null)
                {
                    palette.Set(value.GetPalette());
                    PaletteChanged(this, new Palettes.PaletteChangedEventArgs());
                }
                _palette?.RaiseChangedEvent();
            }
        }

        public IsothermCollection Isotherms
        {
            get { return _isotherms; }
        }

        public AlarmCollection Alarms
        {
            get { return _alarms; }
        }

        /// <summary>
        /// SetupFusion assigns this: it is either _fusion or null. Rendering switches to the fusion
        /// pipeline only while it is non-null and valid.
        /// </summary>
        public Fusion.Fusion Fusion { get; protected set; }
        #endregion

        #region Rendering

        /// <summary>
        /// Renders into caller-supplied pixels. It switches to the fusion pipeline when fusion is
        /// valid, merges ThermalPipeline filters when their count changed, puts the first
        /// ThermalColorizationPipeline filter in place of the current colorization filter, and runs
        /// the pipeline on the frame. Any failure becomes InvalidOperationException, and the output
        /// is detached in finally.
        /// </summary>
        public override void RenderTo(Interfaces.IPixels imagePixels)
        {
            PixelAdapter converterPixels = new PixelAdapter(imagePixels);
            try
            {
                if (Fusion != null)
                {
                    if (Fusion.IsValid)
                    {
                        // Once assigned, Pipeline stays the fusion pipeline after this call as
                        // well.
                        Pipeline = Fusion.Pipeline;
                    }
                }

                Pipeline.AttachOutputImage(converterPixels);

                IFrame frame = IrsdkWrapper.Frame;

                // Example: two filters were merged before and the user adds a third. Count 3
                // differs from 2, so all three are added through AddtoPipline and 3 is stored.
                if (_pipelineCount != ThermalPipeline.Count)
                {
                    List<IFilter> filters = new List<IFilter>();
                    foreach (var f in ThermalPipeline.GetPipeLine())
                    {
                        filters.Add(FilterAdapter.GetCoreFilter(f));
                    }
                    Pipeline.AddtoPipline(filters);
                    _pipelineCount = ThermalPipeline.Count;
                }


                // Only the first filter of ThermalColorizationPipeline is used; it replaces
                // whatever colorization filter the pipeline currently holds.
                if (ThermalColorizationPipeline.Count > 0)
                {
                    Pipeline.Remove(Pipeline.GetColorizationFilter());
                    Pipeline.Add(FilterAdapter.GetCoreFilter(ThermalColorizationPipeline.GetFilter(0)));
                }
                Pipeline.Run(ref frame);
            }
            catch (Exception)
            {
                throw new InvalidOperationException("Failed to render to image.");
            }
            finally
            {
                Pipeline.DetachOutputImage();
            }
        }

        /// <summary>
        /// Returns pixels as a [row, column, channel] byte array in R, G, B order. With fusion in
        /// any mode other than ThermalOnly, it syncs ThermalPipeline into fusion and returns
        /// Fusion.ImageArray. Otherwise it runs Pipeline with the same merge and colorization steps
        /// as RenderTo. It returns null when the frame has no pixels, and wraps failures in
        /// InvalidOperationException.
        /// </summary>
        public byte[,,] ImageArray()
        {
            try
            {
                if (Fusion != null)
                {
                    if (!(Fusion.Mode is ThermalOnly))
                    {
                        if (_pipelineCount != ThermalPipeline.Count)
                        {
                            Fusion.SetPipeline(ThermalPipeline);
                            _pipelineCount = ThermalPipeline.Count;
                        }

                        byte[,,] imagebyte = Fusion.ImageArray;
                        return imagebyte;
                    }
                }
                // Set the image to be some sort of thermal image 
                IFrame frame = IrsdkWrapper.Frame;

                IPixels pixels = frame;
                if (pixels != null)
                {
                    // The array is height-major: a 320x240 frame gives byte[240,320,3].
                    byte[,,] image = new byte[pixels.Height, pixels.Width, 3];
                    if (_pipelineCount != ThermalPipeline.Count)
                    {
                        List<IFilter> filters = new List<IFilter>();
                        foreach (var f in ThermalPipeline.GetPipeLine())
                        {
                            filters.Add(FilterAdapter.GetCoreFilter(f));
                        }
                        Pipeline.AddtoPipline(filters);
                        _pipelineCount = ThermalPipeline.Count;
                    }
                    if (ThermalColorizationPipeline.Count > 0)
                    {
                        Pipeline.Remove(Pipeline.GetColorizationFilter());
                        Pipeline.Add(FilterAdapter.GetCoreFilter(ThermalColorizationPipeline.GetFilter(0)));
                    }
                    IPixels output = Pipeline.Run(ref frame);
                    // Pixel memory stays locked while it is read by pointer, and is unlocked after
                    // the loop.
                    output.LockPixelData();
                    int index = 0;
                    int row = 0;
                    // index is the row number, row is its byte offset (Stride × index), and offset
                    // advances 4 bytes per pixel. With a stride of 1280, pixel (row 2, column 3)
                    // starts at PixelData + 2560 + 12.
                    while (index < output.Height)
                    {
                        int col = 0;
                        int offset = 0;
                        while (col < output.Width)
                        {
                            // Reads 4 bytes per pixel in B, G, R, A order and drops the fourth.
                            // This path does not check the output's pixel format, while
                            // RunPipeline does.
                            ushort blue = Marshal.ReadByte(output.PixelData + row + offset);
                            ushort green = Marshal.ReadByte(output.PixelData + row + offset + 1);
                            ushort red = Marshal.ReadByte(output.PixelData + row + offset + 2);
                            Marshal.ReadByte(output.PixelData + row + offset + 3);
                            image[index, col, 0] = (byte)red;
                            image[index, col, 1] = (byte)green;
                            image[index, col, 2] = (byte)blue;
                            col++;
                            offset += 4;
                        }
                        index++;
                        row = output.Stride * index;
                    }
                    output.UnlockPixelData();

                    return image;
                }
            }
            catch (Exception)
            {
                throw new InvalidOperationException("Failed to create bitmap image");
            }
            return null;
        }

        /// <summary>
        /// Each read renders a new 32bpp ARGB bitmap of Width×Height, which the caller owns;
        /// JpegImage and Rotate return such bitmaps.
        /// </summary>
        public override Bitmap Image
        {
            get
            {
                BitmapWrapper bitmap = new BitmapWrapper(Width, Height, PixelFormat.Format32bppArgb);
                RenderTo(bitmap);
                return bitmap.Bitmap;
            }
        }



        /// <summary>
        /// With valid fusion, syncs ThermalPipeline into fusion and delegates to it. Otherwise it
        /// runs the same merge and colorization steps and, only when createImage is true and the
        /// output is Bgra, wraps the output buffer in a Bitmap. It returns null when createImage is
        /// false, the format differs or there is no frame, and wraps failures in
        /// InvalidOperationException.
        /// </summary>
        internal Bitmap RunPipeline(bool createImage)
        {
            try
            {
                if (Fusion != null && Fusion.IsValid)
                {
                    if (_pipelineCount != ThermalPipeline.Count)
                    {
                        Fusion.SetPipeline(ThermalPipeline);
                        _pipelineCount = ThermalPipeline.Count;
                    }
                    return Fusion.RunPipeline(createImage);
                }

                // Set the image to be some sort of thermal image 
                IFrame frame = IrsdkWrapper.Frame;
                IFrame pixels = frame;
                Bitmap bmpOut = null;
                if (pixels != null)
                {
                    if (_pipelineCount != ThermalPipeline.Count)
                    {
                        List<IFilter> filters = new List<IFilter>();
                        foreach (var f in ThermalPipeline.GetPipeLine())
                        {
                            filters.Add(FilterAdapter.GetCoreFilter(f));
                        }
                        Pipeline.AddtoPipline(filters);
                        _pipelineCount = ThermalPipeline.Count;
                    }

                    if (ThermalColorizationPipeline.Count > 0)
                    {
                        Pipeline.Remove(Pipeline.GetColorizationFilter());
                        Pipeline.Add(FilterAdapter.GetCoreFilter(ThermalColorizationPipeline.GetFilter(0)));
                    }

                    IPixels output = Pipeline.Run(ref frame);
                    if (createImage)
                    {
                        output.LockPixelData();
                        // GDI+ Format32bppArgb stores each pixel in memory as B, G, R, A, so Bgra
                        // output matches it byte for byte.
                        if (output.PixelFormat == Cronos.IR.Formats.PixelFormat.Bgra)
                            bmpOut = new Bitmap(output.Width, output.Height, output.Stride, PixelFormat.Format32bppArgb,
                                output.PixelData);
                        output.UnlockPixelData();
                    }
                }

                return bmpOut;
            }
            catch (Exception)
            {
                throw new InvalidOperationException("Failed to create bitmap image");
            }
        }

        /// <summary>
        /// Maps the EXIF orientation values 2 to 8 onto SetMirror and SetRotate calls, then bakes
        /// the result into the frame with a RotationFilter. Value 1 or any unknown value leaves the
        /// frame untouched.
        /// </summary>
        internal void SetupRotationFromOrientation(IFrame frame, int orientation)
        {

            bool applyTransform = false;
            switch (orientation)
            {
                case 2: //Mirror horizontal
                    SetMirror(MirrorMode.MirrorHorizontal);
                    applyTransform = true;
                    break;
                case 3: //Rotate 180
                    SetRotate(180);
                    applyTransform = true;
                    break;
                case 4: //Mirror vertical
                    SetMirror(MirrorMode.MirrorVertical);
                    applyTransform = true;
                    break;
                // Cases 5 and 7 rotate first (90 or 270) and then mirror vertically; the order
                // matters because SetRotate may flip mirror bits through SwapImageMirrorPlane.
                case 5: //Mirror horizontal and rotate 270 CW
                    SetRotate(90);
                    SetMirror(MirrorMode.MirrorVertical);
                    applyTransform = true;
                    break;
                case 6: // Rotate 90 cw
                    SetRotate(90);
                    applyTransform = true;
                    break;
                case 7: //Mirror horizontal and rotate 90 CW
                    SetRotate(270);
                    SetMirror(MirrorMode.MirrorVertical);
                    applyTransform = true;
                    break;
                case 8: //Rotate 270 CW
                    SetRotate(270);
                    applyTransform = true;
                    break;

            }

            if (applyTransform)
            {
                // The pipeline's rotate and flip are copied into the filter, which rewrites the
                // frame data and its pan origin. Rotation angle, mirror mode and pipeline
                // rotate/flip are then cleared, so later renders do not apply the same transform a
                // second time.
                using (RotationFilter rotation = new RotationFilter(false))
                {
                    RotateFlipType? rotateFlip = Pipeline.RotateFlip;
                    if (rotateFlip.HasValue)
                    {
                        rotation.RotateFlip = Pipeline.RotateFlip;
                    }
                    rotation.Flip = Pipeline.Flip;
                    rotation.Update(ref frame, frame);
                    (rotation as ITilt).SetOrgPan(frame);
                    _RotationAngle = null;
                    CurrentImageMirrorMode = MirrorMode.MirrorNone;
                    Pipeline pipeline = Pipeline;
                    rotateFlip = null;
                    pipeline.RotateFlip = rotateFlip;
                    Pipeline.Flip = MirrorMode.MirrorNone;
                }
            }
        }

        /// <summary>
        /// Returns the running total kept by RotateImageWithUpdate, which is not reduced modulo
        /// 360.
        /// </summary>
        internal int GetRotationAngle()
        {
            return totalRotation;
        }

        /// <summary>
        /// Mirror state built up by XOR in SetImageMirrorMode; SetMirror pushes it into
        /// Pipeline.Flip.
        /// </summary>
        MirrorMode CurrentImageMirrorMode { get; set; }

        /// <summary>
        /// XOR toggles the given bits, so mirroring the same way twice cancels out: None ^
        /// Horizontal gives Horizontal, and applying Horizontal again gives None.
        /// </summary>
        internal void SetImageMirrorMode(MirrorMode mode)
        {
            CurrentImageMirrorMode ^= mode;
        }

        /// <summary>
        /// Reads CurrentMirrorMode, not CurrentImageMirrorMode. When exactly one of the horizontal
        /// or vertical bits is set there, both bits of the image mirror mode are toggled; with none
        /// or both set, nothing changes.
        /// </summary>
        private void SwapImageMirrorPlane()
        {

            //if none or flipping in bouth directions then return from function without taking further
            if (CurrentMirrorMode == MirrorMode.MirrorNone ||
                ((CurrentMirrorMode & MirrorMode.MirrorHorizontal) == MirrorMode.MirrorHorizontal
                 && (CurrentMirrorMode & MirrorMode.MirrorVertical) == MirrorMode.MirrorVertical))
                return;

            SetImageMirrorMode(MirrorMode.MirrorBoth);
        }

        internal MirrorMode CurrentMirrorMode { get; private set; }

        /// <summary>
        /// Toggles the image mirror state, pushes it to Pipeline.Flip and marks the pipeline dirty.
        /// Any exception, such as one from a null Pipeline, is ignored.
        /// </summary>
        private void SetMirror(MirrorMode orientation)
        {
            try
            {
                SetImageMirrorMode(orientation);
                Pipeline.Flip = CurrentImageMirrorMode;
                Pipeline.SetDirty(true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Detaches pixels, radiometry, fusion and sketch from the frame while holding the write
        /// lock. Measurements get the detached radiometry. The fusion region of interest is saved
        /// before detaching and, if fusion was attached, remapped for the current mirror and
        /// rotation and written back. The lock is released in finally.
        /// </summary>
        private void DetachFrame()
        {
            EnterWriteLock();

            try
            {
                if (IrsdkWrapper.Frame != null)
                {
                    ((IPixels)IrsdkWrapper.Frame).Detach();

                    IRadiometric radiometric = IrsdkWrapper.Frame as IRadiometric;
                    if (radiometric != null)
                    {
                        radiometric.Detach();

                        IMeasurements measurements = IrsdkWrapper.Frame as IMeasurements;

                        if (measurements != null)
                            measurements.UpdateRadiometry(radiometric);
                    }

                    if (Fusion != null)
                    {
                        // Fusion is non-null only when SetupFusion saw the frame implement
                        // IFusion, so this cast is expected to succeed here.
                        IFusion fusion = IrsdkWrapper.Frame as IFusion;
                        var oldRoi = new Rectangle(fusion.RegionOfInterest.Location, fusion.RegionOfInterest.Size);

                        var isAttached = fusion.IsAttached;
                        fusion.Detach();
                        if (isAttached)
                        {
                            IPixels pixels = IrsdkWrapper.Frame;
                            int px, py;
                            // Mirror remap for a 320x240 frame with ROI (10,20,100,50): vertical
                            // mirroring gives Y = 240−(50+20) = 170, and horizontal mirroring
                            // gives X = 320−(100+10) = 210.
                            if (CurrentImageMirrorMode != MirrorMode.MirrorNone)
                            {
                                if ((CurrentImageMirrorMode & MirrorMode.MirrorVertical) == MirrorMode.MirrorVertical)
                                {
                                    px = oldRoi.Left;
                                    py = pixels.Height - (oldRoi.Height + oldRoi.Top);
                                    oldRoi = new Rectangle(px, py, oldRoi.Width, oldRoi.Height);
                                }
                                if ((CurrentImageMirrorMode & MirrorMode.MirrorHorizontal) == MirrorMode.MirrorHorizontal)
                                {
                                    px = pixels.Width - (oldRoi.Width + oldRoi.Left);
                                    py = oldRoi.Top;
                                    oldRoi = new Rectangle(px, py, oldRoi.Width, oldRoi.Height);
                                }
                            }
                            // Rotation remap swaps the size for quarter turns. With ROI
                            // (10,20,100,50) and height 240, Rotate90 gives (20, 240−110 = 130,
                            // 50, 100); Rotate180 mirrors both axes and keeps the size.
                            if (_RotationAngle != null)
                            {
                                int sw, rh;
                                switch (_RotationAngle)
                                {
                                    case RotateFlipType.Rotate270FlipNone:
                                        px = pixels.Width - (oldRoi.Y + oldRoi.Height);
                                        py = oldRoi.X;
                                        sw = oldRoi.Height;
                                        rh = oldRoi.Width;
                                        break;
                                    case RotateFlipType.Rotate90FlipNone:
                                        px = oldRoi.Y;
                                        py = pixels.Height - (oldRoi.X + oldRoi.Width);
                                        sw = oldRoi.Height;
                                        rh = oldRoi.Width;
                                        break;
                                    case RotateFlipType.Rotate180FlipNone:
                                        px = pixels.Width - oldRoi.X - oldRoi.Width;
                                        py = pixels.Height - oldRoi.Y - oldRoi.Height;
                                        sw = oldRoi.Width;
                                        rh = oldRoi.Height;
                                        break;
                                    default:
                                        px = oldRoi.X;
                                        py = oldRoi.Y;
                                        sw = oldRoi.Width;
                                        rh = oldRoi.Height;
                                        break;
                                }
                                oldRoi = new Rectangle(px, py, sw, rh);
                            }


                            fusion.RegionOfInterest = oldRoi;
                        }
                    }

                    ISketch sketch = IrsdkWrapper.Frame as ISketch;
                    if (sketch != null && sketch.Sketch != null)
                    {
                        sketch.Sketch.Detach();
                    }
                }
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Adds the angle to totalRotation, applies it relative to the current rotation, and runs
        /// the pipeline without building a bitmap.
        /// </summary>
        internal void RotateImageWithUpdate(int angle)
        {
            totalRotation += angle;

            SetRotate(angle);
            RunPipeline(false);
        }

        /// <summary>
        /// Applies a relative rotation and returns a newly rendered bitmap that the caller must
        /// dispose.
        /// </summary>
        public Bitmap Rotate(int angle)
        {
            SetRotate(angle);
            return Image;
        }

        /// <summary>
        /// Combines a relative angle with the current _RotationAngle into null, 90, 180 or 270. For
        /// example, current 90 plus 90 gives 180, current 270 plus 90 gives null, and none plus −90
        /// gives 270. Any exception is swallowed, so a failure can leave part of the state updated
        /// without notice.
        /// </summary>
        public void SetRotate(int angle)
        {
            try
            {

                // The frame is detached first so its fusion region is remapped under the old
                // rotation before the angle changes.
                DetachFrame();

                // Angle 0 clears the rotation and then goes through the negative branch, whose
                // default also leaves it null.
                if (angle == 0)
                {
                    _RotationAngle = null;
                }

                if (angle > 0)
                {
                    if (_RotationAngle == null)
                    {

                        // With no current rotation, any positive angle other than 90, 180 or 270
                        // maps to 90.
                        switch (angle)
                        {
                            case 90:
                                _RotationAngle = RotateFlipType.Rotate90FlipNone;
                                break;
                            case 180:
                                _RotationAngle = RotateFlipType.Rotate180FlipNone;
                                break;
                            case 270:
                                _RotationAngle = RotateFlipType.Rotate270FlipNone;
                                break;
                            default:
                                _RotationAngle = RotateFlipType.Rotate90FlipNone;
                                break;
                        }
                    }
                    else
                    {
                        // A quarter turn steps forward: 90 goes to 180, 180 to 270, and 270 back
                        // to none.
                        if (angle == 90)
                        {
                            switch (_RotationAngle.Value)
                            {
                                case RotateFlipType.Rotate90FlipNone:
                                    _RotationAngle = RotateFlipType.Rotate180FlipNone;
                                    break;
                                case RotateFlipType.Rotate180FlipNone:
                                    _RotationAngle = RotateFlipType.Rotate270FlipNone;
                                    break;
                                case RotateFlipType.Rotate270FlipNone:
                                    _RotationAngle = null;
                                    break;
                            }
                        }
                        else if (angle == 180)
                        {
                            switch (_RotationAngle.Value)
                            {
                                case RotateFlipType.Rotate90FlipNone:
                                    _RotationAngle = RotateFlipType.Rotate270FlipNone;
                                    break;
                                case RotateFlipType.Rotate180FlipNone:
                                    _RotationAngle = null;
                                    break;
                                case RotateFlipType.Rotate270FlipNone:
                                    _RotationAngle = RotateFlipType.Rotate90FlipNone;
                                    break;
                            }
                        }
                        else if (angle == 270)
                        {
                            switch (_RotationAngle.Value)
                            {
                                case RotateFlipType.Rotate90FlipNone:
                                    _RotationAngle = null;
                                    break;
                                case RotateFlipType.Rotate180FlipNone:
                                    _RotationAngle = RotateFlipType.Rotate90FlipNone;
                                    break;
                                case RotateFlipType.Rotate270FlipNone:
                                    _RotationAngle = RotateFlipType.Rotate180FlipNone;
                                    break;
                            }
                        }
                        else
                        {

                            // Reached only for positive angles other than 90, 180 and 270, so the
                            // default case always applies and sets 90 whatever the current
                            // rotation.
                            switch (angle)
                            {
                                case 90:
                                    _RotationAngle = RotateFlipType.Rotate90FlipNone;
                                    break;
                                case 180:
                                    _RotationAngle = RotateFlipType.Rotate180FlipNone;
                                    break;
                                case 270:
                                    _RotationAngle = RotateFlipType.Rotate270FlipNone;
                                    break;
                                default:
                                    _RotationAngle = RotateFlipType.Rotate90FlipNone;
                                    break;
                            }
                        }

                    }
                    // rotating the right way
                }
                else
                {
                    // With no current rotation, −90 maps to 270 and −270 to 90; other negative
                    // values leave no rotation.
                    if (_RotationAngle == null)
                    {
                        // rotate to left
                        switch (angle)
                        {
                            case -90:
                                _RotationAngle = RotateFlipType.Rotate270FlipNone;
                                break;
                            case -180:
                                _RotationAngle = RotateFlipType.Rotate180FlipNone;
                                break;
                            case -270:
                                _RotationAngle = RotateFlipType.Rotate90FlipNone;
                                break;
                            default:
                                _RotationAngle = null;
                                break;
                        }
                    }
                    else
                    {
                        // A quarter turn back steps in reverse: 90 goes to none, 180 to 90, and
                        // 270 to 180.
                        if (angle == -90)
                        {
                            switch (_RotationAngle.Value)
                            {
                                case RotateFlipType.Rotate90FlipNone:
                                    _RotationAngle = null;
                                    break;
                                case RotateFlipType.Rotate180FlipNone:
                                    _RotationAngle = RotateFlipType.Rotate90FlipNone;
                                    break;
                                case RotateFlipType.Rotate270FlipNone:
                                    _RotationAngle = RotateFlipType.Rotate180FlipNone;
                                    break;
                            }
                        }
                        else if (angle == -180)
                        {
                            switch (_RotationAngle.Value)
                            {
                                case RotateFlipType.Rotate90FlipNone:
                                    _RotationAngle = RotateFlipType.Rotate270FlipNone;
                                    break;
                                case RotateFlipType.Rotate180FlipNone:
                                    _RotationAngle = null;
                                    break;
                                case RotateFlipType.Rotate270FlipNone:
                                    _RotationAngle = RotateFlipType.Rotate90FlipNone;
                                    break;
                            }
                        }
                        else if (angle == -270)
                        {
                            switch (_RotationAngle.Value)
                            {
                                case RotateFlipType.Rotate90FlipNone:
                                    _RotationAngle = RotateFlipType.Rotate180FlipNone;
                                    break;
                                case RotateFlipType.Rotate180FlipNone:
                                    _RotationAngle = RotateFlipType.Rotate270FlipNone;
                                    break;
                                case RotateFlipType.Rotate270FlipNone:
                                    _RotationAngle = null;
                                    break;
                            }
                        }
                        else
                        {
                            // Reached only for negative angles other than −90, −180 and −270, so
                            // the default case always applies and sets 270.
                            switch (angle)
                            {
                                case -270:
                                    _RotationAngle = RotateFlipType.Rotate90FlipNone;
                                    break;
                                case -180:
                                    _RotationAngle = RotateFlipType.Rotate180FlipNone;
                                    break;
                                case -90:
                                    _RotationAngle = RotateFlipType.Rotate270FlipNone;
                                    break;
                                default:
                                    _RotationAngle = RotateFlipType.Rotate270FlipNone;
                                    break;
                            }
                        }

                    }
                }

                // When the image is back to unrotated, the original pan and zoom saved in the
                // metadata are written back to the frame.
                if (_RotationAngle == null)
                {
                    int panXOrg = 0,
                         panYOrg = 0;
                    float zoom = 1.0f;

                    GetPanData(ref panXOrg, ref panYOrg, ref zoom);

                    IrsdkWrapper.Frame.SetMetaData(panXOrg, panYOrg, zoom);
                }

                // RotateFlip receives the combined absolute rotation, while RotateDeg receives the
                // relative angle this call was given.
                Pipeline.RotateFlip = _RotationAngle;
                Pipeline.RotateDeg = angle;

                SwapImageMirrorPlane();

                Pipeline.SetDirty(true);
                // The picture-in-picture layout depends on the rotation, so fusion refreshes it
                // before the change is raised.
                if (Fusion != null)
                {
                    Fusion.UpdatePictureInPicture();
                }
                RaiseChangedEvent();
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Works like GetZoomAndPan but reads the original pan attributes as Int32. On a parse
        /// failure it keeps the values assigned so far: if zoom parses as 2.0 and the X pan fails,
        /// zoom stays 2.0 and both pans stay 0.
        /// </summary>
        internal void GetPanData(ref int panXOrg, ref int panYOrg, ref float zoom)
        {
            zoom = 1.0f;
            panXOrg = 0;
            panYOrg = 0;
            try
            {
                XElement xmlDoc = IrsdkWrapper.Frame.MetaData();
                if (xmlDoc != null)
                {
                    XAttribute zoomActive = xmlDoc.Attribute(XNames.ZoomActiveAttributeXName);
                    if (zoomActive != null && Boolean.Parse(zoomActive.Value))
                    {
                        XAttribute zoomFactorAttribute = xmlDoc.Attribute(XNames.ZoomFactorAttributeXName);
                        if (zoomFactorAttribute != null)
                            zoom = float.Parse(zoomFactorAttribute.Value, NumberFormatInfo.InvariantInfo);

                        XAttribute panXOrgAttribute = xmlDoc.Attribute(XNames.PanXOrgAttributeXName);
                        if (panXOrgAttribute != null) panXOrg = Int32.Parse(panXOrgAttribute.Value);

                        XAttribute panYOrgAttribute = xmlDoc.Attribute(XNames.PanYOrgAttributeXName);
                        if (panYOrgAttribute != null) panYOrg = Int32.Parse(panYOrgAttribute.Value);

                    }
                }
            }
            catch (Exception)
            {
                //sink
            }
        }

        /// <summary>
        /// Adds the frame's creation-time offset to its creation time unless an explicit value was
        /// set internally.
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                if (!_dateTime.HasValue)
                {
                    return IrsdkWrapper.Frame.CreationTime + IrsdkWrapper.Frame.CreationTimeOffset;
                }

                return _dateTime.Value;
            }
            internal set { _dateTime = value; }
        }

        /// <summary>
        /// Prefers the EXIF digitized date when the wrapper has EXIF data, and falls back to
        /// DateTime otherwise.
        /// </summary>
        public DateTime DateTaken
        {
            get
            {
                if (IrsdkWrapper != null && IrsdkWrapper.ExifData != null)
                {
                    return IrsdkWrapper.ExifData.DateDigitized;
                }
                return DateTime;
            }
        }

        /// <summary>
        /// Applies the sketch flag only when the frame has a sketch, and marks the pipeline dirty
        /// only when the flag changes and a pipeline exists. The flag is set again outside that
        /// check, so it also takes effect without a pipeline. A change is raised even when there is
        /// no sketch, and exceptions are ignored.
        /// </summary>
        public void SetSketch(bool value)
        {
            try
            {
                if (IrsdkWrapper.Frame is ISketch sketch)
                {
                    if (null != sketch.Sketch)
                    {
                        bool isEnable = value;
                        if (null != Pipeline)
                        {
                            if (isEnable != sketch.Enabled)
                            {
                                sketch.Enabled = isEnable;
                                Pipeline.SetDirty(true);
                            }
                        }
                        sketch.Enabled = isEnable;
                    }
                }
                RaiseChangedEvent();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the visual photo of a fusion frame, or null when fusion is off or the frame is
        /// not IFusion. IPixels2 sources are copied into a new bitmap; other sources are wrapped as
        /// 24bpp RGB using their stride.
        /// </summary>
        public Bitmap GetPhoto()
        {
            if (Fusion != null)
            {
                if (IrsdkWrapper.Frame is IFusion fusion)
                {
                    BitmapPixelsWrapper image = new BitmapPixelsWrapper(fusion.VisualImage.Width, fusion.VisualImage.Height);
                    if (fusion.VisualImage is IPixels2 pixels2)
                        pixels2.CopyTo(image);
                    else
                        return new Bitmap(fusion.VisualImage.Width, fusion.VisualImage.Height, fusion.VisualImage.Stride, PixelFormat.Format24bppRgb, fusion.VisualImage.PixelData);
                    return image.Bitmap;
                }
            }
            return null;
        }

        /// <summary>
        /// The base copy runs first. Palette, measurements and scale are copied only when the
        /// source is also a ThermalImage.
        /// </summary>
        public override void Copy(ImageBase src)
        {
            base.Copy(src);

            var ti = src as ThermalImage;
            if (null == ti)
                return;

            this.Palette = ti.Palette;

            // copy the meausrements
            this.Measurements.Copy(ti.Measurements);
            this.Scale.Copy(ti.Scale);
        }

        /// <summary>
        /// Returns the frame's own annotation dictionary, or null when the frame has no
        /// annotations.
        /// </summary>
        public Dictionary<string, string> TextAnnotations
        {
            get
            {
                if (IrsdkWrapper.Frame is IAnnotations annotations)
                {
                    return annotations.TextAnnotations;
                }
                return null;
            }
        }




        /// <summary>
        /// Removes any isotherm's that have alarm's applied to them
        /// </summary>
        private void RemoveAlarmsFromIsotherms(AlarmCollection alarms, IsothermCollection isotherms)
        {
            // Each alarm's isotherm is removed from the isotherm collection, so alarm-driven
            // isotherms are reached only through their alarms. Both collections must be loaded
            // first, which LoadImage does.
            foreach (Valvobex.Atlas.Image.Alarms.Alarm alarm in alarms)
            {
                isotherms.RemoveAlarmIsotherm(alarm.Isotherm);
            }
        }

        /// <summary>
        /// Order matters. Units are set before the collections load so values come out in those
        /// units. OriginalSize is captured once before and once after applying EXIF orientation,
        /// because baking a quarter turn can change the frame size, for example from 320x240 to
        /// 240x320. Colour distribution is then reapplied from the frame, which rebuilds the
        /// colorization filter.
        /// </summary>
        internal virtual void LoadImage(TemperatureUnit currentUnit, DistanceUnit currentDistanceUnit)
        {
            TemperatureUnit = currentUnit;
            DistanceUnit = currentDistanceUnit;
            OriginalSize = new Size(IrsdkWrapper.Frame.Width, IrsdkWrapper.Frame.Height);
            Measurements.LoadFromImage();

            Isotherms.LoadFromImage();

            CameraInformation = new CameraInformation(IrsdkWrapper);

            Alarms.LoadFromImage();
            RemoveAlarmsFromIsotherms(Alarms, Isotherms);

            this.SensorsCollection.LoadFromImage();

            // A voice annotation object exists only when the frame reports sound data; otherwise
            // any previous one is cleared.
            if (IrsdkWrapper.Frame is IAnnotations annot && annot.SoundAnnotationDataLength > 0)
            {
                VoiceAnnotation = new VoiceAnnotation(IrsdkWrapper);
            }
            else 
            { 
                VoiceAnnotation = null;
            }
                


            // Fusion must be resolved before its settings load; LoadFusionSettingsFromImage runs
            // only when fusion data is valid.
            SetupFusion();
            if (Fusion != null)
            {
                Fusion.LoadFusionSettingsFromImage();
            }

            PaletteManager.FetchPaletteFromImage();


            if (IrsdkWrapper.Frame is IExif exif)
            {
                SetupRotationFromOrientation(this.IrsdkWrapper.Frame,exif.Orientation);
                OriginalSize = new Size(IrsdkWrapper.Frame.Width, IrsdkWrapper.Frame.Height);
            }


            // Calls SetColorDistribution directly rather than the property, so no changed event is
            // raised here; a core value without a mapping throws ArgumentOutOfRangeException.
            if (IrsdkWrapper.Frame is IScale scale)
            {
                switch (scale.ColorDistribution)
                {
                    case Cronos.IR.ColorDistribution.TemperatureLinear:
                        {
                            SetColorDistribution(ColorDistribution.TemperatureLinear);
                            break;
                        }
                    case Cronos.IR.ColorDistribution.HistogramEqualization:
                        {
                            SetColorDistribution(ColorDistribution.HistogramEqualization);
                            break;
                        }
                    case Cronos.IR.ColorDistribution.SignalLinear:
                        {
                            SetColorDistribution(ColorDistribution.SignalLinear);
                            break;
                        }
                    case Cronos.IR.ColorDistribution.DigitalDetailEnhancement:
                        {
                            SetColorDistribution(ColorDistribution.DigitalDetailEnhancement);
                            break;
                        }
                    case Cronos.IR.ColorDistribution.ADE:
                        {
                            SetColorDistribution(ColorDistribution.Ade);
                            break;
                        }
                    case Cronos.IR.ColorDistribution.PlateauHistogramEqualisation:
                        {
                            SetColorDistribution(ColorDistribution.PlateauHistogramEq);
                            break;
                        }
                    case Cronos.IR.ColorDistribution.Entropy:
                        {
                            SetColorDistribution(ColorDistribution.Entropy);
                            break;
                        }
                    case Cronos.IR.ColorDistribution.GuidedFilterDDE:
                        {
                            SetColorDistribution(ColorDistribution.GuidedFilterDDE);
                            break;
                        }
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Reads the units now reported by the wrapper and passes them to LoadImage. The unit
        /// setters therefore see equal values and raise no unit-change event.
        /// </summary>
        internal override void Load()
        {
            TemperatureUnit temperatureUnit = TemperatureUnit;
            DistanceUnit distanceUnit = DistanceUnit;
            LoadImage(temperatureUnit, distanceUnit);
        }

        public SensorsCollection SensorsCollection => _sensorsCollection;

        public VoiceAnnotation VoiceAnnotation { get; private set; }

        #endregion


        /// <summary>
        /// Creates one ThermalImageExt per image on first call and returns the same instance
        /// afterwards.
        /// </summary>
        internal IThermalImageExt GetThermalImageExt()
        {
            return thermalImageExt ?? (thermalImageExt = new ThermalImageExt(this));
        }
    }
}
