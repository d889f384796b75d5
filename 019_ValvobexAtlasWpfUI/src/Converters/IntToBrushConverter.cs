/*
 * Converts between a packed 32-bit ARGB integer and a frozen SolidColorBrush, using
 * System.Drawing.Color to split and pack the channels.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Drawing;
using System.Drawing.Imaging;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    public class IntToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var myColor = (int)value;
            var color = System.Drawing.Color.FromArgb(myColor);

            var mediaColor = System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
            var brush = new SolidColorBrush(mediaColor);
            // Freezing makes the brush immutable, so it can be shared across threads.
            brush.Freeze();
            return brush;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var brush = (SolidColorBrush)value;
            // Repacks the four channels. For example, opaque red gives 0xFFFF0000, which is -65536
            // as an int.
            var color = System.Drawing.Color.FromArgb(brush.Color.A, brush.Color.R, brush.Color.G, brush.Color.B);
            return color.ToArgb();
        }
    }
}
