using System;
using System.Globalization;
using System.Windows.Data;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    /// <summary>
    /// Converter for rounding a temperature, removing decimals when the temperature gets too high to fit in the available textbox space.
    /// </summary>
    public class TemperatureRounderConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter is parsed with the current culture and must be an integer string; it
            // defaults to one decimal.
            int decimalsToShow = parameter != null ? int.Parse(parameter.ToString()) : 1;

            double temperature = (double)value;

            // Past 99.5 the value rounds to three digits, so decimals are dropped to keep the text
            // narrow. For example, 123.46 shows as "123".
            if (Math.Abs(temperature) > 99.5)
            {
                decimalsToShow = 0;
            }

            return temperature.ToString("F" + decimalsToShow, CultureInfo.CurrentCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                // Parsing uses the current culture, matching the culture Convert formats with, so
                // the decimal separator round-trips.
                return Double.Parse((string) value, NumberStyles.Number, CultureInfo.CurrentCulture);
            }

            return value;
        }
    }
}
