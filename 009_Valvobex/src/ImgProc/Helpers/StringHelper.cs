/*
 * Decodes a byte array as UTF-8 and trims NUL characters from both ends. Returns an empty string
 * for null input or when decoding throws.
 */
namespace ImgProc.Helpers
{
    using System;
    using System.Text;

    public class StringHelper
    {
        public static string GetStringFromArray(byte[] str)
        {
            try
            {
                if (str != null)
                {
                    return Encoding.UTF8.GetString(str).Trim('\0');
                }
            }
            catch (Exception)
            {
                // fall through to return string.empty
            }

            return string.Empty;
        }
    }
}
