/*
 * Combines the first two values of a multi-binding into a Tuple of objects, so values A and B give
 * (A, B). Extra values are ignored, and fewer than two throw IndexOutOfRangeException.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Valvobex.Atlas.Wpf.UI.Views
{
    public class ToArrayConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new Tuple<object, object>(values[0], values[1]);
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
                                    object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
