namespace Valvobex.Reporting.Wizard.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using Valvobex.Atlas.Wpf.Common.Mvvm;
    using Valvobex.Reporting.Common.Extensions;
    using Valvobex.Reporting.Common.ViewModels;

    /// <summary>
    /// The Wizard screens converter.
    /// </summary>
    /// <seealso cref="System.Windows.Data.IValueConverter" />
    public class WizardScreensConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a ScreenViewModel, including null, yields null, so the bound
            // content shows nothing rather than failing.
            var screenVm = value as ScreenViewModel;
            if (screenVm == null)
            {
                return null;
            }

            // The view is resolved on every conversion, so each change of the bound screen model
            // produces the view for that model.
            return screenVm.ResolveView();
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: a view cannot be turned back into a screen model, so bindings using
            // this converter must not be TwoWay.
            throw new NotSupportedException();
        }

        #endregion
    }
}
