/*
 * Maps a temperature unit to the symbol shown after values; Signal gets an empty string and any
 * other value throws ArgumentOutOfRangeException.
 */
using System;
using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.Wpf.UI.Helpers
{
    internal static class TemperatureUnitHelpers
    {
        internal static string ToUnitString(this TemperatureUnit temperatureUnit)
        {
            switch (temperatureUnit)
            {
                case TemperatureUnit.Celsius:
                    return "°C";
                case TemperatureUnit.Fahrenheit:
                    return "°F";
                case TemperatureUnit.Kelvin:
                    return "K";
                // Signal is listed explicitly so it yields no symbol instead of reaching the
                // throwing default.
                case TemperatureUnit.Signal:
                    return string.Empty;
                default:
                    throw new ArgumentOutOfRangeException("temperatureUnit");
            }
        }
    }
}
