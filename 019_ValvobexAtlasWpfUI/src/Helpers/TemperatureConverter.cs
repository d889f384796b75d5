using System;
using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.Wpf.UI.Helpers
{
    /// <summary>
    /// Helper class to convert temperatures.
    /// </summary>
    public static class TemperatureConverter
    {
        /// <summary>
        /// This is the offset between the Kelvin and Celsius scales.
        /// </summary>
        private const double ZERO_C = 273.15;

        /// <summary>
        /// Converts KELVIN to CELCIUS.
        /// </summary>
        public static double KelvinToCelsius(double val)
        {
            // No range check is done here, so 0 K gives -273.15.
            return val - ZERO_C;
        }

        /// <summary>
        /// Converts CELCIUS to KELVIN
        /// </summary>
        /// <remarks>If the resulting value is less than zero( 0 ), <see cref="ArgumentOutOfRangeException"/> will be thrown.</remarks>
        public static double CelsiusToKelvin(double val)
        {
            val = val + ZERO_C;
            // Results below absolute zero are rejected. For example, -300 °C gives -26.85 K and
            // throws.
            if (val < 0) throw new ArgumentOutOfRangeException();
            return val;
        }

        /// <summary>
        /// Converts KELVIN to FAHRENHEIT.
        /// </summary>
        public static double KelvinToFahrenheit(double val)
        {
            // For example, 300 K becomes 26.85 °C, then 48.33, then 80.33 °F.
            val = val - ZERO_C;             // ----->    Celsius

            val = val*9/5;                  // Apply the Fahrenheit's magnitude factor (Celsius * 9/5), i.e.
            //                                  read:   Convert to Fahrenheit, 1.8x the Celsius Scale
            val = val + 32;                 // Apply the offset value

            return val;
        }

        /// <summary>
        /// Converts FAHRENHEIT to KELVIN.
        /// </summary>
        /// <remarks>If the resulting value is less than zero( 0 ), <see cref="ArgumentOutOfRangeException"/> will be thrown.</remarks>
        public static double FahrenheitToKelvin(double val)
        {
            // For example, 212 °F becomes 180, then 100 °C, then 373.15 K.
            val = val - 32;                 // Apply the offset value

            val = val*5/9;                  // Apply the Celsius magnitude factor (Fahrenheit * 5/9), i.e.
            //                                  Read:   Convert to Celsius, 0.56x the Fahrenheit Scale

            val = val + ZERO_C;             // Apply the offset value

            if (val < 0) throw new ArgumentOutOfRangeException();
            return val;
        }

        /// <summary>
        /// Converts from one temperature unit to another
        /// </summary>
        /// <exception cref="NotImplementedException">if the unit is not recognized, this exception is thrown.</exception>
        public static double Convert(double currentValue, TemperatureUnit currentUnit, TemperatureUnit newUnit)
        {
            // A value in the same unit is returned unchanged, without the unit checks or range
            // checks below.
            if (currentUnit == newUnit) return currentValue;

            double kelvinValue = 0.0;
            // Every conversion goes through Kelvin, so only Celsius and Fahrenheit inputs are
            // range-checked. A Kelvin input passes as is, and units without a case here throw.
            switch (currentUnit)
            {
                case TemperatureUnit.Celsius:
                    kelvinValue = CelsiusToKelvin(currentValue);
                    break;
                case TemperatureUnit.Fahrenheit:
                    kelvinValue = FahrenheitToKelvin(currentValue);
                    break;
                case TemperatureUnit.Kelvin:
                    kelvinValue = currentValue;
                    break;
                default:
                    throw new NotImplementedException();
            }

            double result = 0.0;
            switch (newUnit)
            {
                case TemperatureUnit.Celsius:
                    result = KelvinToCelsius(kelvinValue);
                    break;
                case TemperatureUnit.Fahrenheit:
                    result = KelvinToFahrenheit(kelvinValue);
                    break;
                case TemperatureUnit.Kelvin:
                    result = kelvinValue;
                    break;

                default:
                    throw new NotImplementedException();
            }

            return result;
        }
    }

}
