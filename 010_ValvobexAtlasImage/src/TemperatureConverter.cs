/*
 * Converts temperatures between Kelvin, Celsius and Fahrenheit, and maps between the Atlas
 * TemperatureUnit and the Cronos OutputUnit enums. Convert always goes through Kelvin: it turns
 * the source value into Kelvin and then Kelvin into the target unit. The conversions into Kelvin
 * reject results below absolute zero, while the conversions out of Kelvin accept any input.
 */
using System;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Provides methods for performing conversions between temperature units.
    /// </summary>
    public static class TemperatureConverter
    {
        /// <summary>
        /// This is the offset between the two scales: 0 °C is 273.15 K.
        /// </summary>
        private const double ZERO_C = 273.15;

        /// <summary>
        /// Convert the specified value from Kelvin to Celcius.
        /// </summary>
        public static double KelvinToCelsius(double val)
        {
                return val - ZERO_C;
        }
        /// <summary>
        /// Convert the specified value from Celsius to Kelvin.
        /// </summary>
        public static double CelsiusToKelvin(double val)
        {
                val = val + ZERO_C;
                // A result below absolute zero throws. For example, -300 °C gives -26.85 K.
                // KelvinToCelsius has no matching check.
                if (val < 0)
                    throw new ArgumentOutOfRangeException();
                return val;
        }
        /// <summary>
        /// Convert the specified value from Kelvin to Fahrenheit.
        /// </summary>
        public static double KelvinToFahrenheit(double val)
        {
                val -= ZERO_C;
                // For example, 300 K becomes 26.85 °C, then 48.33, then 80.33 °F.
                val = (val * 9.0 / 5.0);
                val += 32;
                return val;
        }
        /// <summary>
        /// Convert the specified value from Fahrenheit to Kelvin.
        /// </summary>
        public static double FahrenheitToKelvin(double val)
        {
                val -= 32;
                // For example, 212 °F becomes 180, then 100, then 373.15 K. An input of -500 °F
                // gives -22.41 K, which throws.
                val = val * 5.0 / 9.0;
                val += ZERO_C;
                if (val < 0)
                    throw new ArgumentOutOfRangeException();
                return val;
        }
        /// <summary>
        /// Convert the specified temperature from one unit to another.
        /// </summary>
        public static double Convert(double currentValue, TemperatureUnit currentUnit, TemperatureUnit newUnit)
        {
                // The value is returned unchanged when both units are the same, even for Signal.
                // This skips the below-absolute-zero checks.
                if (currentUnit == newUnit)
                {
                    return currentValue;
                }
                double tempInKelvin = 0;
                // For example, 100 °C becomes 373.15 K here and then 212 °F below. When the units
                // differ and the source is Signal or any other unlisted unit, the default case
                // throws NotImplementedException.
                switch (currentUnit)
                {
                    case TemperatureUnit.Celsius:
                        tempInKelvin = TemperatureConverter.CelsiusToKelvin(currentValue);
                        break;
                    case TemperatureUnit.Fahrenheit:
                        tempInKelvin = TemperatureConverter.FahrenheitToKelvin(currentValue);
                        break;
                    case TemperatureUnit.Kelvin:
                        tempInKelvin = currentValue;
                        break;
                    default:
                        throw new NotImplementedException();
                }
                double temp = 0;
                // A Signal target with a different source unit also ends in the default case and
                // throws.
                switch (newUnit)
                {
                    case TemperatureUnit.Celsius:
                        temp = TemperatureConverter.KelvinToCelsius(tempInKelvin);
                        break;
                    case TemperatureUnit.Fahrenheit:
                        temp = TemperatureConverter.KelvinToFahrenheit(tempInKelvin);
                        break;
                    case TemperatureUnit.Kelvin:
                        temp = tempInKelvin;
                        break;
                    default:
                        throw new NotImplementedException();
                }
                return temp;            
        }

        internal static TemperatureUnit ConvertFromAdapter(Cronos.IR.Formats.OutputUnit unit)
        {
            switch(unit)
            {
                case Cronos.IR.Formats.OutputUnit.Celsius:
                    return TemperatureUnit.Celsius;
                case Cronos.IR.Formats.OutputUnit.Fahrenheit:
                    return TemperatureUnit.Fahrenheit;
                case Cronos.IR.Formats.OutputUnit.Kelvin:
                    return TemperatureUnit.Kelvin;
                case Cronos.IR.Formats.OutputUnit.Signal:
                    return TemperatureUnit.Signal;
                // An unrecognized OutputUnit falls back to Celsius instead of throwing, unlike
                // Convert.
                default:
                    return TemperatureUnit.Celsius;
            }
        }

        internal static Cronos.IR.Formats.OutputUnit ConverToAdapter(TemperatureUnit unit)
        {
            switch (unit)
            {
                case TemperatureUnit.Celsius:
                    return Cronos.IR.Formats.OutputUnit.Celsius;
                case TemperatureUnit.Fahrenheit:
                    return Cronos.IR.Formats.OutputUnit.Fahrenheit;
                case TemperatureUnit.Kelvin:
                    return Cronos.IR.Formats.OutputUnit.Kelvin;
                case TemperatureUnit.Signal:
                    return Cronos.IR.Formats.OutputUnit.Signal;
                // An unrecognized TemperatureUnit likewise maps to Celsius.
                default:
                    return Cronos.IR.Formats.OutputUnit.Celsius;
            }
        }
    }
}
