/*
 * Formats a bound measurement as text: the value with a fixed number of decimals, the unit for its
 * kind and an optional squared or cubed mark. As a MarkupExtension it can be used inline in XAML,
 * where ProvideValue hands out one shared instance.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using Valvobex.Atlas.Wpf.UI.ViewModels;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    public class MeasurementMultiValueConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// Created on the first ProvideValue call and shared by every inline use; Convert keeps no
        /// state between calls.
        /// </summary>
        static MeasurementMultiValueConverter _converter;
        public object Convert(object[] values, Type targetType,
                              object parameter, CultureInfo culture)
        {
            var result = "";
            // Returns empty text while any of the bindings is still unset or null.
            if (values == null || values.Length == 0 || values.Any(x => x == null || x == DependencyProperty.UnsetValue))
                return result;
            // The parameter must be a UnitsProxy; any other parameter makes the next line throw.
            var p = parameter as UnitsProxy;
            var distanceUnit = p.DistanceUnit;
            var temperatureUnit = p.TemperatureUnit;
            
            // The binding order is fixed: value, precision, dimensions, then unit type.
            var value = (double) values[0];
            var precision = (int) values[1];
            var dimensions = (int) values[2];
            var unitType = (UnitType) values[3];

            // Temperature values use the proxy's temperature unit, and every other unit type uses
            // the distance unit.
            var unitString = unitType == UnitType.Temperature
                ? TemperatureUnitStringConverter.Convert(temperatureUnit)
                : DistanceUnitStringConverter.Convert(distanceUnit);

            // The "n" format adds group separators using the current thread culture. For example,
            // 1234.5 with precision 1, dimensions 2 and unit string U gives "1,234.5U²" in English
            // cultures; dimensions other than 2 or 3 add no mark.
            var formatString = "n" + precision;
            var dimensionsString = "";
            if (dimensions == 2)
                dimensionsString = "²";
            if (dimensions == 3)
                dimensionsString = "³";

            result = value.ToString(formatString) + unitString + dimensionsString;

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
                                    object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _converter ?? (_converter = new MeasurementMultiValueConverter());
        }
    }
    
}
