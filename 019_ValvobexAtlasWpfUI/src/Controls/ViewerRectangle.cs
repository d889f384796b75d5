/*
 * Provides a rectangle shape that can be resized from up to eight template grips and with the
 * keyboard. Each grip's MouseMove calls Resize with flags naming the edges that follow the
 * pointer. Resize turns the pointer motion since the last stored position into deltas and hands
 * them to the virtual SetLeft, SetTop, SetRight and SetBottom; each of these validates the new
 * geometry and reports whether it applied it. The stored position moves only on an axis where some
 * edge changed. Subclasses such as the ellipse change the geometry by overriding the four setters.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    [TemplatePart( Name = "PART_BottomResize", Type = typeof( UIElement ) )]
    [TemplatePart( Name = "PART_BottomRightResize", Type = typeof( UIElement ) )]
    [TemplatePart( Name = "PART_TopResize", Type = typeof( UIElement ) )]
    [TemplatePart( Name = "PART_LeftResize", Type = typeof( UIElement ) )]
    [TemplatePart( Name = "PART_RightResize", Type = typeof( UIElement ) )]
    [TemplatePart( Name = "PART_TopLeftResize", Type = typeof( UIElement ) )]
    [TemplatePart( Name = "PART_TopRightResize", Type = typeof( UIElement ) )]
    [TemplatePart( Name = "PART_BottomLeftResize", Type = typeof( UIElement ) )]
    internal class ViewerRectangle : ViewerShape
    {
        /// <summary>
        /// Grip parts from the template; any the template lacks stay null and are simply not wired.
        /// </summary>
        UIElement m_TopResize;
        UIElement m_RightResize;
        UIElement m_LeftResize;
        UIElement m_BottomResize;
        UIElement m_TopLeftResize;
        UIElement m_BottomLeftResize;
        UIElement m_TopRightResize;
        UIElement m_BottomRightResize;

        static ViewerRectangle()
        {
            DefaultStyleKeyProperty.OverrideMetadata( typeof( ViewerRectangle ), new FrameworkPropertyMetadata( typeof( ViewerRectangle ) ) );
        }

        /// <summary>
        /// Every grip shares the same button handlers, which pass the press and release to the base
        /// shape. Only the move handler differs, through the edge flags it passes.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            m_TopResize = GetTemplateChild( "PART_TopResize" ) as UIElement;
            if ( m_TopResize != null )
            {
                m_TopResize.MouseMove += m_TopResize_MouseMove;
                m_TopResize.MouseLeftButtonDown += Resize_MouseLeftButtonDown;
                m_TopResize.MouseLeftButtonUp += Resize_MouseLeftButtonUp;
            }

            m_BottomResize = GetTemplateChild( "PART_BottomResize" ) as UIElement;
            if ( m_BottomResize != null )
            {               
                m_BottomResize.MouseMove += m_BottomResize_MouseMove;
                m_BottomResize.MouseLeftButtonDown += Resize_MouseLeftButtonDown;
                m_BottomResize.MouseLeftButtonUp += Resize_MouseLeftButtonUp;
            }

            m_LeftResize = GetTemplateChild( "PART_LeftResize" ) as UIElement;
            if ( m_LeftResize != null )
            {
                m_LeftResize.MouseMove += m_LeftResize_MouseMove;
                m_LeftResize.MouseLeftButtonDown += Resize_MouseLeftButtonDown;
                m_LeftResize.MouseLeftButtonUp += Resize_MouseLeftButtonUp;
            }

            m_RightResize = GetTemplateChild( "PART_RightResize" ) as UIElement;
            if ( m_RightResize != null )
            {
                m_RightResize.MouseMove += m_RightResize_MouseMove;
                m_RightResize.MouseLeftButtonDown += Resize_MouseLeftButtonDown;
                m_RightResize.MouseLeftButtonUp += Resize_MouseLeftButtonUp;
            }

            m_TopLeftResize = GetTemplateChild( "PART_TopLeftResize" ) as UIElement;
            if ( m_TopLeftResize != null )
            {
                m_TopLeftResize.MouseMove += m_TopLeftResize_MouseMove;
                m_TopLeftResize.MouseLeftButtonDown += Resize_MouseLeftButtonDown;
                m_TopLeftResize.MouseLeftButtonUp += Resize_MouseLeftButtonUp;
            }

            m_TopRightResize = GetTemplateChild( "PART_TopRightResize" ) as UIElement;
            if ( m_TopRightResize != null )
            {
                m_TopRightResize.MouseMove += m_TopRightResize_MouseMove;
                m_TopRightResize.MouseLeftButtonDown += Resize_MouseLeftButtonDown;
                m_TopRightResize.MouseLeftButtonUp += Resize_MouseLeftButtonUp;
            }

            m_BottomLeftResize = GetTemplateChild( "PART_BottomLeftResize" ) as UIElement;
            if ( m_BottomLeftResize != null )
            {
                m_BottomLeftResize.MouseMove += m_BottomLeftResize_MouseMove;
                m_BottomLeftResize.MouseLeftButtonDown += Resize_MouseLeftButtonDown;
                m_BottomLeftResize.MouseLeftButtonUp += Resize_MouseLeftButtonUp;
            }

            m_BottomRightResize = GetTemplateChild( "PART_BottomRightResize" ) as UIElement;
            if ( m_BottomRightResize != null )
            {
                m_BottomRightResize.MouseMove += m_BottomRightResize_MouseMove;
                m_BottomRightResize.MouseLeftButtonDown += Resize_MouseLeftButtonDown;
                m_BottomRightResize.MouseLeftButtonUp += Resize_MouseLeftButtonUp;
            }
           
        }

        /// <summary>
        /// The base handling runs first and its result is ignored, and this method always returns
        /// false. When the ResizeModifier keys are held, Up and Right grow the shape and Down and
        /// Left shrink it, by delta at each of the two opposite edges. Example: Top 20, Height 50,
        /// delta 1 and Up give Top 19 and Height 52, spanning 19 to 71. Each setter is checked on
        /// its own, so one edge may change while the other is refused.
        /// </summary>
        internal override bool HandleKeyPress( Key key )
        {
            base.HandleKeyPress( key );
            double delta = GetKeyDelta();

            if ( ( Keyboard.Modifiers & ResizeModifier ) == ResizeModifier )
            {
                switch ( key )
                {
                    case Key.Up:
                        SetTop( -delta );
                        SetBottom( delta );
                        break;

                    case Key.Down:
                        SetTop( delta );
                        SetBottom( -delta );
                        break;

                    case Key.Left:
                        SetLeft( delta );
                        SetRight( -delta );
                        break;

                    case Key.Right:
                        SetLeft( -delta );
                        SetRight( delta );
                        break;
                }
            }
           return false;
        }

        /// <summary>
        /// Corner grips set two flags, one for each edge they touch, while edge grips set one.
        /// </summary>
        void m_BottomRightResize_MouseMove( object sender, MouseEventArgs e )
        {
            bool setLeft = false;
            bool setTop = false;
            bool setRight = true;
            bool setBottom = true;
            Resize( e.GetPosition( ParentCanvas ), setLeft, setTop, setRight, setBottom );
        }

        void m_BottomLeftResize_MouseMove( object sender, MouseEventArgs e )
        {
            bool setLeft = true;
            bool setTop = false;
            bool setRight = false;
            bool setBottom = true;
            Resize( e.GetPosition( ParentCanvas ), setLeft, setTop, setRight, setBottom );
        }

        void m_TopRightResize_MouseMove( object sender, MouseEventArgs e )
        {
            Resize( e.GetPosition( ParentCanvas ), false, true, true, false );
        }

        void m_TopLeftResize_MouseMove( object sender, MouseEventArgs e )
        {
            Resize( e.GetPosition( ParentCanvas ), true, true, false, false );
        }

        void m_RightResize_MouseMove( object sender, MouseEventArgs e )
        {
            Resize( e.GetPosition( ParentCanvas ), false, false, true, false );
        }

        void m_LeftResize_MouseMove( object sender, MouseEventArgs e )
        {
            Resize( e.GetPosition( ParentCanvas ), true, false, false, false );
        }
        

        void m_BottomResize_MouseMove( object sender, MouseEventArgs e )
        {
            Resize( e.GetPosition( ParentCanvas ), false, false, false, true );
        }

        void m_TopResize_MouseMove( object sender, MouseEventArgs e )
        {
            Resize( e.GetPosition( ParentCanvas ), false, true, false, false );
        }

        void Resize_MouseLeftButtonUp( object sender, MouseButtonEventArgs e )
        {
            HandleMouseUp( sender as UIElement );
            e.Handled = true;
        }

        void Resize_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
        {
            HandleMouseDown( e.GetPosition( ParentCanvas ), sender as UIElement );
            e.Handled = true;
        }

        /// <summary>
        /// Acts only while the mouse is captured and no drag is in progress. Example: stored X 100,
        /// pointer at 107 and the right grip give hdelta 7; SetRight widens by 7 and the stored X
        /// becomes 107. If the setter refuses, the stored X stays at 100, so later deltas are still
        /// measured from 100 and the edge jumps to match once the combined move becomes valid.
        /// </summary>
        protected void Resize( Point position, bool setLeft, bool setTop, bool setRight, bool setBottom )
        {

            // Rounding snaps the pointer to whole units before any delta is taken.
            position = new Point( Math.Round( position.X ), Math.Round( position.Y ) );
            if ( m_IsMouseCaptured && !m_IsDragging )
            {
                double hdelta = position.X - m_MouseHorizontalPosition;
                double vdelta = position.Y - m_MouseVerticalPosition;

                var nsvert = false;
                var nshor = false;

                // The setters run in this fixed order, and an axis's stored position advances if
                // any of its setters succeeds.
                if ( setTop )
                    nsvert |= SetTop( vdelta );
                if ( setLeft )
                    nshor |= SetLeft( hdelta );
                if ( setRight )
                    nshor |= SetRight( hdelta );
                if ( setBottom )
                    nsvert |= SetBottom( vdelta );

                //Update current mouse position to last new position
                if ( nsvert )
                    m_MouseVerticalPosition = position.Y;
                if ( nshor )
                    m_MouseHorizontalPosition = position.X;
                
            }

        }

        /// <summary>
        /// Keeps the right edge fixed: Left 10, Width 100 and deltaH 5 give Left 15 and Width 95,
        /// with the right edge still at 110. No upper bound is checked because the right edge does
        /// not move.
        /// </summary>
        protected virtual bool SetLeft( double deltaH )
        {
            var nwidth = Width - deltaH;
            var nleft = Left + deltaH;

            if ( nwidth >= MinWidth && nleft >= 0 )
            {
                Width = nwidth;
                Left = nleft;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Keeps Left fixed and only changes Width; the new right edge must stay within
        /// LocationLimits.Width.
        /// </summary>
        protected virtual bool SetRight( double deltaH )
        {
            var nwidth = Width + deltaH;
            var nright = Left + nwidth;
            if ( nwidth >= MinWidth && nright <= LocationLimits.Width )
            {
                Width = nwidth;
                return true;
            }

            return false;
        }

        protected virtual bool SetTop( double deltaV )
        {
            var nheight = Height - deltaV;
            var ntop = Top + deltaV;
            // These bounds are exclusive, unlike the inclusive ones in SetBottom, so a top drag
            // cannot bring the height to exactly MinHeight or MaxHeight.
            if ( nheight > MinHeight && nheight < this.MaxHeight && ntop >= 0 )
            {
                Top = ntop;
                Height = nheight;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Keeps Top fixed. The new bottom edge must stay within LocationLimits.Height, and the
        /// height within MinHeight and MaxHeight, both inclusive.
        /// </summary>
        protected virtual bool SetBottom( double deltaV )
        {
            var nheight = Height + deltaV;
            var nbottom = Top + nheight;
            if ( nheight >= MinHeight && nheight <= this.MaxHeight && nbottom <= LocationLimits.Height )
            {

                Height = nheight;
                return true;
            }

            return false;
        }
    }
}
