// Stands in for the native imaging engine's decoded image (Valvobex.IRSdk.IImage) and its FFF
// reader. It reads only what 009's ImgProc.ValvobexFileFormat structures describe: the FFF header,
// the index and the pixel record. Of the pixel sub-types only PNG-coded pixels carry their own
// geometry (the PNG header gives width and height, 16-bit grey samples are the raw signal); raw
// BE/LE pixels give no width or height, and the object parameters and calibration (TEMP_CALIB_T is
// an opaque block) are described nowhere, so nothing is computed from them.
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using ImgProc.Helpers;
using ImgProc.ValvobexFileFormat;

namespace Valvobex.IRSdk
{
    public unsafe struct IImage
    {
        public int Width;
        public int Height;
        /// <summary>Raw signal, Width*Height samples, row by row.</summary>
        public ushort* Signal;

        /// <summary>009's FFF_TAG.FFF_TAGID_Pixels (internal to 009).</summary>
        private const ushort PixelsTag = 1;

        /// <summary>Reads an FFF file; throws InvalidDataException when it is none.</summary>
        public static IImage* Read(Stream stream)
        {
            long start = stream.Position;
            BinaryReader br = new BinaryReader(stream);
            ValvobexFileHeader header = StructReader<ValvobexFileHeader>.FromBinaryReaderBlock(br);
            if (!header.CheckIdentifier())
                throw new InvalidDataException("Not an FFF file.");
            bool swap = header.EndianFormat == Endian.BigEndian;
            if (swap)
                header.Swap();
            IImage* image = (IImage*)Marshal.AllocHGlobal(sizeof(IImage));
            *image = new IImage();
            stream.Position = start + header.IndexOffset;
            for (uint i = 0; i < header.NumUsedIndex; i++)
            {
                ValvobexFileIndex index = StructReader<ValvobexFileIndex>.FromBinaryReaderBlock(br);
                if (swap)
                    index.Swap();
                if (index.Tag != PixelsTag || index.SubTag != (ushort)PIXELS_SUBTAG_T.FFF_Pixels_PNG)
                    continue;
                stream.Position = start + index.DataOffset;
                ReadPng(br.ReadBytes((int)index.DataSize), image);
                break;
            }
            return image;
        }

        public static void Free(IImage* image)
        {
            if (image == null)
                return;
            if (image->Signal != null)
                Marshal.FreeHGlobal((IntPtr)image->Signal);
            Marshal.FreeHGlobal((IntPtr)image);
        }

        /// <summary>
        /// Takes the PNG header's size; 16-bit grey samples (colour type 0) are the raw signal.
        /// </summary>
        private static void ReadPng(byte[] png, IImage* image)
        {
            int pos = 8, width = 0, height = 0, depth = 0, colourType = 0;
            MemoryStream idat = new MemoryStream();
            while (pos + 8 <= png.Length)
            {
                int length = BigEndian(png, pos);
                string type = System.Text.Encoding.ASCII.GetString(png, pos + 4, 4);
                if (type == "IHDR")
                {
                    width = BigEndian(png, pos + 8);
                    height = BigEndian(png, pos + 12);
                    depth = png[pos + 16];
                    colourType = png[pos + 17];
                }
                else if (type == "IDAT")
                    idat.Write(png, pos + 8, length);
                pos += length + 12;
            }
            image->Width = width;
            image->Height = height;
            if (depth != 16 || colourType != 0 || png[28] != 0)
                return;
            int stride = width * 2;
            byte[] raw = new byte[(stride + 1) * height];
            idat.Position = 2; // zlib header
            using (DeflateStream inflater = new DeflateStream(idat, CompressionMode.Decompress))
            {
                int read = 0, n;
                while (read < raw.Length && (n = inflater.Read(raw, read, raw.Length - read)) > 0)
                    read += n;
            }
            Unfilter(raw, stride, height, 2);
            image->Signal = (ushort*)Marshal.AllocHGlobal(width * height * 2);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int p = y * (stride + 1) + 1 + x * 2;
                    image->Signal[y * width + x] = (ushort)((raw[p] << 8) | raw[p + 1]);
                }
        }

        /// <summary>Undoes the PNG row filters in place (each row starts with its filter type).</summary>
        private static void Unfilter(byte[] raw, int stride, int height, int bpp)
        {
            for (int y = 0; y < height; y++)
            {
                int row = y * (stride + 1) + 1, prev = row - stride - 1;
                byte filter = raw[row - 1];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? raw[row + i - bpp] : 0;
                    int b = y > 0 ? raw[prev + i] : 0;
                    int c = y > 0 && i >= bpp ? raw[prev + i - bpp] : 0;
                    int add;
                    switch (filter)
                    {
                        case 1: add = a; break;
                        case 2: add = b; break;
                        case 3: add = (a + b) / 2; break;
                        case 4:
                            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                            add = pa <= pb && pa <= pc ? a : (pb <= pc ? b : c);
                            break;
                        default: add = 0; break;
                    }
                    raw[row + i] = (byte)(raw[row + i] + add);
                }
            }
        }

        private static int BigEndian(byte[] data, int pos)
        {
            return (data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3];
        }
    }
}
