namespace Valvobex.Atlas.Wpf.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;

    /// <summary>Implementation of <see cref="IMultiValueConverter"/> to provide <c>true</c> if any of the provided array of boolean values are <c>true</c>.</summary>
    [ValueConversion(typeof(bool[]), typeof(bool))]
    public class TrueIfAnyConverter : IMultiValueConverter
    {
        /// <summary>Converts a tuple of boolean values to a single boolean.</summary>
        /// <param name="values">The values to process. If any of them are <c>true</c>, the result will be true.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not Used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns><c>true</c> if any of the <paramref name="values"/> are <c>true</c></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-bool items, including UnsetValue and null, count as false, so an empty array or
            // an array of unbound values gives false.
            return values.Any(item => item is bool && (bool)item);
        }

        /// <summary>Not implemented.</summary>
        /// <param name="value">Not used.</param>
        /// <param name="targetTypes">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>Nothing.</returns>
        /// <exception cref="System.NotImplementedException">Not impleneted.</exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
