/*
 * Turns one luma and two chroma bytes into an opaque RGB Color using studio-range luma offset 16
 * and chroma centre 128.
 */
using System;
using System.Drawing;

namespace Valvobex.Cronos
{
    [CLSCompliant(true)]
    public sealed class PaletteColorConversion
    {
        public static Color FromYCrCb(byte y, byte Cr, byte Cb)
        {
            // For example, y=16 with Cr=Cb=128 gives 0 on every channel, which is black.
            float R = 1.164F * (y - 16)
                    + 1.596F * (Cr - 128) + 0
                    + 0 * (Cb - 128);
            float G = 1.164F * (y - 16)
                    - 0.813F * (Cr - 128) - 0.391F * (Cb - 128);
            float B = 1.164F * (y - 16)
                    + 0 * (Cr - 128) + 2.018F * (Cb - 128);
            // Clamping keeps each channel within 0 to 255 before the byte cast.
            R = Math.Max(0, R); R = Math.Min(255, R);
            G = Math.Max(0, G); G = Math.Min(255, G);
            B = Math.Max(0, B); B = Math.Min(255, B);

            // The cast truncates the fraction, so y=235 with neutral chroma gives 254.9, which
            // becomes 254.
            return Color.FromArgb((int)(byte)R, (int)(byte)G, (int)(byte)B);
        }
    }
}
