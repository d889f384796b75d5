/*
 * Maps a DistanceUnit to its short symbol in one direction only; other code in the assembly can
 * reach the static overload directly.
 */
using System;
using System.Windows.Data;
using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    /// <summary>
    /// Converts a distance unit to its symbol.
    /// </summary>
    public class DistanceUnitStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws if the bound value is null or not a DistanceUnit.
            return Convert((DistanceUnit)value);
        }

        internal static string Convert(DistanceUnit unit)
        {
            switch (unit)
            {
                case DistanceUnit.Meter:
                    return "m";
                case DistanceUnit.Feet:
                    return "ft";
                // Any other unit shows "?" rather than throwing.
                default:
                    return "?";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Symbols are never parsed back into units.
            throw new NotSupportedException();
        }
    }
}
