/*
 * A control that carries a Scale factor (default 1.0) and integer X and Y values (default 0) as
 * dependency properties, so that styles and bindings can set them; the class adds no behavior of
 * its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    internal class ScaleableControl : Control
    {
        public static readonly DependencyProperty ScaleProperty =
            DependencyProperty.Register("Scale",
                                        typeof (double),
                                        typeof (ScaleableControl),
                                        new PropertyMetadata(1.0));

        /// <summary>
        /// X and Y hold whole-number values only, unlike the double Scale.
        /// </summary>
        public static readonly DependencyProperty XProperty =
            DependencyProperty.Register("X",
                                        typeof (int),
                                        typeof (ScaleableControl),
                                        new PropertyMetadata(0));

        public static readonly DependencyProperty YProperty =
            DependencyProperty.Register("Y",
                                        typeof (int),
                                        typeof (ScaleableControl),
                                        new PropertyMetadata(0));

        public ScaleableControl()
        {
            // Points default style lookup at this type, so the control takes the style defined for
            // ScaleableControl rather than the one for plain Control.
            DefaultStyleKey = typeof (ScaleableControl);
        }

        public double Scale
        {
            get { return (double) GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        public int X
        {
            get { return (int) GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }

        public int Y
        {
            get { return (int) GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }
    }
}
