/*
 * Extends the alarm with the inputs of a humidity check: alarm level, air temperature, air
 * humidity, condition, isotherm, area and coverage threshold. From these it computes, with the
 * Magnus formula, the temperature at which the relative humidity would reach the alarm level.
 * Temperatures go in and come out in kelvin, and the calculation converts to Celsius internally.
 */
using System;
using System.Resources;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Permissions;

namespace Valvobex.Cronos.IR.Formats
{
    public class HumidityAlarm : Alarm, IHumidityAlarm
    {
        /// <summary>
        /// The offset between kelvin and Celsius, used by both conversion helpers.
        /// </summary>
        static double ZERO_C = 273.15;

        private double _relativeHumidityAlarmLevel;
        private double _atmosphericTemperature;
        private double _relativeAirHumidity;
        private AlarmCondition _alarmCondition;
        private IIsotherm _isotherm;
        private IArea _measurementRectangle;
        private double _isoCoverageThreshold;

        /// <summary>
        /// Numeric inputs start at zero, references at null, and the condition at Match.
        /// </summary>
        public HumidityAlarm()
        {
            _relativeHumidityAlarmLevel = (0.0);
            _atmosphericTemperature = (0.0);
            _relativeAirHumidity = (0.0);
            _alarmCondition = AlarmCondition.Match;
            _isotherm = null;
            _measurementRectangle = null;
            _isoCoverageThreshold = (0.0);
        }

        public virtual AlarmCondition AlarmCondition
        {
            get
            {
                return _alarmCondition;
            }
            set
            {
                _alarmCondition = value;
            }
        }

        public virtual double AtmosphericTemperature
        {
            get
            {
                return _atmosphericTemperature;
            }
            set
            {
                _atmosphericTemperature = value;
            }
        }

        public virtual double RelativeAirHumidity
        {
            get
            {
                return _relativeAirHumidity;
            }
            set
            {
                _relativeAirHumidity = value;
            }
        }

        public virtual double RelativeHumidityAlarmLevel
        {
            get
            {
                return _relativeHumidityAlarmLevel;
            }
            set
            {
                _relativeHumidityAlarmLevel = value;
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
        public static double CalculateRelativeHumidityAlarmTemperature(double factor, double atmTemp, double relHum)
        {
            // factor is a fraction that is rounded to a whole percent and clamped to 0..100. For
            // example, 0.7 gives 70.5, truncated to 70; 1.2 gives 120, clamped to 100; and -0.3
            // gives -29, clamped to 0.
            var iRelativeHumidityAlarmValue = (int)((factor * 100) + 0.5);
            if (iRelativeHumidityAlarmValue > 100)
            {
                iRelativeHumidityAlarmValue = 100;
            }
            else if (iRelativeHumidityAlarmValue < 0)
            {
                iRelativeHumidityAlarmValue = 0;
            }
            // Despite its name this is a double. atmTemp is read as kelvin, so 293.15 becomes 20.
            var iAtmosphericTemp = KelvinToCelsius(atmTemp);

            // calculate relative humidity alarm temperature using
            // the Magnus formula
            double dPartialPressure = (relHum * 0.611) * 100.0 / (iRelativeHumidityAlarmValue * 0.611);
            // The two 0.611 factors cancel, so p = relHum*100/level, and a level of 0 makes p
            // infinite. Log(e^x * p) equals x + ln p, where x = 17.27T/(T+237.3). Worked example:
            // factor 0.7, atmTemp 293.15 and relHum 0.5 give p ≈ 0.714, x ≈ 1.342 and x + ln p ≈
            // 1.006. That makes dTempTemp ≈ 16.17 and the result 237.3/16.17 ≈ 14.68 °C.
            double dTempTemp = (17.27 / (System.Math.Log(System.Math.Pow(System.Math.E, ((iAtmosphericTemp * 17.27) / (iAtmosphericTemp + 237.3))) * dPartialPressure))) - 1;
            // The Celsius result goes back to kelvin, about 287.83 in the example above.
            return CelsiusToKelvin(237.3 / dTempTemp);
        }

        public virtual double CalculateRelativeHumidityAlarmTemperature()
        {
            // Uses the stored fields, so RelativeHumidityAlarmLevel must hold a fraction and
            // AtmosphericTemperature must be in kelvin, as in the static form.
            return CalculateRelativeHumidityAlarmTemperature(_relativeHumidityAlarmLevel, _atmosphericTemperature, _relativeAirHumidity);
        }

        static double KelvinToCelsius(double value) 
        {
            return (value - ZERO_C);
        }

        static double CelsiusToKelvin(double value) 
        {
            return (ZERO_C + value);
        }
    }
}
