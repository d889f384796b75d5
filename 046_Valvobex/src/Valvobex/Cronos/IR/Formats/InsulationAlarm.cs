/*
 * Extends the alarm with indoor and outdoor air temperatures and an insulation factor. From these
 * it computes a limit temperature that lies between the two temperatures in proportion to the
 * factor. The isotherm, area, coverage threshold and reserved value are plain stored properties.
 */
using System.Resources;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Permissions;

namespace Valvobex.Cronos.IR.Formats
{
    public class InsulationAlarm : Alarm, IInsulationAlarm
    {
        private double _indoorAirTemp;
        private double _insulationFactor;
        private double _outdoorAirTemp;
        private int _reserved;
        private IIsotherm _isotherm;
        private IArea _measurementRectangle;
        private double _isoCoverageThreshold;

        /// <summary>
        /// Numbers start at zero and references at null.
        /// </summary>
        public InsulationAlarm()
        {
            _indoorAirTemp = (0.0);
            _insulationFactor = (0.0);
            _outdoorAirTemp = (0.0);
            _reserved = 0;
            _isotherm = null;
            _measurementRectangle = null;
            _isoCoverageThreshold = (0.0);
        }

        public virtual double IndoorAirTemperature
        {
            get
            {
                return _indoorAirTemp;
            }
            set
            {
                _indoorAirTemp = value;
            }
        }

        public virtual double InsulationFactor
        {
            get
            {
                return _insulationFactor;
            }
            set
            {
                _insulationFactor = value;
            }
        }

        public virtual double OutdoorAirTemperature
        {
            get
            {
                return _outdoorAirTemp;
            }
            set
            {
                _outdoorAirTemp = value;
            }
        }

        public virtual int Reserved
        {
            get
            {
                return _reserved;
            }
            set
            {
                _reserved = value;
            }
        }

        public virtual IIsotherm Isotherm
        {
            get
            {
                return _isotherm;
            }
            set
            {
                _isotherm = value;
            }
        }

        public virtual IArea Area
        {
            get
            {
                return _measurementRectangle;
            }
            set
            {
                _measurementRectangle = value;
            }
        }

        public virtual double IsoCoverageThreshold
        {
            get
            {
                return _isoCoverageThreshold;
            }
            set
            {
                _isoCoverageThreshold = value;
            }
        }
        /// <summary>
        /// factor is a whole percent: result = indoor − (100 − factor)/100 × (indoor − outdoor).
        /// For example, factor 80, indoor 20 and outdoor 0 give 20 − 0.2 × 20 = 16. Factor 100
        /// returns the indoor temperature and 0 returns the outdoor one. Nothing is clamped, so a
        /// factor outside 0..100 extrapolates past either temperature.
        /// </summary>
        public static double InsulationLimit(int factor, double indoorTemp, double outdoorTemp)
        {
            return (indoorTemp - (100 - factor) / 100.0 * (indoorTemp - outdoorTemp));
        }

        public virtual double InsulationLimit()
        {
            double indoorAir = _indoorAirTemp;
            // The stored factor is a fraction that is first rounded to a whole percent: 0.8 gives
            // 80.5, truncated to 80. Unlike the humidity calculation, it is not clamped to 0..100.
            return (indoorAir - (100 - (int)((_insulationFactor * 100) + 0.5)) / 100.0 *
                (indoorAir - _outdoorAirTemp));
        }
    }
}
