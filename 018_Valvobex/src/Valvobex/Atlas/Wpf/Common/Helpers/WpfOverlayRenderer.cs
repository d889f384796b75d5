/*
 * Renders a WPF element off-screen into a GDI+ System.Drawing.Bitmap. The element is resized to
 * the requested size and placed on a new white Canvas, which is laid out by hand. It is then drawn
 * into a RenderTargetBitmap, encoded in the chosen format and decoded back into a Bitmap. The
 * DisconnectParentAndRender overloads first detach the element from its current parent, because
 * the canvas must become its parent; the Render overloads go straight to rendering.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Valvobex.Atlas.Wpf.Common.Helpers
{
    internal static class WpfOverlayRenderer
    {
        public static Bitmap DisconnectParentAndRender(this FrameworkElement frameworkElement, BitmapEncoderType encoderType, int width, int height, int dpi = 96)
        {
            return frameworkElement.DisconnectParentAndRender(encoderType, width, height, dpi, dpi);
        }

        /// <summary>
        /// Clears the parent slot that holds the element: a Panel's Children, a ContentControl's
        /// Content (found through the visual parent, then the logical Parent) or a Decorator's
        /// Child. This lets the render canvas accept the element as a child, and the element stays
        /// detached afterwards.
        /// </summary>
        public static Bitmap DisconnectParentAndRender(this FrameworkElement frameworkElement, BitmapEncoderType encoderType, int width, int height, int dpiX, int dpiY)
        {
            var disconnectedParent = VisualTreeHelper.GetParent(frameworkElement);
            var disconnectedPanelParent = disconnectedParent as Panel;
            if (disconnectedPanelParent != null)
            {
                disconnectedPanelParent.Children.Remove(frameworkElement);
            }
            var disconnectedContentControl = (disconnectedParent as ContentControl) ?? (frameworkElement.Parent as ContentControl);
            if (disconnectedContentControl != null)
            {
                disconnectedContentControl.Content = null;
            }
            var disconnectedDecorator = disconnectedParent as Decorator;
            if (disconnectedDecorator != null)
            {
                disconnectedDecorator.Child = null;
            }

            return frameworkElement.Render(encoderType, width, height, dpiX, dpiY);
        }

        public static Bitmap Render(this FrameworkElement frameworkElement, BitmapEncoderType encoderType, int width, int height, int dpi = 96)
        {
            return frameworkElement.Render(encoderType, width, height, dpi, dpi);
        }

        /// <summary>
        /// Creates a new encoder on every call, so each result holds only the one frame that
        /// ToBitmap adds.
        /// </summary>
        public static Bitmap Render(this FrameworkElement frameworkElement, BitmapEncoderType encoderType, int width, int height, int dpiX, int dpiY)
        {
            
            BitmapEncoder encoder = null;
            switch (encoderType)
            {
                case BitmapEncoderType.Png:
                    encoder = new PngBitmapEncoder();
                    break;
                case BitmapEncoderType.Bmp:
                    encoder = new BmpBitmapEncoder();
                    break;
                case BitmapEncoderType.Jpeg:
                    encoder = new JpegBitmapEncoder();
                    break;
                case BitmapEncoderType.Gif:
                    encoder = new GifBitmapEncoder();
                    break;
                case BitmapEncoderType.Tiff:
                    encoder = new TiffBitmapEncoder();
                    break;
                case BitmapEncoderType.Wmp:
                    encoder = new WmpBitmapEncoder();
                    break;
                default:
                    break;
            }
            return InnerRender(encoder, frameworkElement, width, height, dpiX, dpiY);
        }

        private static Bitmap InnerRender(BitmapEncoder encoder, FrameworkElement frameworkElement, int width, int height, int dpiX, int dpiY)
        {
            if (frameworkElement == null)
            {
                throw new ArgumentNullException("frameworkElement");
            }
            var renderCanvas = RenderCanvas(frameworkElement, width, height);
            // The pixel size scales the element's size, already set to width and height, by
            // dpi/96; for example, 200 units at 144 dpi give 300 pixels, and the cast drops any
            // fraction.
            var targetRenderBitmap = new RenderTargetBitmap((int)(frameworkElement.Width * dpiX / 96.0),
                (int)(frameworkElement.Height * dpiY / 96.0), dpiX, dpiY, PixelFormats.Pbgra32);
            targetRenderBitmap.Render(renderCanvas);
            var image = ToBitmap(encoder, targetRenderBitmap);
            // Emptying the canvas releases the element as its child, so it can be given another
            // parent afterwards.
            renderCanvas.Children.Clear();
            return image;
        }

        private static Canvas RenderCanvas(FrameworkElement frameworkElement, int width, int height)
        {
            // Overwrites the element's own Width and Height, and the earlier values are not
            // restored.
            frameworkElement.Width = width;
            frameworkElement.Height = height;

            // The white background makes any area the element leaves uncovered render white rather
            // than transparent.
            var canvas = new Canvas
            {
                Width = width,
                Height = height,
                Background = System.Windows.Media.Brushes.White
            };
            canvas.Children.Add(frameworkElement);

            var size = new System.Windows.Size(width, height);
            // The canvas is never shown in a window, so no layout pass runs on its own; Measure,
            // Arrange and UpdateLayout size and place the element before it is drawn.
            canvas.Measure(size);
            canvas.Arrange(new Rect(size));
            canvas.UpdateLayout();

            return canvas;
        }

        private static Bitmap ToBitmap(BitmapEncoder encoder, BitmapSource bitmapSource)
        {
            if (bitmapSource == null)
            {
                throw new ArgumentNullException("bitmapSource");
            }
            // The stream must stay open for the lifetime of the returned bitmap, because GDI+
            // reads from it on demand.
            var stream = new MemoryStream();
            {
                // The image is encoded into the stream and decoded again by GDI+, so the Bitmap
                // carries the chosen format's effects; for example, Jpeg loses detail.
                encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
                encoder.Save(stream);
                return new Bitmap(stream);
            }
        }
    }

    /// <summary>
    /// Chooses the encoder that Render creates, with one WPF encoder class for each value.
    /// </summary>
    public enum BitmapEncoderType
    {
        Png,
        Jpeg,
        Bmp,
        Gif,
        Tiff,
        Wmp
    }
}
