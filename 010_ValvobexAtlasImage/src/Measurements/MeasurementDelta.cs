/*
 * Exposes a difference measurement between two values of the underlying IR format as a measurement
 * shape. Each setter writes through to the format's delta object and then calls Invalidate, which
 * marks the shape stale and raises Changed. Value calls UpdateIfNeeded, so the difference is
 * recomputed at most once after any number of edits.
 */
namespace Valvobex.Atlas.Image.Measurements
{
    using Cronos.IR;

    public class MeasurementDelta : MeasurementShape
    {
        private Cronos.IR.Formats.IDeltaT _delta;

        /// <summary>
        /// The delta reaches the base through an as-cast to IMeasurement; if the object does not
        /// implement that interface, the base receives null and throws ArgumentNullException.
        /// </summary>
        internal MeasurementDelta(Cronos.IR.Formats.IDeltaT delta, IrsdkWrapper irsdk)
            : base(delta as Cronos.IR.Formats.IMeasurement, irsdk)
        {
            _delta = delta;
        }
        /// <summary>
        /// Compares two objects
        /// </summary>
        /// <returns>True if they have same status else false.</returns>
        public override bool IsEqual(MeasurementShape source)
        {
            // A shape that is not a delta is never equal. Both value members and both delta types
            // must match before the shared thermal-parameter comparison in the base runs.
            MeasurementDelta measurementDelta = source as MeasurementDelta;
            if (measurementDelta == null) return false;

            if (ValueMember1 != measurementDelta.ValueMember1) return false;
            if (ValueMember2 != measurementDelta.ValueMember2) return false;
            if (DeltaType1 != measurementDelta.DeltaType1) return false;
            if (DeltaType2 != measurementDelta.DeltaType2) return false;

            return base.IsEqual(source);
        }

        public ValueMember ValueMember1
        {
            get { return (ValueMember)_delta.ValueMember1; }
            set
            {
                _delta.ValueMember1 = (Cronos.IR.Formats.ValueMember)value;
                Invalidate();
            }
        }
        
        public ValueMember ValueMember2
        {
            get { return (ValueMember)_delta.ValueMember2; }
            set
            {
                _delta.ValueMember2 = (Cronos.IR.Formats.ValueMember)value;
                Invalidate();
            }
        }

        DeltaType DeltaType1
        {
            get { return (DeltaType)_delta.DeltaType1; }
            set
            {
                _delta.DeltaType1 = (Cronos.IR.Formats.DeltaType)value;
                Invalidate();
            }
        }

        DeltaType DeltaType2
        {
            get { return (DeltaType)_delta.DeltaType2; }
            set
            {
                _delta.DeltaType2 = (Cronos.IR.Formats.DeltaType)value;
                Invalidate();
            }
        }

        public string Measurement1 
        { 
            get 
            {
                // A missing measurement whose value member is the reference temperature yields the
                // fixed text ReferenceTemperature. Any other missing measurement yields an empty
                // string, so this getter does not return null when the operand is missing.
                if (_delta.Measurement1 == null && _delta.ValueMember1 == Cronos.IR.Formats.ValueMember.ReferenceTemperature)
                    return "ReferenceTemperature";
                else if (_delta.Measurement1 == null)
                    return "";
                else
                    return _delta.Measurement1.Name; 
            }
        }

        public string Measurement2
        {
            get
            {
                // Same rules as Measurement1, applied to the second operand.
                if (_delta.Measurement2 == null && _delta.ValueMember2 == Cronos.IR.Formats.ValueMember.ReferenceTemperature)
                    return "ReferenceTemperature";
                else if (_delta.Measurement2 == null)
                    return "";
                else
                    return _delta.Measurement2.Name;
            }
        }

        public ThermalValue Value
        {
            get
            {
                UpdateIfNeeded();
                return new ThermalValue(_delta.Value);
            }
        }
    }
}
