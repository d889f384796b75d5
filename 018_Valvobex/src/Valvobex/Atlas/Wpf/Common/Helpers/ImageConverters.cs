namespace Valvobex.Atlas.Wpf.Common.Helpers
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Media.Imaging;

    /// <summary>This internal class is for porting GDI+ images to a managed format to be usable in WPF.</summary>
    internal class ImageConverters
    {
        /// <summary>Converts a GDI+ image to a managed instance of the image.Image type.</summary>
        /// <param name="value">input image in the GDI+ format.</param>
        /// <returns>the input image in a managed instance, for WPF this can be assigned to an Image.Source property.</returns>
        public static BitmapImage ConvertImageToBitmapImage(Image value)
        {
            if (value == null)
            {
                return null;
            }

            // The image is copied into a Bitmap so any Image subclass can be saved as BMP.
            var bmp = new Bitmap(value);

            MemoryStream ms = new MemoryStream();
            bmp.Save(ms, ImageFormat.Bmp);

            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            // The stream is rewound because Save leaves its position at the end, and reading from
            // there would give an empty image.
            ms.Seek(0, SeekOrigin.Begin);
            bitmapImage.StreamSource = ms;
            bitmapImage.EndInit();

            // The stream stays open, because with the default cache option the BitmapImage may
            // keep reading from StreamSource after EndInit.
            bmp.Dispose();

            return bitmapImage;
        }
    }
}
