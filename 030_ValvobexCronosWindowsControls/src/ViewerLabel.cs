/*
 * A label control positioned through its Margin: image coordinates are divided by a Scale that is
 * bound to the nearest LabelsControl ancestor, then Offset is added. Changes to ImageLeft,
 * ImageTop or Scale each recompute the margin through one shared SetPosition. The Loaded handler
 * creates the Scale binding and positions the label once.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Valvobex.Cronos.Windows.Controls
{
    public class ViewerLabel : System.Windows.Controls.Control
    {
        /// <summary>
        /// Offset has no change callback, so a new value only takes effect at the next change of
        /// ImageLeft, ImageTop or Scale.
        /// </summary>
        public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register("Offset", typeof (Thickness), typeof (ViewerLabel), new PropertyMetadata(new Thickness(0.0)));

        public Thickness Offset
        {
            get { return (Thickness)GetValue(OffsetProperty); }
            set { base.SetValue(OffsetProperty, value); }
        }

        /// <summary>
        /// Cache for the ancestor lookup, filled on first access to LabelsControlParent.
        /// </summary>
        LabelsControl m_LabelsControlParent;

        #region constructors
        public ViewerLabel()
        {
            DefaultStyleKey = typeof(ViewerLabel);
            this.Loaded += ViewerLabel_Loaded;
        }

        void ViewerLabel_Loaded(object sender, RoutedEventArgs e)
        {
            // The ancestor is found by walking the visual tree, so binding waits for Loaded, when
            // the label has parents. Scale then follows the ancestor's Scale property.
            Binding binding = new Binding("Scale");
            binding.Source = LabelsControlParent;
            this.SetBinding(ViewerLabel.ScaleProperty, binding);
            // Positions the label once after binding, since the earlier callbacks may have run
            // with the default Scale.
            SetPosition(this.ImageLeft, this.ImageTop);
        }
        #endregion

        #region LabelsControlParent property
        public LabelsControl LabelsControlParent
        {
            // A null result is not remembered, so the tree walk is repeated on each access until
            // an ancestor is found.
            get { return m_LabelsControlParent ?? (m_LabelsControlParent = FindLabelsControlParent(this)); }
        }

        static LabelsControl FindLabelsControlParent(DependencyObject control)
        {
            // The recursion stops at the first LabelsControl, or returns null once GetParent runs
            // past the root.
            if (control is LabelsControl) return control as LabelsControl;
            if (control == null) return null;
            return FindLabelsControlParent(VisualTreeHelper.GetParent(control));
        }
        #endregion

        #region Scale property
        /// <summary>
        /// The default of 1.0 keeps the margin equal to the image coordinates plus Offset until the
        /// binding supplies a value.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register("Scale", typeof(double), typeof(ViewerLabel), new PropertyMetadata(1.0, new PropertyChangedCallback(ScaleChanged)));

        public double Scale
        {
            get { return (double)GetValue(ScaleProperty); }
            set { base.SetValue(ScaleProperty, value); }
        }
        static void ScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewerLabel viewerLabel = ((ViewerLabel)d);
            // Any scale change repositions the label using its current image coordinates.
            viewerLabel.SetPosition(viewerLabel.ImageLeft, viewerLabel.ImageTop);
        }
        #endregion

        #region ImageLeft property
        /// <summary>
        /// Gets or sets the left position in camera coordinates
        /// </summary>
        public static readonly DependencyProperty ImageLeftProperty = DependencyProperty.Register("ImageLeft", typeof(double), typeof(ViewerLabel), new PropertyMetadata(0.0, new PropertyChangedCallback(ImageLeftChanged)));

        public double ImageLeft
        {
            get { return (double)GetValue(ImageLeftProperty); }
            set { base.SetValue(ImageLeftProperty, value); }
        }

        static void ImageLeftChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ViewerLabel viewerLabel = ((ViewerLabel)sender);
            double imageLeft = (double)e.NewValue;
            // A NaN coordinate is ignored, and the margin keeps its previous value.
            if (!double.IsNaN(imageLeft)) viewerLabel.SetPosition(imageLeft, viewerLabel.ImageTop);
        }
        #endregion

        #region ImageTop property
        /// <summary>
        /// Gets or sets the top position in camera coordinates
        /// </summary>
        public static readonly DependencyProperty ImageTopProperty = DependencyProperty.Register("ImageTop", typeof(double), typeof(ViewerLabel), new PropertyMetadata(0.0, new PropertyChangedCallback(ImageTopChanged)));
        public double ImageTop
        {
            get { return (double)GetValue(ImageTopProperty); }
            set { base.SetValue(ImageTopProperty, value); }
        }

        static void ImageTopChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ViewerLabel viewerLabel = ((ViewerLabel)sender);
            double imageTop = (double)e.NewValue;
            // The top coordinate is handled the same way, paired with the current ImageLeft.
            if (!double.IsNaN(imageTop)) viewerLabel.SetPosition(viewerLabel.ImageLeft, imageTop);
        }
        #endregion

        void SetPosition(double imageLeft, double imageTop)
        {
            // A zero Scale would divide by zero, so the margin is left unchanged in that case, as
            // with NaN coordinates.
            if (this.Scale != 0 && !double.IsNaN(imageLeft) && !double.IsNaN(imageTop))
            {
                // With Offset (5,5), ImageLeft 200, ImageTop 100 and Scale 2, the margin becomes
                // (105, 55, 0, 0). Right and bottom are always zero.
                Thickness margin = new Thickness(this.Offset.Left + imageLeft / this.Scale, this.Offset.Top + imageTop / this.Scale, 0, 0);
                SetValue(MarginProperty, margin);
            }
        }
    }
}
