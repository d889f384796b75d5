/*
 * Turns temperatures, distances and temperature units into display strings and back for WPF
 * bindings. UnitsProxy is a Freezable that holds the chosen temperature and distance units as
 * dependency properties. It is passed as the ConverterParameter to TemperatureStringConverter and
 * DistanceStringConverter, which append the matching unit symbol and return null when the
 * parameter is not a UnitsProxy. The ConvertBack methods keep only digits, the culture's decimal
 * separator and, for temperatures, '-', then parse what remains. Typed unit symbols are therefore
 * ignored, and empty or unparsable text yields 0.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    /// <summary>
    /// Contains a set of properties to use instead of the converter returns the symbols instead
    /// </summary>
    public class UnitsProxy : Freezable
    {
        /// <summary>
        /// Freezable requires this override so WPF can create copies of the proxy. It returns a
        /// blank instance, and the framework's cloning then copies the property values onto it.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new UnitsProxy();
        }

        /// <summary>
        /// Both properties default to the enum member whose value is 0.
        /// </summary>
        public static readonly DependencyProperty TemperatureUnitProperty =
            DependencyProperty.Register("TemperatureUnit", typeof (TemperatureUnit), typeof (UnitsProxy),
                new PropertyMetadata(default(TemperatureUnit)));

        public static readonly DependencyProperty DistanceUnitProperty =
            DependencyProperty.Register("DistanceUnit", typeof (DistanceUnit), typeof (UnitsProxy),
                new PropertyMetadata(default(DistanceUnit)));

        /// <summary>
        /// The Temperature unit that the temperature converter converts to.
        /// </summary>
        public TemperatureUnit TemperatureUnit
        {
            get { return (TemperatureUnit) GetValue(TemperatureUnitProperty); }
            set { SetValue(TemperatureUnitProperty, value); }
        }

        public DistanceUnit DistanceUnit
        {
            get { return (DistanceUnit) GetValue(DistanceUnitProperty); }
            set { SetValue(DistanceUnitProperty, value); }
        }
    }

    /// <summary>
    /// Converts a temperature unit to a string containing the unit symbol
    /// </summary>
    public class TemperatureUnitStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed TemperatureUnit, so null or any other type throws on this
            // cast.
            TemperatureUnit unit = (TemperatureUnit)value;
            return Convert(unit);
        }

        /// <summary>
        /// This is shared with TemperatureStringConverter so both show the same symbols. An
        /// unlisted unit shows '?' rather than throwing.
        /// </summary>
        internal static string Convert(TemperatureUnit u)
        {
            TemperatureUnit unit = u;
            switch (unit)
            {
                case TemperatureUnit.Celsius:
                    return "°C";
                case TemperatureUnit.Fahrenheit:
                    return "°F";
                case TemperatureUnit.Kelvin:
                    return "K";
                case TemperatureUnit.Signal:
                    return "S";
                default:
                    return "?";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Converts a temperature leaving out the unit
    /// </summary>
    public class TemperatureNoUnitStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double number = (double)value;
            // Always shows one decimal in the binding culture. For example, 21.46 gives '21.5' in
            // en-US and '21,5' in de-DE.
            return String.Format(culture, "{0:0.0}", number);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var s = value as string;
            if (String.IsNullOrWhiteSpace(s))
            {
                return 0.0;
            }

            // Only the first character of the culture's separator is used as the filter character.
            var decimalSeparator = culture.NumberFormat.NumberDecimalSeparator.First();
            // Every character that is not a digit, the separator or '-' is dropped, so negative
            // input stays negative.
            var numberString = new string(s.Where(x => Char.IsDigit(x) || x == decimalSeparator || x == '-').ToArray());

            double result = 0;
            // TryParse's return value is not checked, and a failed parse leaves result at 0. For
            // example, '-' or '1.2.3' in en-US converts to 0.
            double.TryParse(numberString, NumberStyles.Float, culture, out result);

            return result;
        }
    }

    /// <summary>
    /// Converts a temperature to a string containing the temperature number and the unit
    /// </summary>
    public class TemperatureStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var proxy = parameter as UnitsProxy;
            if (proxy == null)
            {
                return null;
            }

            string unitSymbol = TemperatureUnitStringConverter.Convert(proxy.TemperatureUnit);

            double number = (double)value;
            // For example, -3.04 with Celsius in en-US formats as '-3.0°C'.
            string s = String.Format(culture, "{0:0.0}{1}", number, unitSymbol);
            // When the number is negative, '-' is added if the formatted text lacks it, so a
            // negative temperature is never shown without a leading '-'.
            if (number < 0)
            {
                if (!s.StartsWith("-"))
                {
                    s = "-" + s;
                }
            }
            return s;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var s = value as string;
            if (String.IsNullOrWhiteSpace(s))
            {
                return 0.0;
            }

            var decimalSeparator = culture.NumberFormat.NumberDecimalSeparator.First();
            // The '-' is kept so negative temperatures round-trip. For example, '-3,5°C' in de-DE
            // filters to '-3,5' and parses as -3.5.
            var numberString = new string(s.Where(x => Char.IsDigit(x) || x == decimalSeparator || x == '-').ToArray());

            double result = 0;
            double.TryParse(numberString, NumberStyles.Float, culture, out result);

            return result;
        }
    }

    public class DistanceStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var proxy = parameter as UnitsProxy;
            if (proxy == null)
            {
                return null;
            }

            // DistanceUnitStringConverter supplies the symbol here, in the same way
            // TemperatureUnitStringConverter does for temperatures.
            string unitSymbol = DistanceUnitStringConverter.Convert(proxy.DistanceUnit);

            double number = (double)value;
            return String.Format(culture, "{0:0.0}{1}", number, unitSymbol);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var s = value as string;
            if (String.IsNullOrWhiteSpace(s))
            {
                return 0.0;
            }

            var decimalSeparator = culture.NumberFormat.NumberDecimalSeparator.First();
            // Only digits and the separator survive here, so any sign is dropped. For example,
            // '-2.5m' in en-US parses as 2.5.
            var numberString = new string(s.Where(x => Char.IsDigit(x) || x == decimalSeparator).ToArray());

            double result = 0;
            double.TryParse(numberString, NumberStyles.Float, culture, out result);

            return result; 
        }
    }
}
