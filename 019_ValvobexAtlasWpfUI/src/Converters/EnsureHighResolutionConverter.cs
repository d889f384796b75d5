/*
 * Enlarges a bound ImageSource whose smaller side is below a minimum size by re-rendering it into
 * a RenderTargetBitmap with a chosen bitmap scaling mode. Convert reads the image, minimum size
 * and mode through ResolutionConverterHelper.GetArgs, gets the factor from GetInvScale and passes
 * the target pixel size to Resize. Images already large enough get a factor of 1 and are
 * re-rendered at their own size.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Valvobex.Atlas.Wpf.UI.Converters
{
    public class EnsureHighResolutionConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                ImageSource imageSource;
                int minSize;
                BitmapScalingMode scalingMode;
                if (ResolutionConverterHelper.GetArgs(value, parameter, out imageSource, out minSize, out scalingMode))
                {
                    var invscale = ResolutionConverterHelper.GetInvScale(imageSource, minSize);
                    if (invscale != 0)
                    {
                        // Dividing by the factor enlarges the image. A 100x50 image with minSize
                        // 200 gets the factor 0.25 and is drawn at 400x200, so its smaller side
                        // reaches 200.
                        var width = (int)(imageSource.Width / invscale);
                        var height = (int)(imageSource.Height / invscale);
                        return Resize(imageSource, width, height, scalingMode);
                    }
                }
                return imageSource;
            }
            
            catch
            {
                // Any failure while parsing the parameter or rendering yields null, so the binding
                // gets no image.
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public static ImageSource Resize(ImageSource imageSource, int width, int height, BitmapScalingMode scalingMode)
        {
            // Drawing through a DrawingGroup lets the scaling mode set on the group control how
            // the source is resampled into the new rectangle.
            var group = new DrawingGroup();
            RenderOptions.SetBitmapScalingMode(group, scalingMode);
            var imageDrawing = new ImageDrawing
            (
                imageSource,
                new Rect(0, 0, width, height)
            );
            group.Children.Add(imageDrawing);
            var drawingVisual = new DrawingVisual();
            var drawingContext = drawingVisual.RenderOpen();
            drawingContext.DrawDrawing(group);
            drawingContext.Close();

            // At 96 DPI, the bitmap's size in device-independent units equals its pixel size.
            var bmp = new RenderTargetBitmap(
                width, height,
                96, 96,
                PixelFormats.Default);
            bmp.Render(drawingVisual);
            return bmp;
        }
    }
}
