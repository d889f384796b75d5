using System;
using System.Globalization;
using System.Windows.Data;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    /// <summary>
    /// Converts a width and height value to scale factor 
    /// </summary>
    public class ScaleMultiValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// Gets or sets a value indicating whether or not to invert the result
        /// </summary>
        public bool Invert { get; set; }

        /// <summary>
        /// Converts the specified values to scale factor.
        /// The second value is divided by the first one.
        /// The third value is multiplied by the result and the entire result is inverted if Invert property is true
        /// </summary>
        /// <param name="values"> Values consisting of width, height and optional value to multiply by </param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 2)
            {
                throw new ArgumentException("Values parameter should have two or three values.", "values");
            }

            // Non-double inputs, such as UnsetValue while a binding is still resolving, yield a
            // neutral scale of 1.0 rather than an exception.
            if (!(values[0] is double) || !(values[1] is double))
            {
                return 1.0;
            }

            var toScale = 1.0;

            // The converter parameter may be boxed as either double or int; any other type,
            // including a string from XAML, leaves the multiplier at 1.0.
            if (parameter is double)
            {
                toScale = (double) parameter;
            }
            else if (parameter is int)
            {
                toScale = (int) parameter;
            }

            var width = (double) values[0];
            var height = (double) values[1];
            var optionalValue = 1.0;
            if (values.Length == 3)
            {
                // A third value that is present must be a boxed double, or this cast throws.
                optionalValue = (double) values[2];
            }

            // A zero or negative size would divide by zero or flip the sign, so the ratio is
            // skipped and only the multipliers apply.
            if (width > 0 && height > 0)
            {
                if (Invert)
                {
                    return optionalValue*toScale*(width/height);
                }
                // Example: width 200, height 100, multiplier 2 and toScale 1 give 2 * 1 * 0.5 =
                // 1.0.
                return optionalValue*toScale*(height/width);
            }
            return optionalValue*toScale;
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
