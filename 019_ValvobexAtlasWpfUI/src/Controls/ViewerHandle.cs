/*
 * A draggable point whose position is held in the X and Y dependency properties. Movement
 * requested by the base shape goes through MoveHorizontal and MoveVertical, which shift a
 * coordinate with no bounds check and raise HandleChanged so the owner can react. The Delete key
 * raises Deleted instead of reaching the base key handling.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    /// <summary>
    /// A ViewerHandle gets placed on the image to drag in a LabelDial and the ViewerPalette for colorbar dragging.
    /// The list of ViewerHandles are part of these two objects.
    /// </summary>
    internal class ViewerHandle : ViewerShape
    {
        public ViewerHandle()
        {
            Focusable = true;
            // Being its own DataContext lets the template bind straight to X and Y.
            DataContext = this;
        }

        #region Dependency Properties

        public static readonly DependencyProperty XProperty = DependencyProperty.Register( "X", typeof( double ), typeof( ViewerHandle ), new UIPropertyMetadata( 0D ) );
        public static readonly DependencyProperty YProperty = DependencyProperty.Register( "Y", typeof( double ), typeof( ViewerHandle ), new UIPropertyMetadata( 0D ) );

        #endregion

        public double X
        {
            get { return (double)GetValue( XProperty ); }
            set { SetValue( XProperty, value ); }
        }

        public double Y
        {
            get { return (double)GetValue( YProperty ); }
            set { SetValue( YProperty, value ); }
        }

        public event EventHandler<EventArgs> HandleChanged;
        void InvokeHandleChanged()
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            var hc = HandleChanged;
            if ( hc != null )
            {
                hc( this, EventArgs.Empty );
            }
        }

        public event EventHandler<EventArgs> Deleted;
        void InvokeDeleted()
        {
            var d = Deleted;
            if ( d != null )
            {
                d( this, EventArgs.Empty );
            }
        }

        protected override bool MoveHorizontal( double delta )
        {

            X += delta;
            InvokeHandleChanged();
            return true;
        }

        protected override bool MoveVertical( double delta )
        {

            Y += delta;
            InvokeHandleChanged();
            return true;
        }

        /// <summary>
        /// Returns true for every key, whether it was acted on or not; Delete is never passed to
        /// the base.
        /// </summary>
        internal override bool HandleKeyPress( Key key )
        {
            if ( key == Key.Delete )
            {
                InvokeDeleted();
            }
            else
            {
                base.HandleKeyPress( key );
            }

            return true;
        }
    }
}
