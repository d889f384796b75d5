namespace Valvobex.Atlas.Wpf.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>Implementation of <see cref="IMultiValueConverter"/> for scaling sizes.</summary>
    public class ScaleMultiValueConverter : IMultiValueConverter
    {
        /// <summary>Gets or sets if the ScaleMultiValueConverter should treat the values as an inverse conversion.</summary>
        public bool Invert { get; set; }

        /// <summary>this method takes two arguments and produces a scaled value based off their ratio.</summary>
        /// <param name="values">the values of the two arguments.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">the scaling factor constant.</param>
        /// <param name="culture">is not used.</param>
        /// <returns>the value of the scaling calculation.</returns>
        /// <exception cref="ArgumentException"><paramref name="values"/> should have two items.</exception>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly two bound values are required; any other count throws rather than guessing
            // which pair to use.
            if (values.Length != 2)
            {
                throw new ArgumentException("Values parameter should have two values.", "values");
            }

            // Unset or mistyped bindings, such as DependencyProperty.UnsetValue during load, give
            // a neutral ratio of 1.
            if (!(values[0] is double) || !(values[1] is double))
            {
                return (double)1;
            }

            double scalingFactor = 1;
            // Only a double or int parameter is used; a string parameter from markup leaves the
            // factor at 1.
            if (parameter is double)
            {
                scalingFactor = (double)parameter;
            }
            else if (parameter is int)
            {
                scalingFactor = (int)parameter;
            }

            var a = (double)values[0];
            var b = (double)values[1];

            // Zero, negative or NaN sizes return the bare factor, which avoids division by zero
            // and negative scales.
            if (!(a > 0) || !(b > 0))
            {
                return scalingFactor;
            }

            if (this.Invert)
            {
                return scalingFactor * a / b; // inverted
            }
            else
            {
                // The normal ratio is b over a, e.g. a = 200, b = 100 and factor 2 give 1.0;
                // Invert swaps this to a over b, giving 4.0.
                return scalingFactor * b / a; // normal
            }
        }

        /// <summary>This method is not implemented.</summary>
        /// <param name="value">Not used.</param>
        /// <param name="targetTypes">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>Nothing.</returns>
        /// <exception cref="System.NotImplementedException">Not implmented.</exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
