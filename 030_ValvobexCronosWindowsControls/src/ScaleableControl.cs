/*
 * Gives a control a Scale factor and integer X and Y coordinates as dependency properties, so they
 * can be set by bindings or styles. The class only stores these values and nothing here reads
 * them.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Cronos.Windows.Controls
{
    public class ScaleableControl : Control
    {
        /// <summary>
        /// The default of 1.0 means no scaling until a value is assigned.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty =
            DependencyProperty.Register("Scale", typeof(double), typeof(ScaleableControl),
            new PropertyMetadata(1.0));

        /// <summary>
        /// X and Y are integers defaulting to 0. Fractional positions cannot be stored here.
        /// </summary>
        public static readonly DependencyProperty XProperty =
            DependencyProperty.Register("X", typeof(int), typeof(ScaleableControl),
            new PropertyMetadata(0));

        public static readonly DependencyProperty YProperty =
            DependencyProperty.Register("Y", typeof(int), typeof(ScaleableControl),
            new PropertyMetadata(0));

        public double Scale
        {
            get { return (double)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        public int X
        {
            get { return (int)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }

        public int Y
        {
            get { return (int)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }

        public ScaleableControl()
	    {
            // Keying the default style on this type makes WPF look for a theme style registered
            // for ScaleableControl itself, not for a base class.
            this.DefaultStyleKey = typeof(ScaleableControl);
	    }
    }
}
