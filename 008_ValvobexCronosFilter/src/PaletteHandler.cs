/*
 * Builds a color table with eight special slots at the front, followed by the palette's own
 * colors.
 */
using System.Drawing;
using System.Collections.Generic;

using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.Filter
{
    public static class PaletteHandler
    {
		/// <summary>
		/// Slots 0 to 7 are undefined, below span, above span, underflow, overflow, LoSat, HiSat
		/// and superback. With a flag off, its pair takes the first and last palette colors, so the
		/// palette must not be empty. A 256-color palette gives 264 entries.
		/// </summary>
		public static List<Color> GetPaletteColors(IPalette palette, bool useUnderflowColor, bool useSpanColors)
        {
            List<Color> paletteColors = new List<Color>();

            paletteColors.Add(new Color()); /* undefined is always black */
            paletteColors.Add((useSpanColors) ? palette.SpecialColorBelowSpan : palette.PaletteColors[0]);
            paletteColors.Add((useSpanColors) ? palette.SpecialColorAboveSpan : palette.PaletteColors[palette.PaletteColors.Count - 1]);
            paletteColors.Add((useUnderflowColor) ? palette.SpecialColorUnderflow : palette.PaletteColors[0]);
            paletteColors.Add((useUnderflowColor) ? palette.SpecialColorOverflow : palette.PaletteColors[palette.PaletteColors.Count - 1]);
            paletteColors.Add(new Color()); /* LoSat is always black */
            paletteColors.Add(new Color()); /* HiSat is always black */
            paletteColors.Add(new Color()); /* superback is always black */
            paletteColors.InsertRange(8, palette.PaletteColors);

            if (palette.Inverted)
            {
            	// Swaps the two pairs and reverses the palette block from index 8 on, leaving the
            	// black slots in place.
            	paletteColors.Reverse(1, 2); paletteColors.Reverse(3, 2); paletteColors.Reverse(8, palette.PaletteColors.Count);
            }

            return paletteColors;
        }
    }
}
