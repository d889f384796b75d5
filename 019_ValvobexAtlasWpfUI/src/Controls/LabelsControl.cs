/*
 * An ItemsControl that keeps Scale equal to the number of image units per unit of its own rendered
 * size. It takes the larger of the two axis ratios so that the whole image fits, and recomputes
 * Scale both when the control is resized and when ImageSize changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    internal class LabelsControl : ItemsControl
    {
        public static readonly DependencyProperty ScaleProperty =
            DependencyProperty.Register("Scale",
                                        typeof (double),
                                        typeof (LabelsControl),
                                        new PropertyMetadata(1.0));

        public static readonly DependencyProperty ImageSizeProperty =
            DependencyProperty.Register("ImageSize",
                                        typeof (Size),
                                        typeof (LabelsControl),
                                        new PropertyMetadata(new Size(0, 0), ImageSizeChanged));

        public LabelsControl()
        {
            SizeChanged += LabelsControl_SizeChanged;
        }

        public double Scale
        {
            get { return (double) GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        public Size ImageSize
        {
            get { return (Size) GetValue(ImageSizeProperty); }
            set { SetValue(ImageSizeProperty, value); }
        }

        private void LabelsControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateScale(ImageSize);
        }

        /// <summary>
        /// Skipped while the control has no rendered size, which avoids dividing by zero; e.g. a
        /// 1000x500 image in a 500x500 control gives ratios 2 and 1, so Scale is 2.
        /// </summary>
        private void UpdateScale(Size imageSize)
        {
            if (ActualWidth != 0 && ActualHeight != 0)
            {
                double xScale = imageSize.Width/ActualWidth;
                double yScale = imageSize.Height/ActualHeight;
                Scale = Math.Max(xScale, yScale);
            }
        }

        private static void ImageSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var labelsControl = (LabelsControl) d;
            // Uses the incoming value from the change notification.
            labelsControl.UpdateScale((Size) e.NewValue);
        }
    }
}
