/*
 * Places a label at an image coordinate by turning ImageLeft and ImageTop into its Margin, each
 * divided by Scale and added to Offset. Scale is bound to the Scale of the nearest LabelsControl
 * ancestor once the control has loaded. A change to Scale, ImageLeft or ImageTop recomputes the
 * margin. Offset has no change callback, so a new Offset only shows after one of those three
 * changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Valvobex.Atlas.Image;
using Point = System.Windows.Point;


namespace Valvobex.Atlas.Wpf.UI.Controls
{
    /// <summary>
    /// Represents the viewerlabel the user can interact with it when it is a part of a LabelsControl.
    /// Moving it around on the image instance.
    /// The viewerlabel is a containment for the user instantiated label.
    /// </summary>
    internal class ViewerLabel :Control
    {
        /// <summary>
        /// Ancestor cache: once found it is reused, while a null result makes the next access
        /// search again.
        /// </summary>
        LabelsControl m_LabelsControlParent;
        public ViewerLabel()
        {
            DefaultStyleKey = typeof( ViewerLabel);
            Loaded += ViewerLabel_Loaded;

            
        }

        #region Public Properties

        public Thickness Offset
        {
            get { return (Thickness)GetValue( OffsetProperty ); }
            set { SetValue( OffsetProperty, value ); }
        }

        /// <summary>
        /// Yields null when the label has no LabelsControl ancestor.
        /// </summary>
        public LabelsControl LabelsControlParent
        {
            get
            {
                if ( m_LabelsControlParent == null )
                {
                    m_LabelsControlParent = FindLabelsControlParent( this );
                }

                return m_LabelsControlParent;
            }

        }


        #region ImageLeft, ImageTop and Scale Dependency Property Getters and Setters

        /// <summary>
        /// The offset property, added to the label position.
        /// </summary>
        public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register( "Offset", typeof( Thickness ), typeof( ViewerLabel ), new PropertyMetadata( new Thickness( 0 ) ) );

        /// <summary>
        /// The scale property, the image left and image top positions are divided by it to place the upper left label corner properly.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register( "Scale", typeof( double ), typeof( ViewerLabel ), new PropertyMetadata( 1.0, ScaleChanged ) );

        /// <summary>
        /// Reapplies the current image position so the label keeps its place on the image when
        /// Scale changes.
        /// </summary>
        private static void ScaleChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var vl = ( ViewerLabel )d;
            vl.SetPosition( vl.ImageLeft, vl.ImageTop );
        }

        /// <summary>
        /// The image left position property.
        /// </summary>
        public static readonly DependencyProperty ImageLeftProperty =
            DependencyProperty.Register( "ImageLeft", typeof( double ), typeof( ViewerLabel ), new PropertyMetadata( 0.0, ImageLeftChanged ) );

        private static void ImageLeftChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
        {
            var vl = ( ViewerLabel )sender;
            var value = ( double )e.NewValue;
            // A NaN coordinate is ignored, leaving the previous margin in place.
            if ( !double.IsNaN( value ) )
                vl.SetPosition( value, vl.ImageTop );
        }

        /// <summary>
        /// The image top position property.
        /// </summary>
        public static readonly DependencyProperty ImageTopProperty =
            DependencyProperty.Register( "ImageTop", typeof( double ), typeof( ViewerLabel ), new PropertyMetadata( 0.0, ImageTopChanged ) );

        private static void ImageTopChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
        {
            var vl = ( ViewerLabel )sender;
            var value = (double)e.NewValue;
            if ( !double.IsNaN( value ) )
                vl.SetPosition( vl.ImageLeft, value );
        }

        public double Scale
        {
            get { return ( double )GetValue( ScaleProperty ); }
            set { SetValue( ScaleProperty, value ); }
        }

        public double ImageLeft
        {
            get { return ( double )GetValue( ImageLeftProperty ); }
            set { SetValue( ImageLeftProperty, value ); }
        }

        public double ImageTop
        {
            get { return ( double )GetValue( ImageTopProperty ); }
            set
            {
                SetValue( ImageTopProperty, value );


            }
        }
        #endregion

        #endregion
        void ViewerLabel_Loaded( object sender, RoutedEventArgs e )
        {

            // The binding is made on Loaded rather than in the constructor because the visual
            // parent chain that the ancestor search walks is only in place then. The position is
            // applied afterwards so the first margin uses the bound Scale.
            Binding b = new Binding( "Scale" ) { Source = LabelsControlParent };
            SetBinding( ScaleProperty, b );
           
            SetPosition( ImageLeft, ImageTop );
        }

        /// <summary>
        /// Walks up the visual tree one parent at a time. The type test comes first, and reaching
        /// the root yields null.
        /// </summary>
        private static LabelsControl FindLabelsControlParent( DependencyObject control )
        {
            if ( control is LabelsControl )
            {
                return control as LabelsControl;
            }
            if ( control == null )
                return null;
            return FindLabelsControlParent( VisualTreeHelper.GetParent( control ) );
        }


        private void SetPosition( double imageLeft, double imageTop )
        {
            // Example: Offset.Left 5, ImageLeft 200 and Scale 2 give a left margin of 105. A Scale
            // of zero or a NaN coordinate skips the update, which avoids an infinite margin; the
            // right and bottom margins are always zero.
            if ( Scale != 0.0 && !double.IsNaN( imageLeft ) && !double.IsNaN( imageTop ) )
            {
                Thickness th = new Thickness( this.Offset.Left + imageLeft / Scale, this.Offset.Top + imageTop / Scale, 0, 0 );
                SetValue( MarginProperty, th );
            }
        }

    }
}
