/*
 * Holds a selection outline's stroke thickness as a dependency property, so it can be styled or
 * bound.
 */
using System.Windows.Controls;
using System.Windows;

namespace Valvobex.Cronos.Windows.Controls
{
    public class SelectionRectangle : Control
    {
        /// <summary>
        /// The default is a 1.0-unit stroke when nothing sets it.
        /// </summary>
        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register("StrokeThickness", typeof(double), typeof(SelectionRectangle),
            new PropertyMetadata(1.0));

        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }
    }
}
