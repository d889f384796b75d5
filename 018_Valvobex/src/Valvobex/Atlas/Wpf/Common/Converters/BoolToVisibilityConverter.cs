namespace Valvobex.Atlas.Wpf.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>Implementation of <see cref="IValueConverter"/> for converting a <see cref="bool"/> to a <see cref="Visibility"/> value.</summary>
    public class BoolToVisibilityConverter : IValueConverter
    {
        /// <summary>Gets or sets a value indicating whether the input value should be reversed before converting.</summary>
        /// <value><c>true</c> if the input value should be reversed before converting; otherwise <c>false</c>.</value>
        public bool Reversed { get; set; }

        /// <summary>Gets or sets the visibility to be used when evaluating to hidden, default being <see cref="Visibility.Collapsed"/></summary>
        public Visibility? HiddenVisibility { get; set; }

        /// <summary>Converts a <see cref="bool"/> value to a <see cref="Visibility"/> value.</summary>
        /// <param name="value">Nullable <see cref="bool"/> value to convert.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns><see cref="Visibility"/> value corresponding to the input <see cref="bool"/>.</returns>
        /// <exception cref="System.ArgumentException"><paramref name="value"/> is <c>null</c>.</exception>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An unset HiddenVisibility falls back to Collapsed, so the hidden state takes no
            // layout space unless Hidden is chosen explicitly.
            var hiddenVisibility = this.HiddenVisibility ?? Visibility.Collapsed;

            // Null and non-bool values are both rejected here, because a nullable bool that holds
            // null is boxed as null.
            if (!(value is bool))
            {
                throw new ArgumentException("BoolToVisibilityConverter requires bool as input and does not accept null.", "value");
            }

            var isVisible = (bool)value;
            if (isVisible)
            {
                // With Reversed set, true maps to the hidden state, so one converter serves both
                // show-when-true and hide-when-true bindings.
                return this.Reversed ? hiddenVisibility : Visibility.Visible;
            }
            else
            {
                return this.Reversed ? Visibility.Visible : hiddenVisibility;
            }
        }

        /// <summary>Not implemented.</summary>
        /// <param name="value">Not used.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>Nothing.</returns>
        /// <exception cref="System.NotImplementedException">Not implemented.</exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
