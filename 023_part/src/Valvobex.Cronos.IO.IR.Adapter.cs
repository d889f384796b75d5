/*
 * Converts raw inputs into .NET values: a null-terminated byte string into a Guid, text into a
 * DateTime, and a stream into a byte array. The two parsers never throw on bad input. An empty or
 * unparseable value becomes Guid.Empty or DateTime.MinValue, so callers must treat those values as
 * "missing". The three methods share no state.
 */
using System;
using System.Globalization;
using System.IO;

internal class Module1
{
        internal static unsafe Guid ParseGuid(sbyte* psz)
        {
            Guid result;
            // The first byte being zero means an empty string, which skips parsing entirely.
            if (*psz == 0)
            {
                result = Guid.Empty;
            }
            else
            {
                try
                {
                    Guid guid = new Guid(new string(psz));
                    result = guid;
                }
                catch (Exception)
                {
                    // Malformed GUID text is swallowed here, so it cannot be told apart from an
                    // empty input.
                    result = Guid.Empty;
                }
            }

            return result;
        }

        internal static DateTime ParseDateTime(string str)
        {
            string[] formats = null;
            DateTime result;
            try
            {
                if (string.IsNullOrEmpty(str))
                {
                    result = DateTime.MinValue;
                }
                else
                {
                    formats = new string[]
                    {
                            "yyyy\\:MM\\:dd HH\\:mm\\:ss",
                            "yyyy\\-MM\\-dd HH\\:mm\\:ss"
                    };
                    // A null provider makes ParseExact use the current culture. Only whole strings
                    // matching one of the two patterns are accepted.
                    result = DateTime.ParseExact(str, formats, null, DateTimeStyles.None);
                }
            }

            catch (Exception)
            {
                result = DateTime.MinValue;
            }

            return result;
        }

        internal static byte[] ReadAllBytes(Stream input)
        {
            byte[] array = null;
            MemoryStream memoryStream = null;

            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            memoryStream = (input as MemoryStream);
            byte[] result;
            if (memoryStream != null)
            {
                // ToArray copies the whole buffer whatever the stream's Position is.
                result = memoryStream.ToArray();
            } else
            {
                memoryStream = new MemoryStream();
                array = new byte[409600];
                // A non-MemoryStream is read from its current position in 409600-byte chunks until
                // Read returns 0.
                int num = input.Read(array, 0, array.Length);
                while (num > 0)
                {
                    memoryStream.Write(array, 0, num);
                    num = input.Read(array, 0, array.Length);
                }

                result = memoryStream.ToArray();
            }

            return result;
        }
}
