/*
 * Produces a Visibility from a bound visibility and the current ViewerMode. The bound visibility
 * passes through when the mode equals the one in the parameter (Analyze by default); otherwise the
 * result is Hidden.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    public class ViewerModeMultiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType,
                              object parameter, System.Globalization.CultureInfo culture)
        {
            // Visible is also the result for any binding count other than two and for any cast
            // failure, because the empty catch swallows it.
            Visibility visibility = Visibility.Visible;
            try
            {
                var visible = (Visibility) values[0];
                var currentViewerMode = (ViewerMode) values[1];
                var matchingViewerMode = ViewerMode.Analyze;
                // The parameter must already be a ViewerMode value; a string parameter fails the
                // cast, and the result stays Visible.
                if (parameter != null)
                    matchingViewerMode = (ViewerMode)parameter;

                if (values.Length == 2)
                {
                    // This is here to specify Visibility instead of Collapsed 
                    // for MouseDown events, when not in Analyze view mode
                    if(matchingViewerMode == currentViewerMode)
                        visibility = visible; 
                    else
                        visibility = Visibility.Hidden;
                }
            }
// ReSharper disable EmptyGeneralCatchClause
            catch (Exception) {}
// ReSharper restore EmptyGeneralCatchClause

            return visibility;
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
                                    object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }
    }
}
