/*
 * Divides a Thickness given in the converter parameter by the bound scale factor, so that a margin
 * or border inside a scaled element keeps the same size once the scale is applied.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    /// <summary>
    /// Scales a thickness to get it constant after scaling.
    /// </summary>
    public class ThicknessScaleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var parameterstring = (string) parameter;
            // The parameter must be a comma-separated string, and a null or non-string parameter
            // throws here. Each part is parsed with the invariant culture, so '.' is always the
            // decimal separator whatever the UI culture.
            var parameterStrings = parameterstring.Split(',');
            // The value must be a boxed double. A scale factor of 0 makes every component
            // infinite.
            var scaleFactor = (double)value;
            var thickness = parameterStrings.Select(s => Double.Parse(s, NumberFormatInfo.InvariantInfo)).ToList();

            switch (thickness.Count)
            {
                case 4:
                    return new Thickness(
                        thickness[0]/scaleFactor,
                        thickness[1]/scaleFactor,
                        thickness[2]/scaleFactor,
                        thickness[3]/scaleFactor
                        );

                // Two numbers are read as horizontal and then vertical. For example, '2,4' at
                // scale 2 gives left 1, top 2, right 1 and bottom 2.
                case 2:
                    return new Thickness(
                        thickness[0] / scaleFactor,
                        thickness[1] / scaleFactor,
                        thickness[0] / scaleFactor,
                        thickness[1] / scaleFactor
                        );

                case 1:
                    return new Thickness(thickness[0] / scaleFactor);

                // Three numbers, or five or more, end up here.
                default:
                    throw new ArgumentException("Parameter must be of format 'd,d,d,d' or 'd,d' or 'd' where d is a double.", "parameter");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
