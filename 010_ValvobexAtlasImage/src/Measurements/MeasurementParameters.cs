using System;

namespace Valvobex.Atlas.Image.Measurements
{
    /// <summary>
    /// Public view of a shape's object parameters. Every setter range-checks the value, switches
    /// the shape to custom parameters and invalidates it.
    /// </summary>
    public class MeasurementParameters
    {
        readonly MeasurementShape _measurementShape;

        internal MeasurementParameters(MeasurementShape measurementShape)
        {
            if (measurementShape == null)
                throw new ArgumentNullException("measurementShape");

            _measurementShape = measurementShape;
        }

        /// <summary>
        /// Distance is in the configured unit, metres or feet.
        /// </summary>
        public double Distance
        {
            get { return _measurementShape.Distance; }
            set { _measurementShape.Distance = value; }
        }

        public double Emissivity
        {
            get { return _measurementShape.Emissivity; }
            set { _measurementShape.Emissivity = value; }
        }

        /// <summary>
        /// The reflected temperature is in the current output temperature unit and is stored
        /// internally in Kelvin.
        /// </summary>
        public double ReflectedTemperature
        {
            get { return _measurementShape.ReflectedTemperature; }
            set { _measurementShape.ReflectedTemperature = value; }
        }
        /// <summary>
        /// Enabled storing temperature parameters per object instead of using shared parameters for the entire image.
        /// Editing any of the Emissivity, ReflectedTemperature or Distance properties
        /// automatically changes this setting to true.
        /// </summary>
        public bool UseCustomObjectParameters
        {
            get { return _measurementShape.UseCustomObjectParameters; }
            set { _measurementShape.UseCustomObjectParameters = value; }
        }

    }
}
