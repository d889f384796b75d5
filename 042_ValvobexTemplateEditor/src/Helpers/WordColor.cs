using System;
using System.Globalization;
using Microsoft.Office.Interop.Word;

namespace Valvobex.Template.Editor.Helpers
{
    /// <summary>
    /// Word colours are BGR integers: red in the lowest byte.
    /// </summary>
    public static class WordColor
    {
        public static WdColor FromRGB(int r, int g, int b)
        {
            return (WdColor)(r | (g << 8) | (b << 16));
        }

        /// <summary>
        /// "#RRGGBB" (or "RRGGBB") to a Word colour integer.
        /// </summary>
        public static int IntFromHex(string hex)
        {
            var text = hex.TrimStart('#');
            if (text.Length == 8)
                text = text.Substring(2);
            var rgb = int.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return (int)FromRGB((rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF);
        }
    }
}
