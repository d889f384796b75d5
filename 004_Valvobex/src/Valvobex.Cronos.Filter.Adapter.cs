/*
 * Stateless helpers for image data, metadata and color. They turn streams and image property bytes
 * into arrays, strings and integers, and convert between RGB and 8-bit YCbCr with fixed-point
 * integer math. No state is shared, so the methods can be called in any order.
 */
using System.Runtime.InteropServices;

internal static class ImagingHelpers
{
    internal static uint NextPowerOfTwo(uint x)
    {
        // Adding uint.MaxValue wraps to x - 1, and the ORs copy the top set bit into every lower
        // bit, so 5 becomes 4, then 7, then 8. A power of two maps to itself. With default
        // unchecked arithmetic, 0 and values above 2^31 come out as 0.
        x = x + uint.MaxValue;
        x |= (x >> 1);
        x |= (x >> 2);
        x |= (x >> 4);
        x |= (x >> 8);
        return (x >> 16 | x) + 1;
    }

    internal static byte[] ReadAllBytes(global::System.IO.Stream input)
    {
        global::System.IO.MemoryStream ms;
        // A MemoryStream's ToArray returns its whole content whatever its Position. Any other
        // stream is read from its current position to its end.
        if ((ms = (input as global::System.IO.MemoryStream)) != null)
        {
            return ms.ToArray();
        }
        ms = new global::System.IO.MemoryStream();
        // The stream is copied in 400 KB chunks until Read returns 0.
        byte[] buffer = new byte[409600];
        int read = input.Read(buffer, 0, buffer.Length);
        while (read > 0)
        {
            ms.Write(buffer, 0, read);
            read = input.Read(buffer, 0, buffer.Length);
        }
        return ms.ToArray();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasProperty(int PID, global::System.Drawing.Image image)
    {
        // IndexOf returns -1 when the ID is absent.
        return global::System.Array.IndexOf<int>(image.PropertyIdList, PID) > -1;
    }

    internal static string DecodeString(byte[] bytes, global::System.Text.Encoding encoding)
    {
        string text = encoding.GetString(bytes);
        // Only one trailing NUL is removed.
        if (text.EndsWith("\0", global::System.StringComparison.Ordinal))
        {
            text = text.Substring(0, text.Length - 1);
        }
        return text;
    }

    internal static int ToInt32(byte[] bytes)
    {
        int result = 0;
        if (bytes.Length >= 4)
        {
            // The first four bytes are read as little-endian, so {1, 2, 0, 0} gives 0x0201 = 513.
            // Extra bytes are ignored, and arrays shorter than 4 give 0.
            result = ((((int)bytes[3] << 8 | (int)bytes[2]) << 8 | (int)bytes[1]) << 8 | (int)bytes[0]);
        }
        return result;
    }

    internal static global::System.Drawing.Color GetContrastColor(global::Valvobex.Cronos.IR.Formats.ContrastColor color)
    {
        // Gray and any value without a case give mid-gray. The other colors use 191 in their
        // channels.
        global::System.Drawing.Color result = global::System.Drawing.Color.FromArgb(128, 128, 128);
        switch (color)
        {
            case global::Valvobex.Cronos.IR.Formats.ContrastColor.Red:
                result = global::System.Drawing.Color.FromArgb(191, 0, 0);
                break;
            case global::Valvobex.Cronos.IR.Formats.ContrastColor.Blue:
                result = global::System.Drawing.Color.FromArgb(0, 0, 191);
                break;
            case global::Valvobex.Cronos.IR.Formats.ContrastColor.Green:
                result = global::System.Drawing.Color.FromArgb(0, 191, 0);
                break;
            case global::Valvobex.Cronos.IR.Formats.ContrastColor.Yellow:
                result = global::System.Drawing.Color.FromArgb(191, 191, 0);
                break;
            case global::Valvobex.Cronos.IR.Formats.ContrastColor.Cyan:
                result = global::System.Drawing.Color.FromArgb(0, 191, 191);
                break;
            case global::Valvobex.Cronos.IR.Formats.ContrastColor.Magenta:
                result = global::System.Drawing.Color.FromArgb(191, 0, 191);
                break;
            case global::Valvobex.Cronos.IR.Formats.ContrastColor.Gray:
                result = global::System.Drawing.Color.FromArgb(128, 128, 128);
                break;
        }
        return result;
    }

    internal static global::System.Drawing.Color YCbCrToRgb(byte y, byte cb, byte cr)
    {
        // These are BT.601 coefficients scaled by 256 (298/256 ≈ 1.164), and the constants fold in
        // the luma offset of 16 and the chroma offset of 128. Because >> binds looser than + and
        // -, the whole sum is shifted. Tracing y=16, cb=cr=128 gives red = 183 >> 8 = 0, which is
        // black.
        int luma = (int)y * 298;

        // Each channel is clamped before the byte cast so that out-of-range values saturate
        // instead of wrapping.
        int red = (int)cr * 409 + luma - 56937 >> 8;
        if (red <= 0)
        {
            red = 0;
        }
        else if (red >= 255)
        {
            red = 255;
        }

        int green = (int)cb * -100 - (int)cr * 208 + luma + 34813 >> 8;
        if (green <= 0)
        {
            green = 0;
        }
        else if (green >= 255)
        {
            green = 255;
        }

        int blue = (int)cb * 517 + luma - 70766 >> 8;
        if (blue <= 0)
        {
            blue = 0;
        }
        else if (blue >= 255)
        {
            blue = 255;
        }

        return global::System.Drawing.Color.FromArgb((int)((byte)red), (int)((byte)green), (int)((byte)blue));
    }

    /// <summary>
    /// Results are written through the three pointers, which must each point to a writable byte.
    /// </summary>
    internal static unsafe void RgbToYCbCr(global::System.Drawing.Color rgb, byte* y, byte* cb, byte* cr)
    {
        int r = (int)rgb.R;
        int g = (int)rgb.G;
        int b = (int)rgb.B;

        // (r + 64) * 66 adds 4224, which is 16 × 256 plus 128 for rounding. White (255, 255, 255)
        // gives 60324 >> 8 = 235. Luma is clamped to 16–235.
        int luma = (r + 64) * 66 + g * 129 + b * 25 >> 8;
        if (luma <= 16)
        {
            luma = 16;
        }
        else if (luma >= 235)
        {
            luma = 235;
        }

        // 32896 is 128 × 256 + 128, the chroma offset plus rounding. Chroma is clamped to 16–240.
        int blueDiff = b * 112 - g * 74 - r * 38 + 32896 >> 8;
        if (blueDiff <= 16)
        {
            blueDiff = 16;
        }
        else if (blueDiff >= 240)
        {
            blueDiff = 240;
        }

        int redDiff = r * 112 - g * 94 - b * 18 + 32896 >> 8;
        if (redDiff <= 16)
        {
            redDiff = 16;
        }
        else if (redDiff >= 240)
        {
            redDiff = 240;
        }

        *y = (byte)luma;
        *cb = (byte)blueDiff;
        *cr = (byte)redDiff;
    }
}
