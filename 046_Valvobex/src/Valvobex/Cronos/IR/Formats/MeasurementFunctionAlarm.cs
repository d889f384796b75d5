/*
 * Configuration for an alarm tied to a measurement: the condition to test, a threshold
 * temperature, which result of the measurement shape to compare, and an optional isotherm. The
 * class only stores these on top of the Alarm base and applies no checks. A null shape or isotherm
 * and any threshold value are accepted, and evaluating the alarm is not done here.
 */
namespace Valvobex.Cronos.IR.Formats
{
    using Valvobex.Cronos;

    public class MeasurementFunctionAlarm : Alarm, IMeasurementFunctionAlarm
    {
        private AlarmCondition _alarmCondition;
        private IIsotherm _isotherm;
        private IMeasurement _measurementShape;
        private MeasurementShapeResultType _measurementShapeResultType;
        private double _thresholdTemp;

        /// <summary>
        /// Defaults are a temperature-above condition on the shape's maximum, a 0.0
        /// threshold, and no isotherm or shape attached.
        /// </summary>
        public MeasurementFunctionAlarm()
        {
            this._alarmCondition = AlarmCondition.Above;
            this._isotherm = null;
            this._measurementShape = null;
            this._measurementShapeResultType = MeasurementShapeResultType.Maximum;
            this._thresholdTemp = 0.0;
        }

        public virtual AlarmCondition AlarmCondition
        {
            get
            {
                return this._alarmCondition;
            }
            set
            {
                this._alarmCondition = value;
            }
        }

        /// <summary>
        /// May stay null; the setter accepts any isotherm instance, including one that appears in
        /// no isotherm collection.
        /// </summary>
        public virtual IIsotherm Isotherm
        {
            get
            {
                return this._isotherm;
            }
            set
            {
                this._isotherm = value;
            }
        }

        /// <summary>
        /// Holds a reference only; the alarm neither copies nor disposes the shape.
        /// </summary>
        public virtual IMeasurement Measurement
        {
            get
            {
                return this._measurementShape;
            }
            set
            {
                this._measurementShape = value;
            }
        }

        /// <summary>
        /// Chooses which of the shape's results is compared with the threshold; Maximum is the
        /// default.
        /// </summary>
        public virtual MeasurementShapeResultType MeasurementShapeResultType
        {
            get
            {
                return this._measurementShapeResultType;
            }
            set
            {
                this._measurementShapeResultType = value;
            }
        }

        /// <summary>
        /// Stored as given, with no conversion or range check; 0.0 applies until it is set.
        /// </summary>
        public virtual double ThresholdTemp
        {
            get
            {
                return this._thresholdTemp;
            }
            set
            {
                this._thresholdTemp = value;
            }
        }
    }
}
