using System;
using System.Diagnostics.CodeAnalysis;
using Valvobex.Atlas.Image.Helpers;
using Valvobex.Cronos.IR;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Used when you need to examine or change emissivity, reflected temperature and distance
    /// to an object in Celsius.
    /// Distance is in meters.
    /// </summary>
    public class ImageParameters
    {
        private readonly IrsdkWrapper _irsdk;

        internal ImageParameters(IrsdkWrapper irsdk)
        {
            _irsdk = irsdk;
        }

        /// <summary>
        /// Event generated when one or more image parameters is changed.
        /// </summary>
        public event EventHandler<ImageParametersChangedEventArgs> ImageParametersChanged;

        internal virtual void OnImageParametersChanged(ImageParametersChangedEventArgs e)
        {
            var handler = ImageParametersChanged;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Equality test for imageparameters.
        /// </summary>
        /// <param name="source">Parameters to compare with.</param>
        /// <returns><c>true</c> if all parameters are approximately equal, else <c>false</c>.</returns>
        public bool IsEqual(ImageParameters source)
        {
            // Stops at the first differing field. A null source throws.
            if (!Emissivity.IsApproximatelyEqualTo(source.Emissivity))
            {
                return false;
            }

            if (!Distance.IsApproximatelyEqualTo(source.Distance))
            {
                return false;
            }

            if (!ReferenceTemperature.IsApproximatelyEqualTo(source.ReferenceTemperature))
            {
                return false;
            }

            if (!ReflectedTemperature.IsApproximatelyEqualTo(source.ReflectedTemperature))
            {
                return false;
            }

            if (!RelativeHumidity.IsApproximatelyEqualTo(source.RelativeHumidity))
            {
                return false;
            }

            if (!ExternalOpticsTemperature.IsApproximatelyEqualTo(source.ExternalOpticsTemperature))
            {
                return false;
            }

            if (!ExternalOpticsTransmission.IsApproximatelyEqualTo(source.ExternalOpticsTransmission))
            {
                return false;
            }

            if (!AtmosphericTemperature.IsApproximatelyEqualTo(source.AtmosphericTemperature))
            {
                return false;
            }

            if (!Transmission.IsApproximatelyEqualTo(source.Transmission))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets/Sets reflected temperature in Celsius or Fahrenheit.
        /// If the resolution of the value is too high for the backend, the value is truncated
        /// to the max resolution.
        /// </summary>
        public double ReflectedTemperature
        {
            get { return _irsdk.KelvinToCurrentOutput(_irsdk.RadioMetricData.ReflectedTemperature); }
            set
            {
                // The limits are in Kelvin, so the value is converted before checking and stored
                // in Kelvin.
                value = _irsdk.ConvertToKelvin(value);
                if (value < Limits.ReflectedTemperature.Minimum ||
                    value > Limits.ReflectedTemperature.Maximum)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _irsdk.RadioMetricData.ReflectedTemperature = value;
                
                OnImageParametersChanged(new ImageParametersChangedEventArgs());
            }
        }

        /// <summary>
        /// Gets/Sets reference temperature in Celsius or Fahrenheit.
        /// If the resolution of the value is too high for the backend, the value is truncated
        /// to the max resolution.
        /// </summary>
        public double ReferenceTemperature
        {
            get { return _irsdk.RadioMetricData.ReferenceTemperature; }
            set
            {
                // Here the limits are converted to the output unit and the value is stored
                // unconverted.
                var min = _irsdk.KelvinToCurrentOutput(Limits.ReferenceTemperature.Minimum);
                var max = _irsdk.KelvinToCurrentOutput(Limits.ReferenceTemperature.Maximum);

                if (value < min || value > max)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _irsdk.RadioMetricData.ReferenceTemperature = value;

                OnImageParametersChanged(new ImageParametersChangedEventArgs());
            }
        }

        /// <summary>
        /// Gets/Sets external optics transmission.
        /// </summary>
        public double ExternalOpticsTransmission
        {
             get { return _irsdk.RadioMetricData.ExternalOpticsTransmission; }
            set
            {
                if (!IsInRange(value, Limits.ExternalOpticsTransmission, 2))
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                _irsdk.RadioMetricData.ExternalOpticsTransmission = value;
                OnImageParametersChanged(new ImageParametersChangedEventArgs());
            }
        }

        /// <summary>
        /// Gets/Sets atmospheric temperature.
        /// </summary>
        public double AtmosphericTemperature
        {
            get { return _irsdk.RadioMetricData.AtmosphericTemperature; }
            set
            {
                if (value < _irsdk.KelvinToCurrentOutput(Limits.AtmosphericTemperature.Minimum) ||
                    value > _irsdk.KelvinToCurrentOutput(Limits.AtmosphericTemperature.Maximum))
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _irsdk.RadioMetricData.AtmosphericTemperature = value;

                OnImageParametersChanged(new ImageParametersChangedEventArgs());
            }
        }

        /// <summary>
        /// Gets/Sets relative humidity as a value between 0 and 1.
        /// </summary>
        public double RelativeHumidity
        {
            get  { return _irsdk.RadioMetricData.RelativeHumidity; }
            set
            {
                if (!IsInRange(value, Limits.RelativeHumidity, 2))
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _irsdk.RadioMetricData.RelativeHumidity = value;

                OnImageParametersChanged(new ImageParametersChangedEventArgs());
            }
        }

        /// <summary>
        /// Gets/Sets external optics temperature.
        /// </summary>
        public double ExternalOpticsTemperature
        {
            get
            {
                return _irsdk.RadioMetricData.ExternalOpticsTemperature;
            }
            set
            {
                if (value < _irsdk.KelvinToCurrentOutput(Limits.ExternalOpticsTemperature.Minimum)||
                    value > _irsdk.KelvinToCurrentOutput(Limits.ExternalOpticsTemperature.Maximum))
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _irsdk.RadioMetricData.ExternalOpticsTemperature = value;
                OnImageParametersChanged(new ImageParametersChangedEventArgs());
            }
        }

        /// <summary>
        /// Gets/Sets distance to object in meters or feet.
        /// If the resolution of the value is too high for the backend, the value is truncated
        /// to the max resolution.
        /// </summary>
        public double Distance
        {
            get
            {
                if(_irsdk.DistanceUnit != DistanceUnit.Feet)
                    return _irsdk.RadioMetricData.Distance;

                return IrsdkWrapper.MetricToFeet(_irsdk.RadioMetricData.Distance);
            }
            set
            {
                // The limit is checked on the value after any feet conversion.
                value = _irsdk.DistanceUnit == DistanceUnit.Feet ? 
                    IrsdkWrapper.FeetToMetric(value) : value;
                if (!IsInRange(value, Limits.Distance, 2))
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _irsdk.RadioMetricData.Distance = value;

                OnImageParametersChanged(new ImageParametersChangedEventArgs());
            }
        }

        /// <summary>
        /// Gets/Sets emissivity as a normalized value between 0 and 1 (but never 0)
        /// If the resolution of the value is too high for the backend, the value is truncated
        /// to the max resolution.
        /// </summary>
        public double Emissivity
        {
            get
            {
                return _irsdk.RadioMetricData.Emissivity;
            }
            set
            {
                if (!IsInRange(value, Limits.Emissivity, 2))
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _irsdk.RadioMetricData.Emissivity = value;
                OnImageParametersChanged(new ImageParametersChangedEventArgs());
            }
        }

        /// <summary>
        /// Gets/Sets transmission as a normalized value between 0 and 1
        /// </summary>
        public double Transmission
        {
            get
            {
                return _irsdk.RadioMetricData.Transmission;
            }
            set
            {
                if (!IsInRange(value, Limits.Transmission, 2))
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _irsdk.RadioMetricData.Transmission = value;
                OnImageParametersChanged(new ImageParametersChangedEventArgs());
            }
        }

        /// <summary>
        /// Compares differences rounded to the given decimals, so values just past a bound still
        /// pass. Example with precision 2: 1.004 against a maximum of 1 rounds to 0.00 and is
        /// accepted.
        /// </summary>
        private static bool IsInRange(double value, Range<double> range, int precision = 2)
        {
            if (Math.Round(value - range.Minimum, precision) < 0 ||
                Math.Round(value - range.Maximum, precision) > 0)
            {
                return false;
            }
            return true;
        }
    }
}
