/*
 * A line that also exposes Angle, the direction from P1 to P2 in degrees, recomputed through the
 * endpoint-change hook whenever any coordinate changes.
 */
using System;
using System.Windows;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    [TemplateVisualState( Name = "MouseCaptured", GroupName = "MouseStates" )]
    [TemplatePart( Name = "PART_P1Resize", Type = typeof( UIElement ) )]
    [TemplatePart( Name = "PART_P2Resize", Type = typeof( UIElement ) )]
    [TemplateVisualState( Name = "Normal", GroupName = "MouseStates" )]
    [TemplateVisualState( Name = "MouseOver", GroupName = "MouseStates" )]
    [TemplateVisualState( Name = "Selected", GroupName = "SelectionStates" )]
    [TemplateVisualState( Name = "UnSelected", GroupName = "SelectionStates" )]
    internal class ViewerMarker : ViewerLine
    {

        public static readonly DependencyProperty AngleProperty
            = DependencyProperty.Register( "Angle", typeof( double ), typeof( ViewerMarker ), new PropertyMetadata( 0D ) );

        /// <summary>
        /// Converts radians to degrees.
        /// </summary>
        static readonly double degreeFactor = ( 180.0 / Math.PI );

        static ViewerMarker()
        {
            DefaultStyleKeyProperty.OverrideMetadata( typeof( ViewerMarker ), new FrameworkPropertyMetadata( typeof( ViewerMarker ) ) );
        }


        public double Angle
        {
            get { return (double)GetValue( AngleProperty); }
            private set { SetValue( AngleProperty, value ); }
        }


        protected override void HandlePositionChanged()
        {
            base.HandlePositionChanged();

            double deltaX = X2 - X1;
            double deltaY = Y2 - Y1;

            // Atan2 gives a result from -180 to 180 and stays defined when deltaX is zero. For
            // example, P1 (0,0) to P2 (10,10) gives 45, and coincident endpoints give 0. With
            // WPF's downward y axis, a positive angle means P2 lies below P1.
            Angle = Math.Atan2( deltaY, deltaX ) * degreeFactor;

        }
    }
}
