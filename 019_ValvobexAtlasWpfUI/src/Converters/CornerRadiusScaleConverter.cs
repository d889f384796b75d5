/*
 * Turns a bound double into a CornerRadius by dividing four integer radii, taken from the
 * converter parameter, by that double.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    public class CornerRadiusScaleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
                              object parameter, CultureInfo culture)
        {
            var paramString = (string) parameter;
            var paramArray = paramString.Split(',');
            // The parameter must hold four comma-separated integers, parsed with the invariant
            // culture, such as "4,4,0,0"; with fewer entries the indexing below throws. With a
            // value of 2.0, that example gives radii 2,2,0,0.
            var paramCorners = paramArray.Select(s => int.Parse(s, NumberFormatInfo.InvariantInfo)).ToList();
            var val = (double) value;

            var cornerRadius = new CornerRadius(paramCorners[0] / val, paramCorners[1] / val, paramCorners[2] / val, paramCorners[3] / val);

            return cornerRadius;
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter, CultureInfo culture)
        {
            return null;            
        }

    }
}
