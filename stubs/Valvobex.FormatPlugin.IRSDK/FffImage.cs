// Stands in for the native imaging engine's decoded image (Valvobex.IRSdk.IImage) and its FFF
// reader. It reads only what 009's ImgProc.ValvobexFileFormat structures describe: the FFF header,
// the index, the pixel record and the measurement functions. Of the pixel sub-types only PNG-coded
// pixels carry their own geometry (the PNG header gives width and height, 16-bit grey samples are
// the raw signal); raw BE/LE pixels give no width or height, and the object parameters and
// calibration (TEMP_CALIB_T is an opaque block) are described nowhere, so nothing is computed from
// them. The image keeps the file it was read from, so that writing (FffImageWriter.cs) gives back
// what it does not decode.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using ImgProc.Helpers;
using ImgProc.ValvobexFileFormat;

namespace Valvobex.IRSdk
{
    public unsafe partial struct IImage
    {
        public int Width;
        public int Height;
        /// <summary>Raw signal, Width*Height samples, row by row.</summary>
        public ushort* Signal;
        /// <summary>The FFF file the image was read from, SourceLength bytes.</summary>
        public byte* Source;
        public int SourceLength;
        /// <summary>The measurement functions (the data of the FFF_TAGID_Measure record), MeasureLength bytes.</summary>
        public byte* Measure;
        public int MeasureLength;

        /// <summary>009's FFF_TAG.FFF_TAGID_Pixels (internal to 009).</summary>
        private const ushort PixelsTag = 1;
        /// <summary>009's FFF_TAG.FFF_TAGID_Measure.</summary>
        private const ushort MeasureTag = 33;

        /// <summary>Reads an FFF file (the rest of the stream); throws InvalidDataException when it is none.</summary>
        public static IImage* Read(Stream stream)
        {
            byte[] fff = new BinaryReader(stream).ReadBytes((int)(stream.Length - stream.Position));
            ValvobexFileHeader header;
            List<ValvobexFileIndex> index = Index(fff, out header);
            IImage* image = (IImage*)Marshal.AllocHGlobal(sizeof(IImage));
            *image = new IImage();
            Keep(fff, &image->Source, &image->SourceLength);
            foreach (ValvobexFileIndex entry in index)
            {
                if (IsPng(entry) && image->Width == 0)
                    ReadPng(Data(fff, entry), image);
                // The measurement structs carry no byte-order swap: little-endian files only.
                else if (entry.Tag == MeasureTag && header.EndianFormat == Endian.LittleEndian)
                    Keep(Data(fff, entry), &image->Measure, &image->MeasureLength);
            }
            return image;
        }

        public static void Free(IImage* image)
        {
            if (image == null)
                return;
            if (image->Signal != null)
                Marshal.FreeHGlobal((IntPtr)image->Signal);
            Keep(null, &image->Source, &image->SourceLength);
            Keep(null, &image->Measure, &image->MeasureLength);
            Marshal.FreeHGlobal((IntPtr)image);
        }

        /// <summary>The header (in the machine's byte order) and the index entries of an FFF file.</summary>
        private static List<ValvobexFileIndex> Index(byte[] fff, out ValvobexFileHeader header)
        {
            BinaryReader br = new BinaryReader(new MemoryStream(fff, false));
            header = StructReader<ValvobexFileHeader>.FromBinaryReaderBlock(br);
            if (!header.CheckIdentifier())
                throw new InvalidDataException("Not an FFF file.");
            bool swap = header.EndianFormat == Endian.BigEndian;
            if (swap)
                header.Swap();
            br.BaseStream.Position = header.IndexOffset;
            List<ValvobexFileIndex> index = new List<ValvobexFileIndex>();
            for (uint i = 0; i < header.NumUsedIndex; i++)
            {
                ValvobexFileIndex entry = StructReader<ValvobexFileIndex>.FromBinaryReaderBlock(br);
                if (swap)
                    entry.Swap();
                index.Add(entry);
            }
            return index;
        }

        private static bool IsPng(ValvobexFileIndex entry)
        {
            return entry.Tag == PixelsTag && entry.SubTag == (ushort)PIXELS_SUBTAG_T.FFF_Pixels_PNG;
        }

        private static byte[] Data(byte[] fff, ValvobexFileIndex entry)
        {
            byte[] data = new byte[entry.DataSize];
            Array.Copy(fff, entry.DataOffset, data, 0, data.Length);
            return data;
        }

        /// <summary>Replaces the unmanaged copy at *bytes (of *length bytes) with a copy of data (none for null).</summary>
        private static void Keep(byte[] data, byte** bytes, int* length)
        {
            if (*bytes != null)
                Marshal.FreeHGlobal((IntPtr)(*bytes));
            *bytes = null;
            *length = data == null ? 0 : data.Length;
            if (data == null)
                return;
            *bytes = (byte*)Marshal.AllocHGlobal(Math.Max(1, data.Length));
            Marshal.Copy(data, 0, (IntPtr)(*bytes), data.Length);
        }

        private static byte[] Bytes(byte* bytes, int length)
        {
            byte[] data = new byte[length];
            if (length > 0)
                Marshal.Copy((IntPtr)bytes, data, 0, length);
            return data;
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
