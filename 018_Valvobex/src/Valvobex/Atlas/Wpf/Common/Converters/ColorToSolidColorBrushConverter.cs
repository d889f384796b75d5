namespace Valvobex.Atlas.Wpf.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media;

    /// <summary>
    /// Converter class from <see cref="Color"/> to <see cref="SolidColorBrush"/> for use in binding and vice versa.
    /// </summary>
    public class ColorToSolidColorBrushConverter : IValueConverter
    {
        /// <summary>Convert a <see cref="Color"/> value to a <see cref="SolidColorBrush"/> value.</summary>
        /// <param name="value">The value to convert. Returns null if value is null.</param>
        /// <param name="targetType">The targetType for the conversion. Not used.</param>
        /// <param name="parameter">The parameter to apply to the conversion. Not used.</param>
        /// <param name="culture">The culture to apply to the conversion. Not used.</param>
        /// <returns>A <see cref="SolidColorBrush"/> object corresponding with the input <see cref="Color"/>.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null source yields a null brush rather than throwing, so an unset colour leaves
            // the target without a brush.
            if (value == null)
            {
                return null;
            }

            // Any non-null value must be a boxed Color; another type throws InvalidCastException
            // here.
            var color = (Color)value;

            return new SolidColorBrush(color);
        }

        /// <summary>Convert a <see cref="SolidColorBrush"/> value to an <see cref="Color"/> value.</summary>
        /// <param name="value">The value to convert. Returns null if value is not a <see cref="SolidColorBrush"/>.</param>
        /// <param name="targetType">The targetType for the conversion. Not used.</param>
        /// <param name="parameter">The parameter to apply to the conversion. Not used.</param>
        /// <param name="culture">The culture to apply to the conversion. Not used.</param>
        /// <returns>The <see cref="Color"/> of the input <see cref="SolidColorBrush"/>.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var brush = value as SolidColorBrush;

            // A gradient brush or any non-solid brush converts back to null rather than
            // approximating a colour.
            return brush != null ? brush.Color : (Color?)null;
        }
    }
}
