/*
 * Builds a Rect from bound values: four values are read as x, y, width and height, and any other
 * count as width and height at the origin.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    public class RectMultiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType,
                              object parameter, System.Globalization.CultureInfo culture)
        {
            // These zeros stay for any value not reached when a conversion throws. For example,
            // the values 5, "abc", 10 and 20 give Rect(5,0,0,0).
            double x = 0;
            double y = 0;
            double width = 0;
            double height = 0;

            try
            {
                // Any count other than four takes the two-value path; with fewer than two values,
                // the index error is swallowed by the catch.
                if (values.Length == 4)
                {
                    x = System.Convert.ToDouble(values[0]);
                    y = System.Convert.ToDouble(values[1]);
                    width = System.Convert.ToDouble(values[2]);
                    height = System.Convert.ToDouble(values[3]);
                }
                else
                {
                    // Support a minimal size, just width and height, so x and y are zero
                    x = 0;
                    y = 0;
                    width = System.Convert.ToDouble(values[0]);
                    height = System.Convert.ToDouble(values[1]);
                }

            }
// ReSharper disable EmptyGeneralCatchClause
            catch (Exception) { }
// ReSharper restore EmptyGeneralCatchClause

            var rect = new Rect(x, y, width, height);
            return rect;
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
                                    object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }
    }
}
