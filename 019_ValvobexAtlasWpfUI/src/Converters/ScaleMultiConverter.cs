/*
 * Returns Constant times the parameter, divided by the bound double, with a Size as the first
 * value. DefaultValue replaces the parameter when the size is taller than Limit.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    public class ScaleMultiConverter : IMultiValueConverter
    {
        int mConstant = 1;
        public int Constant
        {
            get { return mConstant; }
            set { mConstant = value; }
        }

        /// <summary>
        /// Compared with the Size height. Left at its default of 0, any positive height replaces
        /// the parameter with DefaultValue.
        /// </summary>
        public double Limit { get; set; }

        public double DefaultValue { get; set; }

        public object Convert(object[] values, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            var size = (Size)values[0];
            var control = (double)values[1];
            double toScale = double.NaN;
            if (parameter is double)
                toScale = (double)parameter;
            else if (parameter is string)
                toScale = double.Parse((string)parameter);

            if (size.Height > Limit)
            {
                toScale = DefaultValue;
            }

            if ((control == 0) || double.IsNaN(toScale))
                throw new ArgumentException("Scale convertion failed");

            // For example, with a parameter of 12, a control value of 3 and a Limit of 100, a
            // height of 80 gives 4.0, and a height of 120 with a DefaultValue of 6 gives 2.0.
            return mConstant * (toScale / control);
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }
    }
}
