/*
 * Declares one attached property, ExtendedToolsVisibility, which any DependencyObject can carry
 * through the static Get and Set accessors; the value is stored on the target object itself.
 */
using System.Windows;

namespace Valvobex.Atlas.Wpf.UI.Attached
{
    public class Ex : DependencyObject
    {
        public static Visibility GetExtendedToolsVisibility(DependencyObject d)
        {
            return (Visibility)d.GetValue(ExtendedToolsVisibilityProperty);
        }

        public static void SetExtendedToolsVisibility(DependencyObject d, Visibility v)
        {
            d.SetValue(ExtendedToolsVisibilityProperty, v);
        }

        /// <summary>
        /// Defaults to Visible, so an element that never sets it reads as shown.
        /// </summary>
        public static readonly DependencyProperty ExtendedToolsVisibilityProperty =
            DependencyProperty.RegisterAttached("ExtendedToolsVisibility", typeof (Visibility), typeof (Ex),
                                                new PropertyMetadata(Visibility.Visible));
    }
}
