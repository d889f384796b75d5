namespace Valvobex.Atlas.Wpf.Common.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>Implementation of <see cref="IValueConverter"/> for mapping scalar values to <see cref="Thickness"/>.</summary>
    public class ThicknessScaleConverter : IValueConverter
    {
        /// <summary>This method takes in the application input structure, collects the scale from the values and plugs it into the constructor for thickness.</summary>
        /// <param name="value">the scalar conversion input.</param>
        /// <param name="targetType">the requested type of conversion input, not used.</param>
        /// <param name="parameter">the scalar conversion input.</param>
        /// <param name="culture">the locality of the application, not used.</param>
        /// <returns>the union of the thickness scaling factors.</returns>
        /// <exception cref="ArgumentException">Parameter must be of format 'd,d,d,d' or 'd,d' or 'd' where d is a double. - parameter</exception>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must be a string of one, two or four doubles in invariant format, for
            // example "4" or "2,6" or "1,2,3,4".
            string s = (string)parameter;

            string[] splits = s.Split(new[] { ',' });

            // Each side is divided by the bound value, so with a unit of 2.0 the parameter "4"
            // becomes a uniform thickness of 2.
            double unit = (double)value;

            var parsedNumbers = new List<double>(splits.Select(
                split => double.Parse(split, NumberFormatInfo.InvariantInfo)));

            Thickness result;
            switch (parsedNumbers.Count)
            {
                case 4:
                    result = new Thickness(
                        parsedNumbers[0] / unit, 
                        parsedNumbers[1] / unit, 
                        parsedNumbers[2] / unit, 
                        parsedNumbers[3] / unit);
                    break;
                // Two numbers follow the markup shorthand of horizontal then vertical: "2,6"
                // becomes left 2, top 6, right 2, bottom 6 before scaling.
                case 2:
                    result = new Thickness(
                        parsedNumbers[0] / unit, 
                        parsedNumbers[1] / unit, 
                        parsedNumbers[0] / unit, 
                        parsedNumbers[1] / unit);
                    break;
                case 1:
                    result = new Thickness(parsedNumbers[0] / unit);
                    break;
                // Three numbers, or more than four, are rejected.
                default:
                    throw new ArgumentException("Parameter must be of format 'd,d,d,d' or 'd,d' or 'd' where d is a double.", "parameter");
            }

            return result;
        }

        /// <summary>Not used.</summary>
        /// <param name="value">The dependency property from the UI.</param>
        /// <param name="targetType">The type of the property from the application.</param>
        /// <param name="parameter">Units-scalar separated by commas.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>This method returns null.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
