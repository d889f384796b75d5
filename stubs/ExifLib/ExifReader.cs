// Stand-in for the rest of the embedded EXIF reader (ExifLib) that 015's ProxyFileHelpers calls:
// reads the first image directory (IFD0) of a JPEG's EXIF segment; text tags only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects.Exif
{
    public enum IFD
    {
        IFD0
    }

    public enum ExifTags
    {
        [IFD(IFD.IFD0)] ImageDescription = 0x010E,
        [IFD(IFD.IFD0)] XPTitle = 0x9C9B
    }

    public sealed class ExifReader : IDisposable
    {
        private readonly Dictionary<int, string> texts = new Dictionary<int, string>();

        public ExifReader(string path)
        {
            var data = File.ReadAllBytes(path);
            if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
            {
                throw new ExifLibException("Not a JPEG file: " + path);
            }

            for (int pos = 2; pos + 4 <= data.Length && data[pos] == 0xFF;)
            {
                int marker = data[pos + 1];
                int length = (data[pos + 2] << 8) | data[pos + 3];
                if (marker == 0xE1 && length > 8 && Encoding.ASCII.GetString(data, pos + 4, 6) == "Exif\0\0")
                {
                    ReadTiff(data, pos + 10, Math.Min(data.Length, pos + 2 + length));
                    IsValid = true;
                    break;
                }

                if (marker == 0xDA || marker == 0xD9)
                {
                    break;
                }

                pos += 2 + length;
            }
        }

        public bool IsValid { get; private set; }

        /// <summary>
        /// Finds only the string values of IFD0 tags listed in ExifTags, and any other requested
        /// type gives false here, whereas ExifLib also reads numeric, rational and date tags.
        /// </summary>
        public bool GetTagValue<T>(ExifTags tag, out T result)
        {
            string text;
            if (typeof(T) == typeof(string) && texts.TryGetValue((int)tag, out text))
            {
                result = (T)(object)text;
                return true;
            }

            result = default(T);
            return false;
        }

        /// <summary>
        /// Nothing to release here because the constructor read the whole file, whereas ExifLib's
        /// reader keeps the file stream open until disposed.
        /// </summary>
        public void Dispose()
        {
        }

        private void ReadTiff(byte[] data, int tiff, int end)
        {
            bool little = data[tiff] == (byte)'I';
            Func<int, int> u16 = p => little ? data[p] | (data[p + 1] << 8) : (data[p] << 8) | data[p + 1];
            Func<int, int> u32 = p => little ? u16(p) | (u16(p + 2) << 16) : (u16(p) << 16) | u16(p + 2);
            int ifd = tiff + u32(tiff + 4);
            int count = u16(ifd);
            for (int i = 0; i < count; i++)
            {
                int entry = ifd + 2 + i * 12;
                int tag = u16(entry), type = u16(entry + 2), n = u32(entry + 4);
                int size = type == 2 || type == 1 ? n : 0;
                if (size == 0 || !Enum.IsDefined(typeof(ExifTags), tag))
                {
                    continue;
                }

                int valuePos = size <= 4 ? entry + 8 : tiff + u32(entry + 8);
                if (valuePos + size > end)
                {
                    continue;
                }

                // ASCII text (type 2) ends with a 0; XPTitle is UCS-2 kept as bytes (type 1).
                var text = type == 2 ? Encoding.ASCII.GetString(data, valuePos, size) : Encoding.Unicode.GetString(data, valuePos, size);
                texts[tag] = text.TrimEnd('\0');
            }
        }
    }
}
