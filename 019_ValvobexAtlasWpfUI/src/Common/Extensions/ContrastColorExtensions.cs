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
                // The variants with a _2 suffix map to separate fixed colours. There is no Colour3
                // entry under the plain Colour order apart from Colour3 itself.
                case ContrastColor.Colour1:
                    return Colors.Blue;
                case ContrastColor.Colour1_2:
                    return Colors.Cyan;
                case ContrastColor.Colour2:
                    return Colors.Green;
                case ContrastColor.Colour2_2:
                    return Colors.Gray;
                case ContrastColor.Colour3_2:
                    return Colors.Magenta;
                case ContrastColor.Colour3:
                    return Colors.Red;
                case ContrastColor.Colour4:
                    return Colors.Yellow;
                // Palette-based and YCbCr modes have no single colour, so callers must check for
                // them before converting.
                case ContrastColor.Palette1:
                    throw new ArgumentException("Palette1 can not be converted to a concrete color", "contrastColor");
                case ContrastColor.Palette2:
                    throw new ArgumentException("Palette2 can not be converted to a concrete color", "contrastColor");
                case ContrastColor.YCbCr:
                    throw new ArgumentException("YCbCr can not be converted to a concrete color", "contrastColor");
                default:
                    throw new ArgumentOutOfRangeException("contrastColor");
            }
        }
    }
}
