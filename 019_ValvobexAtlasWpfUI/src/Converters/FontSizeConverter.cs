/*
 * Picks one of two font sizes from the converter parameter, depending on whether the first bound
 * value, a width, is below 320.
 */
using System;
using System.Windows.Data;
using System.Linq;
using System.Globalization;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    public class FontSizeConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var paramString = (string)parameter;
            var paramArray = paramString.Split(',');
            var valWidth = (double)values[0];
            var paramSizes = paramArray.Select(s => double.Parse(s, NumberFormatInfo.InvariantInfo)).ToList();
            // The parameter holds two comma-separated invariant-culture doubles, with the
            // smaller-width size first. For example, "10,14" gives 10.0 for a width of 300 and
            // 14.0 for a width of exactly 320.
            return valWidth < 320 ? paramSizes[0] : paramSizes[1];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
