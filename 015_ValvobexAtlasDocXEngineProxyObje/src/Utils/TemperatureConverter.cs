using System;
using System.Linq;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects.Utils
{
    /// <summary>
    /// Provides simple temperature conversions
    /// </summary>
    internal static class TemperatureConverter
    {
        /// <summary>
        /// Absolute zero in Celsius
        /// </summary>
        private const double ZERO_C = 273.15;   // Absolute zero in Celsius

        /// <summary>
        /// Converts from Kelvin to Celcius
        /// </summary>
        /// <param name="val">Value in Kelvin</param>
        /// <returns>Value in Celcius</returns>
        public static double KelvinToCelsius(double val)
        {
            // ZERO_C is the 273.15 offset between the scales, so 300 K gives 26.85 °C. There is no
            // range check here; values below 0 K pass through.
            return val - ZERO_C;
        }

        /// <summary>
        /// Converts from Celsius to Kelvin
        /// </summary>
        /// <param name="val">Value in Celsius</param>
        /// <returns>Value in Kelvin</returns>
        public static double CelsiusToKelvin(double val)
        {
            val = val + ZERO_C;
            // Throws for results below 0 K, i.e. inputs below -273.15 °C; -300 gives -26.85 and
            // throws.
            if (val < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            return val;
        }

        /// <summary>
        /// Converts from Kelvin to Fahrenheit
        /// </summary>
        /// <param name="val">Value in Kelvin</param>
        /// <returns>Value in Fahrenheit</returns>
        public static double KelvinToFahrenheit(double val)
        {
            val -= ZERO_C;
            // Worked example for 300 K: 26.85, times 9 is 241.65, divided by 5 is 48.33, plus 32
            // is 80.33 °F.
            val *= 9;
            val /= 5;
            val += 32;
            return val;
        }

        /// <summary>
        /// Converts from Fahrenheit to Kelvin
        /// </summary>
        /// <param name="val">Value in Fahrenheit</param>
        /// <returns>Value in Kelvin</returns>
        public static double FahrenheitToKelvin(double val)
        {
            val -= 32;
            val *= 5;
            val /= 9;
            val += ZERO_C;

            // 32 °F gives 0, 0, 0, then 273.15 K. Inputs below about -459.67 °F end below 0 K and
            // throw.
            if (val < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            return val;
        }
    }
}
