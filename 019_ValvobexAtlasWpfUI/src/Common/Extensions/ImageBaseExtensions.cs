/*
 * Lets UI code act on an ImageBase without knowing whether it is thermal or visual. Each method
 * downcasts to the thermal type first, then the visual type, and forwards to that type's own
 * member. An image of neither kind is ignored by the two setters, gives false from IsFile and
 * gives null from GetFullPath.
 */
using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.Wpf.UI.Common.Extensions
{
    internal static class ImageBaseExtensions
    {
        internal static void SetSketchVisibility(this ImageBase image, bool visible)
        {
            var thermal = image as ThermalImage;
            if (thermal != null)
            {
                thermal.SetSketch(visible);
            }
            else
            {
                var visual = image as VisualImage;
                if (visual != null)
                {
                    visual.SetSketch(visible);
                }
            }
        }

        internal static void Rotate(this ImageBase image, int degrees)
        {
            var thermal = image as ThermalImage;
            if (thermal != null)
            {
                // Thermal images rotate through RotateImageWithUpdate and visual images through
                // SetRotate, and both receive the same degrees value.
                thermal.RotateImageWithUpdate(degrees);
            }
            else
            {
                var visual = image as VisualImage;
                if (visual != null)
                {
                    visual.SetRotate(degrees);
                }
            }
        }

        internal static bool IsFile(this ImageBase image)
        {
            return (image is ThermalImageFile || image is VisualImageFile);
        }

        internal static string GetFullPath(this ImageBase image)
        {
            var thermal = image as ThermalImageFile;
            if (thermal != null)
            {
                return thermal.FileName;
            }

            // A null image also ends here and returns null, because 'as' yields null for it.
            var visual = image as VisualImageFile;
            return visual != null ? visual.FileName : null;
        }
    }
}
