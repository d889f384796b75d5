using System.Collections.Generic;
using System.Drawing;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Cronos.Filter.Adapter
{
    public partial class IsothermLUT
    {
        /// <summary>
        /// Writes each isotherm's colours into the LUT's colour table over the signals it covers:
        /// Above from Min up, Below up to Max, Interval from Min to Max (Min and Max are in the
        /// radiometric output unit). Solid fills with the isotherm colour, Contrast with its
        /// contrast colour (Palette1 and Palette2 are the palette's two isotherm colours), Palette
        /// spreads the isotherm's palette (else the image palette) over the covered part of the
        /// scale. Later isotherms are written over earlier ones.
        /// </summary>
        public void AddIsothermsToPaletteLUT(IIsotherms isotherms, IRadiometric radiometric, uint scaleMin, uint scaleMax,
            List<Color> paletteColors, PaletteLUT lut, Color isothermColor1, Color isothermColor2)
        {
            int size = lut.GetRBFSize();
            if (size == 0)
                return;
            foreach (IIsotherm isotherm in isotherms.IsothermCollection)
            {
                uint low = 0;
                uint high = (uint)size - 1;
                if (isotherm.Type != IsothermType.Below)
                    low = GetValueAsSignal(isotherm.Min, radiometric);
                if (isotherm.Type != IsothermType.Above)
                    high = GetValueAsSignal(isotherm.Max, radiometric);
                if (high > (uint)size - 1)
                    high = (uint)size - 1;

                if (isotherm.FillMode == IsothermFillMode.Palette)
                {
                    List<Color> colors = (isotherm.Palette != null && isotherm.Palette.PaletteColors.Count > 0)
                        ? isotherm.Palette.PaletteColors : paletteColors;
                    uint first = System.Math.Max(low, scaleMin);
                    uint last = System.Math.Min(high, scaleMax);
                    IsothermLimits limits = new IsothermLimits();
                    limits.StartPaletteIndex = 0;
                    limits.StopPaletteIndex = (uint)colors.Count - 1;
                    limits.MinSignal = (ushort)first;
                    limits.SignalWidth = last >= first ? last - first + 1 : 0;
                    limits.PrepCalcPalIdx(isotherm.Type);
                    for (uint s = low; s <= high; s++)
                        SetColor(lut, s, colors[limits.CalcPalIdx((int)System.Math.Min(System.Math.Max(s, first), last))]);
                }
                else
                {
                    Color color = isotherm.Color;
                    if (isotherm.FillMode == IsothermFillMode.Contrast)
                    {
                        if (isotherm.ContrastColor == ContrastColor.Palette1)
                            color = isothermColor1;
                        else if (isotherm.ContrastColor == ContrastColor.Palette2)
                            color = isothermColor2;
                        else
                            color = ImagingHelpers.GetContrastColor(isotherm.ContrastColor);
                    }
                    for (uint s = low; s <= high; s++)
                        SetColor(lut, s, color);
                }
            }
        }

        private static unsafe void SetColor(PaletteLUT lut, uint signal, Color color)
        {
            lut.GetRBFColorLut()[signal] = color.ToArgb();
        }
    }
}
