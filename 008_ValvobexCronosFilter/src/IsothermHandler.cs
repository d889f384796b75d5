/*
 * Compares and copies isotherm sets. IsEqual walks both collections index by index and stops at
 * the first differing pair, so order matters. Copy rebuilds the destination collection from new
 * Isotherm objects that carry the source's values.
 */
using System;

using Valvobex.Cronos.IR.Formats;
using Valvobex.Cronos.Isotherms;

namespace Valvobex.Cronos.Filter
{
    public static class IsothermHandler
    {
        /// <summary>
        /// Sets match only with equal counts and, at each position, equal type, identifier, range
        /// and fill mode, plus the one color or palette that fill mode uses. Two Fill isotherms
        /// with different contrast colors still count as equal.
        /// </summary>
        public static bool IsEqual(IIsotherms isotherms1, IIsotherms isotherms2)
        {
            Boolean isEqual = true;
            if (isotherms1.IsothermCollection.Count != isotherms2.IsothermCollection.Count)
            {
                isEqual = false;
            }
            else
            {
                for (int i = 0; i < isotherms1.IsothermCollection.Count; i++)
                {
                    IIsotherm isotherm1 = isotherms1.IsothermCollection[i];
                    IIsotherm isotherm2 = isotherms2.IsothermCollection[i];

                    if (isotherm1.Type != isotherm2.Type)
                    {
                        isEqual = false;
                    }
                    else if (isotherm1.Identifier != isotherm2.Identifier)
                    {
                        isEqual = false;
                    }
                    else if (isotherm1.Min != isotherm2.Min || isotherm1.Max != isotherm2.Max)
                    {
                        isEqual = false;
                    }
                    else if (isotherm1.FillMode != isotherm2.FillMode)
                    {
                        isEqual = false;
                    }
                    else
                    {
                        // A fill mode outside these cases leaves isEqual true, since every earlier
                        // check passed.
                        switch (isotherm1.FillMode)
                        {
                            case IsothermFillMode.Contrast:
                            case IsothermFillMode.Line:
                                isEqual = isotherm1.ContrastColor == isotherm2.ContrastColor;
                                break;

                            case IsothermFillMode.Fill:
                                isEqual = isotherm1.Color == isotherm2.Color;
                                break;

                            case IsothermFillMode.Palette:
                                // The static object.Equals is true for two nulls or the same
                                // reference, and otherwise calls the first palette's own Equals.
                                isEqual = Equals(isotherm1.Palette, isotherm2.Palette);
                                break;
                        }
                    }

                    // Without this break, a later matching pair would set isEqual back to true in
                    // the switch.
                    if (!isEqual)
                    {
                        break;
                    }
                }
            }
            return isEqual;
        }

        public static void Copy(IIsotherms src, IIsotherms dst)
        {
            // Existing entries are dropped, so dst ends up with exactly src's isotherms, in the
            // same order.
            dst.IsothermCollection.Clear();
            for (int i = 0; i < src.IsothermCollection.Count; i++)
            {
                IIsotherm srcIsotherm = src.IsothermCollection[i];
                IIsotherm dstIsotherm = new Isotherm();

                dstIsotherm.Color = srcIsotherm.Color;
                dstIsotherm.ContrastColor = srcIsotherm.ContrastColor;
                dstIsotherm.FillMode = srcIsotherm.FillMode;
                dstIsotherm.Identifier = srcIsotherm.Identifier;
                dstIsotherm.Max = srcIsotherm.Max;
                dstIsotherm.Min = srcIsotherm.Min;
                // The copy gets its own Palette, filled by Set, rather than sharing the source's
                // Palette reference.
                if (srcIsotherm.Palette != null)
                {
                    dstIsotherm.Palette = new Palette();
                    dstIsotherm.Palette.Set(srcIsotherm.Palette);
                }
                dstIsotherm.Type = srcIsotherm.Type;

                dst.IsothermCollection.Add(dstIsotherm);
            }
        }
    }
}
