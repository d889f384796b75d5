/*
 * Base for measurement shapes that wrap one IR-format measurement object and keep a stale flag for
 * it. Every edit calls Invalidate, which sets IsInvalid and raises Changed unless IsSilent is set.
 * Result getters in subclasses call UpdateIfNeeded, which runs the format's Update once and clears
 * the flag. Thermal parameters come either from the object's own radiometric data or from the
 * image frame. Setting distance, emissivity or reflected temperature checks the range, switches to
 * per-object data and then writes the value. Distance is stored in meters and temperature in
 * Kelvin, and both are converted to and from the wrapper's display units.
 */
namespace Valvobex.Atlas.Image.Measurements
{
    using Cronos.IR;
    using Cronos.Measurements;
    using Valvobex.Atlas.Image.Helpers;
    using System;
    using System.Drawing;
    using Cronos.IR.Formats;
    using System.Xml.Linq;
    using System.Linq;
    using System.Globalization;


    /// <summary>
    /// Basic interface for the measurement shapes in An IR-SDK measurement.
    /// </summary>
    public abstract class MeasurementShape
    {
        readonly Cronos.IR.Formats.IFrame _frame;
        readonly Cronos.IR.Formats.IMeasurement _measurementObject;
        readonly MeasurementParameters _objectParameters;
        /// <summary>
        /// Keeps the last per-object parameters while custom parameters are off, so turning them on
        /// again restores the earlier values rather than a fresh copy of the image's values.
        /// </summary>
        Cronos.Measurements.RadiometricData _savedRadiometricData;
        internal readonly IrsdkWrapper _irsdk;

        internal MeasurementShape(Cronos.IR.Formats.IMeasurement measurementObject, IrsdkWrapper irsdkWrapper)
        {
            if (measurementObject == null)
                throw new ArgumentNullException("measurementObject");

            _measurementObject = measurementObject;
            // The parameters facade delegates back to this shape's Distance, Emissivity and
            // ReflectedTemperature, so it inherits their unit conversion and range checks.
            _objectParameters = new MeasurementParameters(this);
            _frame = irsdkWrapper.Frame;
            _irsdk = irsdkWrapper;
            IsInvalid = false;
        }

        public virtual void Copy(MeasurementShape source)
        {
            // The name is written directly to the format object, bypassing the Name setter, so no
            // Changed event is raised for it.
            _measurementObject.Name = source.Name;

            // The flag is toggled only when it differs, because its setter always invalidates.
            if (source.UseCustomObjectParameters != UseCustomObjectParameters)
            {
                UseCustomObjectParameters = source.UseCustomObjectParameters;
            }
            
                // The source distance is read in the display unit and turned back into meters,
                // because SetDistance expects meters. The three Set calls write only when this
                // shape has its own radiometric data; with image parameters, the source values are
                // not stored.
                double distance;
                if (_irsdk.DistanceUnit == DistanceUnit.Feet)
                {
                    distance = IrsdkWrapper.FeetToMetric(source.ThermalParameters.Distance);
                }
                else
                {
                    distance = source.ThermalParameters.Distance;
                }

                SetDistance(distance);
                SetEmissivity(source.ThermalParameters.Emissivity);

                // Same round trip for temperature: the source's display value is converted back to
                // Kelvin.
                double reflectedTemperature = _irsdk.ConvertToKelvin(source.ReflectedTemperature);

                SetReflectedTemperature(reflectedTemperature);
        }

        public virtual bool IsEqual(MeasurementShape source)
        {
            // Compares the per-object flag and the three parameters as seen in display units,
            // using approximate equality for the doubles. Name and identity are not compared.
            if (source.UseCustomObjectParameters != UseCustomObjectParameters) return false;
            if (!Emissivity.IsApproximatelyEqualTo(source.Emissivity)) return false;
            if (!Distance.IsApproximatelyEqualTo(source.Distance)) return false;
            if (!ReflectedTemperature.IsApproximatelyEqualTo(source.ReflectedTemperature)) return false;
            return true;
        }

        /// <summary>
        ///     The GUID for this measurement object.
        /// </summary>
        public Guid Identity
        {
            get
            {
                return _measurementObject.UniqueIdentifier;
            }
        }

        public string Name
        {
            get
            {
                return _measurementObject.Name;
            }
            set
            {
                // A real change raises Changed but does not call Invalidate, so IsInvalid is left
                // as it was.
                if (_measurementObject.Name != value)
                {
                    _measurementObject.Name = value;
                    MeasurementEventArgs args = new MeasurementEventArgs(this);
                    OnChanged(args);
                }
            }
        }

        /// <summary>
        /// Sets and gets parameters for the measurement object.
        /// Use UseCustomObjectParameters to select if either the image parameters or the parameters for this 
        /// specific line are used.
        /// </summary>
        public MeasurementParameters ThermalParameters
        {
            get
            {
                return _objectParameters;
            }
        }

        public virtual void Offset(Point point)
        {
        }

        /// <summary>
        /// Returns all values used for this measurement.
        /// </summary>
        /// <returns>Returns all values used for this measurement.</returns>
        public double[] GetValues()
        {
            var irValues = _measurementObject.GetValues();

            // Returns null, not an empty array, when the format reports no values.
            if (irValues == null || !irValues.Any())
            {
                return null;
            }

            var values = new double[irValues.Count()];

            for (int i = 0; i < irValues.Length; i++)
            {
                var irValue = irValues[i];
                values[i] = irValue.Value;
            }

            return values;
        }

        internal event EventHandler<MeasurementEventArgs> Changed;

        /// <summary>
        ///     Indicates if the Changed event should be raised or not.
        /// </summary>
        public bool IsSilent { get; set; }

        protected virtual void OnChanged(MeasurementEventArgs e)
        {
            // IsSilent suppresses only the event. Invalidate still sets IsInvalid while silent, so
            // values are recomputed on the next read.
            if (!IsSilent)
                if (Changed != null)
                    Changed(this, e);
        }

        internal void Invalidate()
        {
            // The flag is set before Changed is raised, so a handler that reads a result triggers
            // the recompute straight away.
            IsInvalid = true;
            MeasurementEventArgs args = new MeasurementEventArgs(this);
            OnChanged(args);
        }
        
        protected void UpdateIfNeeded()
        {
            if (IsInvalid)
            {
                // Update runs once per stale period; any number of Invalidate calls between two
                // reads cost a single recompute.
                _measurementObject.Update();
                IsInvalid = false;
            }
        }

        protected void VerifyState(IRValue value)
        {
            // A parameter error marks the shape stale, so the next result read calls Update again.
            if (value.State == Cronos.IR.IRValueState.ParameterError)
            {
                IsInvalid = true;
            }
        }

        /// <summary>
        /// Null when the frame does not implement IRadiometricData. Every read of image-level
        /// parameters goes through this cast.
        /// </summary>
        Cronos.IR.Formats.IRadiometricData _radiometricDataFromImage { get { return _frame as Cronos.IR.Formats.IRadiometricData; } }

        internal bool UseCustomObjectParameters
        {
            get
            {
                // Per-object parameters are in use exactly when the format object carries its own
                // radiometric data; there is no separate flag.
                return _measurementObject.RadiometricData != null;
            }
            set
            {
                SetCustomObjectParameters(value);
                Invalidate();
            }
        }

        void SetCustomObjectParameters(bool enable)
        {
            if (enable)
            {
                // Enabling assigns the saved set if one exists. Otherwise it copies the image's
                // current parameters and keeps that copy as the saved set. An object that already
                // has data is left alone.
                if (_measurementObject.RadiometricData == null)
                    _measurementObject.RadiometricData = _savedRadiometricData ?? (_savedRadiometricData = new RadiometricData(_radiometricDataFromImage));                
            }
            else
            {
                if (_measurementObject.RadiometricData != null)
                    _savedRadiometricData = new RadiometricData(_measurementObject.RadiometricData);
                _measurementObject.RadiometricData = null;
            }
        }

        internal double Distance
        {
            get 
            {
                // Values are stored in meters and converted to feet only for output when the unit
                // is feet.
                double val = UseCustomObjectParameters ? _measurementObject.RadiometricData.Distance : _radiometricDataFromImage.Distance;  
                if (_irsdk.DistanceUnit == DistanceUnit.Feet)
                {
                    return IrsdkWrapper.MetricToFeet(val);
                }
                else
                {
                    return val;
                }
            }
            set 
            {
                double val;
                if (_irsdk.DistanceUnit == DistanceUnit.Feet)
                {
                    val = IrsdkWrapper.FeetToMetric(value);
                }
                else
                {
                    val = value;
                }

                double min, max;
                // In feet mode, the limit values are passed through FeetToMetric before being
                // compared with the meter value.
                if (_irsdk.DistanceUnit == DistanceUnit.Feet)
                {
                    min = IrsdkWrapper.FeetToMetric(Limits.Distance.Minimum);
                    max = IrsdkWrapper.FeetToMetric(Limits.Distance.Maximum);
                }
                else
                {
                    min = Limits.Distance.Minimum;
                    max = Limits.Distance.Maximum;
                }

                // Out-of-range input throws before anything changes. Only valid input switches
                // per-object parameters on, so setting any of the three parameters enables them.
                if (val < min || val > max)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                SetCustomObjectParameters(true);
                SetDistance(val);
                Invalidate();
            }
        }

        void SetDistance(double distanceInMeters)
        {
            if (_measurementObject.RadiometricData != null)
            {
                _measurementObject.RadiometricData.Distance = distanceInMeters;
            }
        }

        internal double Emissivity
        {
            get 
            {
                return UseCustomObjectParameters ? _measurementObject.RadiometricData.Emissivity : _radiometricDataFromImage.Emissivity; 
            }
            set 
            {
                // Emissivity has no unit conversion and is checked against the limits as given.
                if (value < Limits.Emissivity.Minimum || value > Limits.Emissivity.Maximum)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                SetCustomObjectParameters(true);
                SetEmissivity(value);
                Invalidate();
            }
        }

        void SetEmissivity(double emissivity)
        {
            if (_measurementObject.RadiometricData != null)
            {
                _measurementObject.RadiometricData.Emissivity = emissivity;
            }
        }

        internal double ReflectedTemperature
        {
            get 
            {
                // Stored in Kelvin and returned in the wrapper's current output unit, from
                // whichever parameter set is active.
                return UseCustomObjectParameters
                        ? _irsdk.KelvinToCurrentOutput(_measurementObject.RadiometricData.ReflectedTemperature)
                        : _irsdk.KelvinToCurrentOutput(_radiometricDataFromImage.ReflectedTemperature); 
            }
            set 
            {
                // The input is converted to Kelvin first, so the limits are checked in Kelvin
                // whatever unit the caller used.
                value = _irsdk.ConvertToKelvin(value);

                if (value < Limits.ReflectedTemperature.Minimum || value > Limits.ReflectedTemperature.Maximum)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                SetCustomObjectParameters(true);
                SetReflectedTemperature(value);
                Invalidate();
            }
        }

        void SetReflectedTemperature(double temperatureInKelvin)
        {
            if (_measurementObject.RadiometricData != null)
            {
                _measurementObject.RadiometricData.ReflectedTemperature = (double)temperatureInKelvin;
            }
        }

        internal bool IsInvalid { get; private set; }

        /// <summary>
        /// Maps a rectangle through the metadata zoom. The corner goes through zoomPoint with plus
        /// set, and width and height are divided by the zoom factor and truncated, so 100 by 60 at
        /// zoom 2 becomes 50 by 30. Parse errors here are not caught.
        /// </summary>
        private Rectangle zoomRectangle(Rectangle rec)
        {
            XElement metadata = _irsdk.Frame.MetaData();
            float zoomFactor = 1.0f;
            XAttribute zoomAttribute;

            zoomAttribute = metadata.Attribute(XNames.ZoomFactorAttributeXName);
            if (zoomAttribute != null)
            {
                zoomFactor = float.Parse(zoomAttribute.Value, CultureInfo.InvariantCulture);
            }
            Point point = zoomPoint(new Point(rec.X, rec.Y), true);
            int width = (int)(rec.Width / zoomFactor);
            int height = (int)(rec.Height / zoomFactor);

            return new Rectangle(point.X, point.Y, width, height);
        }

        internal Point zoomPoint(Point value, bool plus)
        {
            XElement metadata = _irsdk.Frame.MetaData();
            float zoomFactor = 1.0f;
            int panX = 0, panY = 0;
            int orgWith = _irsdk.Frame.Width;
            float factorPanZoom;
            int moveX;
            int moveY;
            int newX;
            int newY;
            // Each attribute is optional, and a missing one keeps its default. A parse failure is
            // swallowed, leaving whatever values were read before it.
            try
            {
                XAttribute zoomAttribute = metadata.Attribute(XNames.ZoomFactorAttributeXName);
                if (zoomAttribute != null)
                {
                    zoomFactor = float.Parse(zoomAttribute.Value, CultureInfo.InvariantCulture);
                }
                XAttribute panXAttribute = metadata.Attribute(XNames.PanXAttributeXName);
                if (panXAttribute != null)
                {
                    panX = (int)float.Parse(panXAttribute.Value, CultureInfo.InvariantCulture);
                }
                XAttribute panYAttribute = metadata.Attribute(XNames.PanYAttributeXName);
                if (panYAttribute != null)
                {
                    panY = (int)float.Parse(panYAttribute.Value, CultureInfo.InvariantCulture);
                }
                XAttribute orgwidthAttribute = metadata.Attribute(XNames.OrgWidthAttributeXName);
                if (orgwidthAttribute != null)
                {
                    orgWith = int.Parse(orgwidthAttribute.Value);
                    // A stored width of zero falls back to the frame width.
                    if (orgWith == 0)
                    {
                        orgWith = _irsdk.Frame.Width;
                    }
                }
            }
            catch (Exception)
            {
            }
            // Example: frame width 320, zoom 2, original width 640 and pan 0 give factor
            // 640/(320*2)=1, moveX=320 and newX=320-160+0=160, so with plus set x=10 maps to 170.
            factorPanZoom = orgWith / (_irsdk.Frame.Width * zoomFactor);
            moveX = (int)Math.Round((_irsdk.Frame.Width * zoomFactor / 2));
            if (plus)
                newX = moveX - (int)Math.Round((_irsdk.Frame.Width / 2.0f)) + (int)(panX / factorPanZoom);
            else
                newX = moveX - (int)Math.Round((_irsdk.Frame.Width / 2.0f)) + (int)(panX * factorPanZoom);
            moveY = (int)Math.Round((_irsdk.Frame.Height * zoomFactor / 2));
            if (plus)
                newY = moveY - (int)Math.Round((_irsdk.Frame.Height / 2.0f)) + (int)(panY / factorPanZoom);
            else
                newY = moveY - (int)Math.Round((_irsdk.Frame.Height / 2.0f)) + (int)(panY * factorPanZoom);
            if (plus)
                return new Point(newX + value.X, newY + value.Y);
            else
                return new Point(value.X - newX, value.Y - newY);
        }
    }

    public class MeasurementEventArgs : EventArgs
    {
        public MeasurementEventArgs(MeasurementShape measurementShape)
        {
            MeasurementShape = measurementShape;
        }

        private MeasurementEventArgs()
        {
            MeasurementShape = null;
        }

        public MeasurementShape MeasurementShape
        {
            get;
            private set;
        }

        /// <summary>
        /// Shared instance whose MeasurementShape is null, built through the private constructor.
        /// </summary>
        public static readonly MeasurementEventArgs Empty = new MeasurementEventArgs();
    }
}
