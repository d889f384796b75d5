namespace Valvobex.Atlas.Wpf.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>Implementation of <see cref="IValueConverter"/> for mapping scalar values to <see cref="CornerRadius"/>.</summary>
    public class CornerRadiusScaleConverter : IValueConverter
    {
        /// <summary>This methos returns thw Unit scaled CornerRadius parameters.</summary>
        /// <param name="value">the scalar value to generate the conversion multiplier</param>
        /// <param name="targetType">the requested target type of the conversion output, not used by this method.</param>
        /// <param name="parameter">the scalar value to generate the conversion multiplier.</param>
        /// <param name="culture">the geo-location of the application, used by the string parsing method.</param>
        /// <returns>The Unit scaled CornerRadius parameters</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be a string of at least four comma-separated integers in the
            // order top-left, top-right, bottom-right, bottom-left; extra entries are ignored and
            // fewer throw.
            string s = (string)parameter;

            string[] splits = s.Split(new[] { ',' });

            var intValues = splits.Select(split => int.Parse(split, NumberFormatInfo.InvariantInfo)).ToList();

            // The radii are divided by the bound value, so "8,8,0,0" with a scale of 2.0 gives
            // 4,4,0,0 and keeps corners the same on screen under a zoom of that scale.
            double scale = (double)value;
            return new CornerRadius(intValues[0] / scale, intValues[1] / scale, intValues[2] / scale, intValues[3] / scale);
        }

        /// <summary>this method is not used.</summary>
        /// <param name="value">not used.</param>
        /// <param name="targetType">not used.</param>
        /// <param name="parameter">not used.</param>
        /// <param name="culture">not used.</param>
        /// <returns>null.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
