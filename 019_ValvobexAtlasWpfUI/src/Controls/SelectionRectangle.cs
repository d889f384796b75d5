/*
 * A control that exposes only a StrokeThickness dependency property, default 1.0, which its style
 * or template can bind to; the class itself draws nothing and handles no input.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    internal class SelectionRectangle : Control
    {
        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register("StrokeThickness",
                                        typeof (double),
                                        typeof (SelectionRectangle),
                                        new PropertyMetadata(1.0));

        public double StrokeThickness
        {
            get { return (double) GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }
    }
}
