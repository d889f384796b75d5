/*
 * Divides a margin from the converter parameter by the ratio of the actual width to a maximum
 * image size and returns it as a Thickness. Both inputs are bound doubles in this order: maximum
 * size first, then actual width.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    public class MarginScaleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType,
                              object parameter, CultureInfo culture)
        {
            var paramString = (string)parameter;
            var paramArray = paramString.Split(',');
            var maxImageSize = (double)values[0];
            var actualWidth = (double)values[1];
            // For example, a maximum of 1000 and an actual width of 500 give 0.5, so a parameter
            // of "4" becomes a uniform margin of 8. A zero actual width makes the factor 0, and
            // the margins become infinite.
            var scaleFactor = (double)(actualWidth / maxImageSize);
            var paramThickness = paramArray.Select(s => double.Parse(s, NumberFormatInfo.InvariantInfo)).ToList();
            
            Thickness thickness;
            // Follows the XAML Thickness shorthand: four values are left, top, right and bottom;
            // two values are horizontal then vertical; one value applies to all sides. Any other
            // count throws.
            switch (paramThickness.Count)
            {
                case 4:
                    thickness = new Thickness(paramThickness[0] / scaleFactor,
                                                  paramThickness[1] / scaleFactor,
                                                  paramThickness[2] / scaleFactor,
                                                  paramThickness[3] / scaleFactor);
                    break;
                case 2:
                    thickness = new Thickness(paramThickness[0] / scaleFactor,
                                                  paramThickness[1] / scaleFactor,
                                                  paramThickness[0] / scaleFactor,
                                                  paramThickness[1] / scaleFactor);
                    break;
                case 1:
                    thickness = new Thickness(paramThickness[0] / scaleFactor);
                    break;
                default:
                    throw new ArgumentException("Parameter must be of format 'd,d,d,d' or 'd,d' or 'd' where d is a double.", "parameter");
            }
            return thickness;
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
                                    object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
