/*
 * A WPF multi-value converter for use in a MultiBinding; it converts only from source to target,
 * as ConvertBack throws NotImplementedException.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Valvobex.Atlas.Wpf.UI.Views
{
    public class ToIsPlottedConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
                                    object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
