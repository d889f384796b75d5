/*
 * Maps each single-hue ContrastColor value to the matching WPF Colors constant so the UI can paint
 * with it. The Palette1, Palette2 and YCbCr values have no single color and raise
 * ArgumentException, and any other value raises ArgumentOutOfRangeException.
 */
using System;
using System.Windows.Media;
using Valvobex.Atlas.Image.Isotherms;

namespace Valvobex.Atlas.Wpf.UI.Common.Extensions
{
    public static class ContrastColorExtensions
    {
        public static Color ToColor(this ContrastColor contrastColor)
        {
            switch (contrastColor)
            {
                case ContrastColor.Blue:
                    return Colors.Blue;
                case ContrastColor.Cyan:
                    return Colors.Cyan;
                case ContrastColor.Green:
                    return Colors.Green;
                // WPF spells this constant Gray, so Grey maps to Colors.Gray.
                case ContrastColor.Grey:
                    return Colors.Gray;
                case ContrastColor.Magenta:
                    return Colors.Magenta;
                case ContrastColor.Red:
                    return Colors.Red;
                case ContrastColor.Yellow:
                    return Colors.Yellow;
                // These three throw instead of falling back to a default color, so callers must
                // filter them out before converting.
                case ContrastColor.Palette1:
                    throw new ArgumentException("Palette1 can not be converted to a concrete color", "contrastColor");
                case ContrastColor.Palette2:
                    throw new ArgumentException("Palette2 can not be converted to a concrete color", "contrastColor");
                case ContrastColor.YCbCr:
                    throw new ArgumentException("YCbCr can not be converted to a concrete color", "contrastColor");
                // Reached for any value not handled above, including integers cast to the enum.
                default:
                    throw new ArgumentOutOfRangeException("contrastColor");
            }
        }
    }
}
