/*
 * A line shape defined by two endpoints held in the X1, Y1, X2 and Y2 dependency properties.
 * Moving the whole line goes through MoveHorizontal and MoveVertical, which shift both endpoints
 * together or pin only the one that would leave LocationLimits. Dragging one of the two template
 * grips routes mouse moves into Resize, which sets a single endpoint to the pointer position. Any
 * endpoint change calls the virtual HandlePositionChanged hook so subclasses can derive values
 * from the geometry.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    [TemplateVisualState( Name = "Normal", GroupName = "MouseStates" )]
    [TemplatePart( Name = "PART_P1Resize", Type = typeof( UIElement ) )]
    [TemplatePart( Name = "PART_P2Resize", Type = typeof( UIElement ) )]
    [TemplateVisualState( Name = "MouseCaptured", GroupName = "MouseStates" )]
    [TemplateVisualState( Name = "MouseOver", GroupName = "MouseStates" )]
    [TemplateVisualState( Name = "Selected", GroupName = "SelectionStates" )]
    [TemplateVisualState( Name = "UnSelected", GroupName = "SelectionStates" )]
    internal class ViewerLine : ViewerShape
    {
        /// <summary>
        /// Endpoint grips from the template; they stay null if the template lacks those parts.
        /// </summary>
        UIElement m_P1Resize;
        UIElement m_P2Resize;

        /// <summary>
        /// All four coordinates share one callback, so setting both coordinates of an endpoint
        /// fires it twice, and the first call sees one new and one old coordinate.
        /// </summary>
        public static readonly DependencyProperty X1Property
            = DependencyProperty.Register( "X1", typeof( double ), typeof( ViewerLine ), new PropertyMetadata( 0D, HandlePositionChanged ) );
        public static readonly DependencyProperty X2Property =
            DependencyProperty.Register( "X2", typeof( double ), typeof( ViewerLine ), new PropertyMetadata( 0D, HandlePositionChanged ) );
       public static readonly DependencyProperty Y1Property
            = DependencyProperty.Register( "Y1", typeof( double ), typeof( ViewerLine ), new PropertyMetadata( 0D,HandlePositionChanged ) );
       public static readonly DependencyProperty Y2Property =
            DependencyProperty.Register( "Y2", typeof( double ), typeof( ViewerLine ), new PropertyMetadata( 0D, HandlePositionChanged ) );
        
        public double X1
        {
            get { return (double)GetValue( X1Property); }
            set { SetValue( X1Property, value ); }
        }

       

        public double X2
        {
            get { return (double)GetValue( X2Property ); }
            set { SetValue( X2Property, value ); }
        }

        public double Y1
        {
            get { return (double)GetValue( Y1Property ); }
            set { SetValue( Y1Property, value ); }
        }

        public double Y2
        {
            get { return (double)GetValue( Y2Property ); }
            set { SetValue( Y2Property, value ); }
        }

        static ViewerLine()
        {
            DefaultStyleKeyProperty.OverrideMetadata( typeof( ViewerLine ), new FrameworkPropertyMetadata( typeof( ViewerLine ) ) );
        }
                  

        /// <summary>
        /// Each grip that is present gets wired up. Both grips share the button handlers and differ
        /// only in which endpoint their move handler targets.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            m_P1Resize = GetTemplateChild( "PART_P1Resize" ) as UIElement;
            if ( m_P1Resize != null )
            {
                m_P1Resize.MouseMove += m_P1Resize_MouseMove;
                m_P1Resize.MouseLeftButtonDown += Resize_MouseLeftButtonDown;
                m_P1Resize.MouseLeftButtonUp += Resize_MouseLeftButtonUp;
            }

            m_P2Resize = GetTemplateChild( "PART_P2Resize" ) as UIElement;
            if ( m_P2Resize != null )
            {
                m_P2Resize.MouseMove += m_P2Resize_MouseMove;
                m_P2Resize.MouseLeftButtonDown += Resize_MouseLeftButtonDown;
                m_P2Resize.MouseLeftButtonUp += Resize_MouseLeftButtonUp;
            }
           
           
        }

        /// <summary>
        /// True only when both endpoints lie inside the rectangle, edges included, so a line that
        /// merely crosses it does not count.
        /// </summary>
        public override bool IntersectsWith( Rect rect )
        {
            Point p1 = new Point( X1, Y1 );
            Point p2 = new Point( X2, Y2 );
            return ( rect.Contains( p1 ) && rect.Contains( p2 ) );
        }

        protected override bool MoveHorizontal( double delta )
        {
          
            // Example: LocationLimits.Width 500, X1 490, X2 300 and delta 20 give np1 of 510, so
            // X1 is set to 500, X2 stays 300, and false reports the move as not made. In that case
            // the two endpoints shift by different amounts.
            var np1 = X1 + delta;
            var np2 = X2 + delta;

            // The comparison with the other endpoint picks the one that is furthest out; when both
            // are equally out, X1 is the one pinned.
            if ( np1 < 0 && np1 <= np2 )
            {
                X1 = 0;
                return false;
            }
            else if ( np2 < 0 && np2 < np1 )
            {
                X2 = 0;
                return false;
            }
            else if ( np1 > LocationLimits.Width && np1 >= np2 )
            {
                X1 = LocationLimits.Width;
                return false;
            }
            else  if ( np2 > LocationLimits.Width && np2 > np1 )
            {
                X2 = LocationLimits.Width;
                return false;
            }
            X1 = np1;
            X2 = np2;
            return true;
        }

        protected override bool MoveVertical(double delta)
        {
          
            // Same rules as MoveHorizontal, with LocationLimits.Height as the bound.
            var np1 = Y1 + delta;
            var np2 = Y2 + delta;

            if ( np1 < 0 && np1 <= np2 )
            {
                Y1 = 0;
                return false;
            }
            else if ( np2 < 0 && np2 < np1 )
            {
                Y2 = 0;
                return false;
            }
            else if ( np1 > LocationLimits.Height && np1 >= np2 )
            {
                Y1 = LocationLimits.Height;
                return false;
            }
            else if ( np2 > LocationLimits.Height && np2 > np1 )
            {
                Y2 = LocationLimits.Height;
                return false;
            }
            Y1 = np1;
            Y2 = np2;
            return true;
        }

        /// <summary>
        /// Forwards the static property callback to the instance hook.
        /// </summary>
        static void HandlePositionChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var vms = ( ViewerLine )d;
            vms.HandlePositionChanged();
        }

        /// <summary>
        /// Does nothing here; subclasses override it to recompute values that depend on the
        /// endpoints.
        /// </summary>
        protected virtual void HandlePositionChanged()
        { }

        void Resize_MouseLeftButtonUp( object sender, MouseButtonEventArgs e )
        {
            HandleMouseUp( sender as UIElement );
            // Marked handled so the button event does not bubble on to handlers further up the
            // tree.
            e.Handled = true;
        }

        void Resize_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
        {
            HandleMouseDown( e.GetPosition( ParentCanvas ), sender as UIElement );
            e.Handled = true;
        }

        void m_P1Resize_MouseMove( object sender, System.Windows.Input.MouseEventArgs e )
        {
            Resize( e.GetPosition( ParentCanvas ), true, false );
        }

        void m_P2Resize_MouseMove( object sender, System.Windows.Input.MouseEventArgs e )
        {
            Resize( e.GetPosition( ParentCanvas ), false, true );
        }

        /// <summary>
        /// Acts only while the mouse is captured and no drag is in progress. Unlike the rectangle
        /// resize, it uses the absolute pointer position rather than a delta. If both flags are
        /// set, only P1 moves.
        /// </summary>
        protected void Resize( Point position, bool setP1, bool setP2 )
        {

            if ( m_IsMouseCaptured && !m_IsDragging )
            {


                // A pointer on or beyond any edge of LocationLimits is ignored outright, leaving
                // the endpoint and the stored mouse position as they were.
                if ( position.X <= 0 || position.Y <= 0 || position.X >= LocationLimits.Width || position.Y >= LocationLimits.Height )
                {
                    return;
                }
                double dx;
                double dy;
                if ( setP1 )
                {
                    dx = Math.Abs( position.X - X2 );
                    dy = Math.Abs( position.Y - Y2 );
                    // The endpoint moves only if it stays at least MinWidth apart in x or
                    // MinHeight apart in y from the other endpoint. Example with both minimums at
                    // 10 and P2 at (100,100): a pointer at (105,95) is refused, while one at
                    // (105,120) is taken.
                    if ( dx >= MinWidth || dy >= MinHeight )
                    {
                        X1 = position.X;
                        Y1 = position.Y;
                    }
                }
                else if ( setP2 )
                {
                    dx = Math.Abs( position.X - X1 );
                    dy = Math.Abs( position.Y - Y1 );

                    if ( dx >= MinWidth || dy >= MinHeight )
                    {
                        X2 = position.X;
                        Y2 = position.Y;
                    }
                }

                // The stored mouse position advances even when the endpoint was refused.
                m_MouseVerticalPosition = position.Y;
                m_MouseHorizontalPosition = position.X;
            }
        }
    }
}
