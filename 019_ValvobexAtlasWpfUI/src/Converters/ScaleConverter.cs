/*
 * Returns Constant times the factor in the converter parameter, divided by the bound double.
 */
using System;
using System.Windows.Data;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    public class ScaleConverter : IValueConverter
    {
        int m_Constant = 1;
        public int Constant
        {
            get { return m_Constant; }
            set { m_Constant = value; }
        }

        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            double factor = double.NaN;
            // A string parameter is parsed with the current culture; a parameter that is neither a
            // double nor a string leaves NaN and throws below.
            if (parameter is double)
                factor = (double)parameter;
            else if (parameter is string)
                factor = double.Parse((string)parameter);

            var height = (double)value;

            if ((height == 0) || double.IsNaN(factor))
                throw new ArgumentException("Scale convertion failed");

            // For example, the parameter "10", a value of 2.0 and the default Constant of 1 give
            // 5.0. A value of zero throws an ArgumentException.
            return m_Constant * (factor / height);
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

    }
}
