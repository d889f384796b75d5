/*
 * Produces numbered placeholder JPEG images. GenerateFile checks the number and type, picks a
 * size, and returns a cached file from the app-data Placeholders folder when one exists. Otherwise
 * it builds an off-screen instance of this control, swaps in type-specific images and text colour,
 * and sets the number. RenderToFile then lays the control out on a white Grid through
 * RenderCanvas, rasterizes it at 96 DPI and writes it as a JPEG. The public image and text
 * properties let the static generator reach the XAML parts.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Reporting.Common.Helpers;

namespace Valvobex.Reporting.Common.UI.Controls
{
    /// <summary>
    /// Interaction logic for PlaceholderControl.xaml
    /// </summary>
    public partial class PlaceholderControl
    {
        public PlaceholderControl()
        {
            InitializeComponent();
        }

        public Image BackImageControl
        {
            get { return BackImage; }
        }

        public Image BackSecondImageControl
        {
            get { return BackSecondImage; }
        }

        public Image FrontImageControl
        {
            get { return FrontImage; }
        }

        public TextBlock NumberTextBlock
        {
            get { return NumberText; }
        }

        public static string GenerateFile(int imageNumber, string imageType = "IR")
        {
            if (imageNumber < 1)
                throw new ArgumentException("Image number should be at least 1");

            // String.Equals here is ordinal and case-sensitive, so "ir" or "Photo" throws.
            if (!String.Equals(imageType, "IR") && !String.Equals(imageType, "PHOTO") && !String.Equals(imageType, "PROFILE") )
                throw new NotImplementedException("Only IR, DC & Profile placeholder image generation is supported for now");

            var height = 185;
            var width = 292;
            
            if(String.Equals(imageType, "PHOTO"))
                width = 253;

            var appPath = IOHelpers.GetAppDataPath();
            var placeholderDir = Path.Combine(appPath, "Placeholders");
            if (!Directory.Exists(placeholderDir))
                Directory.CreateDirectory(placeholderDir);

            // The file name encodes type, size and number, so it works as a cache key. For
            // example, GenerateFile(3, "PHOTO") maps to PHOTO_253x185_3.jpg.
            var path = Path.Combine(placeholderDir, imageType + "_" + width + "x" + height + "_" + imageNumber + ".jpg");
                
            // An existing file is returned as-is, without rendering again.
            if (File.Exists(path))
                return path;
            
            var control = new PlaceholderControl {Height = height, Width = width};
            // IR keeps the images and text colour defined in XAML. PHOTO and PROFILE swap both
            // background images, clear the front image, and draw the number in black at alpha 89.
            if(String.Equals(imageType, "PHOTO"))
            {
                control.Width = width;
                control.BackImageControl.Source = ResourcesProvider.GetBitmap("DC_image_bg");
                control.BackSecondImageControl.Source = ResourcesProvider.GetBitmap("DC_image_shape");
                control.FrontImageControl.Source = null;
                control.NumberTextBlock.Foreground = new SolidColorBrush(Color.FromArgb(89, 0, 0, 0));
            }
            else if (String.Equals(imageType, "PROFILE"))
            {
                control.Width = width;
                control.BackImageControl.Source = ResourcesProvider.GetBitmap("profile_bg");
                control.BackSecondImageControl.Source = ResourcesProvider.GetBitmap("profile_front");
                control.FrontImageControl.Source = null;
                control.NumberTextBlock.Foreground = new SolidColorBrush(Color.FromArgb(89, 0, 0, 0));
            }

            control.NumberTextBlock.Text = imageNumber.ToString();

            // RenderToFile logs write failures instead of throwing, so this path is returned even
            // if nothing was written.
            RenderToFile(control, width, height, path);

            return path;
        }

        /// <summary>
        /// When filePath is null, a temp path with a .jpg extension is used. The method returns the
        /// path it wrote to.
        /// </summary>
        private static string RenderToFile(FrameworkElement frameworkElement, int width = 292, int height = 185, string filePath = null)
        {
            UIElement el = RenderCanvas(frameworkElement, width, height);
            
            // At 96 DPI one pixel equals one device-independent unit, so the bitmap is exactly
            // width by height pixels.
            RenderTargetBitmap bmp = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bmp.Render(el);
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            BitmapFrame bmf = BitmapFrame.Create(bmp);
            encoder.Frames.Add(bmf);

            if (filePath == null)
                filePath = IOHelpers.GetTempFilePath() + ".jpg";

            try
            {
                // File.OpenWrite does not truncate an existing file. GenerateFile only gets here
                // when the file does not exist yet.
                using (Stream fileStream = File.OpenWrite(filePath))
                    encoder.Save(fileStream);
            }
            catch (Exception e)
            {
                Log.Exception(e, null);
            }

            return filePath;
        }

        /// <summary>
        /// The element is never shown in a window, so Measure, Arrange and UpdateLayout must be run
        /// by hand. Without them it has no layout size and renders blank.
        /// </summary>
        private static UIElement RenderCanvas(FrameworkElement frameworkElement, int width = 292, int height = 185)
        {
            if (frameworkElement == null) throw new ArgumentNullException("frameworkElement");

            // The white Grid background fills any area the control leaves uncovered in the JPEG.
            var canvas = new Grid { Width = width, Height = height, Background = Brushes.White };
            canvas.Children.Add(frameworkElement);

            Size size = new Size(width, height);
            canvas.Measure(size);
            canvas.Arrange(new Rect(size));
            canvas.UpdateLayout();

            return canvas;
        }
    }
}
