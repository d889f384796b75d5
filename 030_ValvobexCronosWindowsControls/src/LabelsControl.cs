/*
 * Computes a Scale factor for a list of items from how large a source image is compared with the
 * control's current rendered size. The factor is recomputed whenever the control is resized and
 * whenever ImageSize changes. The ratio is the larger of the width and height ratios.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Cronos.Windows.Controls
{
    public class LabelsControl : ItemsControl
    {
        public static readonly System.Windows.DependencyProperty ScaleProperty =
            System.Windows.DependencyProperty.Register("Scale", typeof(double), typeof(LabelsControl),
            new PropertyMetadata(1.0));

        public static readonly System.Windows.DependencyProperty ImageSizeProperty =
            System.Windows.DependencyProperty.Register("ImageSize", typeof(System.Windows.Size), typeof(LabelsControl),
            new PropertyMetadata(new System.Windows.Size(), new PropertyChangedCallback(ImageSizeChanged)));

        public LabelsControl()
        {
            this.SizeChanged += new SizeChangedEventHandler(LabelsControl_SizeChanged);
        }

        void LabelsControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateScale(this.ImageSize);
        }

        private void UpdateScale(System.Windows.Size imageSize)
        {
            // Skips the division while the control has no width or height, such as before the
            // first layout pass. Scale then keeps its previous value, initially 1.0.
            if (this.ActualWidth != 0 && this.ActualHeight != 0)
            {
                double xRatio = imageSize.Width / this.ActualWidth;
                double yRatio = imageSize.Height / this.ActualHeight;
                // Taking the larger ratio fits the whole image inside the control. For a 800x600
                // image in a 400x400 control, xRatio is 2 and yRatio is 1.5, so Scale is 2.
                this.Scale = Math.Max(xRatio, yRatio);
            }
        }

        public double Scale
        {
            get { return (double)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        public System.Windows.Size ImageSize
        {
            get { return (System.Windows.Size)GetValue(ImageSizeProperty); }
            set { SetValue(ImageSizeProperty, value); }
        }

        private static void ImageSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LabelsControl t = (LabelsControl)d;
            // Passes the new value straight from the event arguments into the same calculation
            // used on resize.
            t.UpdateScale((System.Windows.Size)e.NewValue);
        }
    }
}
