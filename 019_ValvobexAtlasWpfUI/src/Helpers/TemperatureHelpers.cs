/*
 * Formats a temperature with one decimal, or none once its magnitude exceeds 99.5, in the current
 * culture: 12.34 gives 12.3, 99.6 gives 100.
 */
using System;
using System.Globalization;

namespace Valvobex.Atlas.Wpf.UI.Helpers
{
    internal static class TemperatureHelpers
    {
        public static string RoundTemperature(this double value)
        {
            int decimals = 1;

            var dValue = value;
            if (Math.Abs(dValue) > 99.5)
            {
                decimals = 0;
            }

            return dValue.ToString("F" + decimals, CultureInfo.CurrentCulture);
        }
    }
}
