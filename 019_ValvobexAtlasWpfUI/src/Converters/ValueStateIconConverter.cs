/*
 * Maps a ValueStates value to the brush for its state icon. Ok, None and NotExisting get no brush,
 * Warning gets WarningBrush, and Invalid, Overflow and Underflow get ErrorBrush.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Valvobex.Atlas.Wpf.UI.ViewModels;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    /// <summary>
    /// Determines which icon should be used for showing state of a value. Currently only for temperature.
    /// </summary>
    public class ValueStateIconConverter : IValueConverter
    {
        /// <summary>
        /// If a brush is left unset, its states also convert to null, just like the states that
        /// show no icon.
        /// </summary>
        public Brush WarningBrush { get; set; }
        public Brush ErrorBrush { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed ValueStates, or this cast throws before the switch is
            // reached.
            ValueStates state = (ValueStates)value;

            switch (state)
            {
                case ValueStates.Ok:
                case ValueStates.None:
                case ValueStates.NotExisting:
                    return null;
                case ValueStates.Warning:
                    return WarningBrush;
                case ValueStates.Invalid:
                case ValueStates.Overflow:
                case ValueStates.Underflow:
                    return ErrorBrush;
                default:
                    // Reached for any value that is not one of the listed states.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
