namespace Valvobex.Atlas.Wpf.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>Implementation of <see cref="IValueConverter"/> for use in binding a value to a scale value.</summary>
    /// <remarks>uses and internal constant to fill out the conversion, useful as a scalar value unto it's self.</remarks>
    public class ScaleConverter : IValueConverter
    {
        /// <summary>The _m constant.</summary>
        private int _mConstant = 1;

        /// <summary>Gets or sets a constant offset specific to the binding target to which the <see cref="IValueConverter"/> is being binded.</summary>
        public int Constant
        {
            get
            {
                return _mConstant;
            }

            set
            {
                _mConstant = value;
            }
        }

        /// <summary>This returns the converted value.</summary>
        /// <param name="value">the scalar value manipulated by the converstion.</param>
        /// <param name="targetType">the target type for the conversion.</param>
        /// <param name="parameter">the scalar parameter value to be manipulated.</param>
        /// <param name="culture">the culture a string parameter is parsed with.</param>
        /// <returns>the converted value.</returns>
        /// <exception cref="ArgumentException">Scale convertion failed</exception>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // NaN marks a parameter that is neither a double nor a string.
            double intParameter = double.NaN;

            if (parameter is double)
            {
                intParameter = (double)parameter;
            }
            else if (parameter is string)
            {
                // Parsed with the binding's culture, so the decimal separator does not depend on
                // the machine locale.
                intParameter = double.Parse((string)parameter, culture);
            }

            // The bound value must be a boxed double; other numeric types throw
            // InvalidCastException here.
            var intValue = (double)value;
            if (intValue == 0 || double.IsNaN(intParameter))
            {
                throw new ArgumentException("Scale convertion failed");
            }

            // The result is Constant times parameter over value, e.g. Constant 1, parameter "10"
            // and value 2.0 give 5.0, so a fixed size stays constant on screen as the zoom grows.
            return this.Constant * (intParameter / intValue);
        }

        /// <summary>this method is not used.</summary>
        /// <param name="value">not used.</param>
        /// <param name="targetType">not used.</param>
        /// <param name="parameter">not used.</param>
        /// <param name="culture">not used.</param>
        /// <returns>returns null</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
