// Stands in for the native imaging engine's FFF and radiometric-JPEG writer and its image editing
// (resizing the signal, the spot measurement functions). It writes only what 009's
// ImgProc.ValvobexFileFormat structures describe: the FFF header and index, the pixels as a
// PNG-coded record of the signal, the spots as measurement functions (MEASFUNC_HDR_T with
// MF_SPOT_FUNC_DEF_DATA_T), and a JPEG carrying the FFF in APP1 segments (JpgFffHeader). Every other
// record of the file the image was read from is written back unchanged.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using ImgProc.Helpers;
using ImgProc.ValvobexFileFormat;

namespace Valvobex.IRSdk
{
    public unsafe partial struct IImage
    {
        /// <summary>The measurement-function type of a spot in the functions written here.</summary>
        private const ushort SpotType = (ushort)MFUNC_TYPE_T.MFUNC_SPOT;

        /// <summary>
        /// Writes the image as an FFF file in the byte order of the one it was read from: the
        /// records in their order, a PNG pixel record coded again from the signal (at its current
        /// size), the measurement record from Measure, every other record as it was.
        /// </summary>
        public static byte[] Write(IImage* image)
        {
            Loaded(image);
            byte[] source = Bytes(image->Source, image->SourceLength);
            ValvobexFileHeader header;
            List<ValvobexFileIndex> index = Index(source, out header);
            bool swap = header.EndianFormat == Endian.BigEndian;
            byte[] measure = Bytes(image->Measure, image->MeasureLength);
            List<byte[]> records = index.ConvertAll(entry => IsPng(entry) && image->Signal != null ? WritePng(image)
                : entry.Tag == MeasureTag && !swap ? measure : Data(source, entry));
            if (!swap && measure.Length > 0 && !index.Exists(entry => entry.Tag == MeasureTag))
            {
                index.Add(new ValvobexFileIndex { Tag = MeasureTag, Version = header.Version, Reserved = new byte[16] });
                records.Add(measure);
            }
            MemoryStream fff = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(fff);
            header.IndexOffset = (uint)StructSize<ValvobexFileHeader>.Size;
            header.NumUsedIndex = (uint)index.Count;
            uint offset = header.IndexOffset + header.NumUsedIndex * (uint)StructSize<ValvobexFileIndex>.Size;
            if (swap)
                header.Swap();
            StructWriter<ValvobexFileHeader>.WriteTo(writer, header);
            for (int i = 0; i < index.Count; i++)
            {
                ValvobexFileIndex entry = index[i];
                entry.DataOffset = offset;
                entry.DataSize = (uint)records[i].Length;
                offset += entry.DataSize;
                if (swap)
                    entry.Swap();
                StructWriter<ValvobexFileIndex>.WriteTo(writer, entry);
            }
            records.ForEach(writer.Write);
            return fff.ToArray();
        }

        /// <summary>
        /// Writes the thumbnail as a JPEG whose APP1 segments, right after its start marker, carry
        /// the image's FFF (Write), each segment starting with a JpgFffHeader ("Valvobex", version
        /// 1, the segment's index and the last index).
        /// </summary>
        public static void WriteJpeg(IImage* image, Bitmap thumbnail, Stream stream)
        {
            byte[] fff = Write(image);
            MemoryStream jpeg = new MemoryStream();
            thumbnail.Save(jpeg, ImageFormat.Jpeg);
            byte[] jpg = jpeg.ToArray();
            int headerSize = StructSize<JpgFffHeader>.Size, chunk = ushort.MaxValue - 2 - headerSize;
            int last = (fff.Length - 1) / chunk;
            stream.Write(jpg, 0, 2);
            for (int i = 0; i <= last; i++)
            {
                int length = Math.Min(chunk, fff.Length - i * chunk), segment = length + headerSize + 2;
                byte[] header = StructWriter<JpgFffHeader>.ToByteArray(new JpgFffHeader { identifier = Encoding.ASCII.GetBytes(JpgFffHeader.Identifier), version = 1, index = (byte)i, numIndexes = (byte)last });
                stream.Write(new byte[] { 0xFF, 0xE1, (byte)(segment >> 8), (byte)segment }, 0, 4);
                stream.Write(header, 0, header.Length);
                stream.Write(fff, i * chunk, length);
            }
            stream.Write(jpg, 2, jpg.Length - 2);
        }

        /// <summary>Gives the image a signal of the new size; the part both sizes share keeps its samples, the rest is 0.</summary>
        public static void Resize(IImage* image, int width, int height)
        {
            Loaded(image);
            ushort* signal = (ushort*)Marshal.AllocHGlobal(Math.Max(1, width * height * 2));
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    signal[y * width + x] = image->Signal != null && x < image->Width && y < image->Height ? image->Signal[y * image->Width + x] : (ushort)0;
            if (image->Signal != null)
                Marshal.FreeHGlobal((IntPtr)image->Signal);
            image->Signal = signal;
            image->Width = width;
            image->Height = height;
        }

        /// <summary>The spots among the image's measurement functions: their ids and points.</summary>
        public static List<KeyValuePair<int, Point>> Spots(IImage* image)
        {
            List<KeyValuePair<int, Point>> spots = new List<KeyValuePair<int, Point>>();
            foreach (byte[] function in Functions(Bytes(image->Measure, image->MeasureLength)))
            {
                MEASFUNC_HDR_T header = StructReader<MEASFUNC_HDR_T>.FromByteArray(function);
                int size = StructSize<MEASFUNC_HDR_T>.Size;
                if (header.measFuncType != SpotType || function.Length < size + StructSize<MF_SPOT_FUNC_DEF_DATA_T>.Size)
                    continue;
                byte[] data = new byte[function.Length - size];
                Array.Copy(function, size, data, 0, data.Length);
                MF_SPOT_FUNC_DEF_DATA_T spot = StructReader<MF_SPOT_FUNC_DEF_DATA_T>.FromByteArray(data);
                spots.Add(new KeyValuePair<int, Point>(header.measFuncId, new Point(spot.x, spot.y)));
            }
            return spots;
        }

        /// <summary>
        /// Makes the given spots the image's spot functions (a header and the point each); its
        /// other measurement functions stay as they are.
        /// </summary>
        public static void SetSpots(IImage* image, IEnumerable<KeyValuePair<int, Point>> spots)
        {
            Loaded(image);
            MemoryStream measure = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(measure);
            foreach (byte[] function in Functions(Bytes(image->Measure, image->MeasureLength)))
                if (StructReader<MEASFUNC_HDR_T>.FromByteArray(function).measFuncType != SpotType)
                    writer.Write(function);
            int size = StructSize<MEASFUNC_HDR_T>.Size + StructSize<MF_SPOT_FUNC_DEF_DATA_T>.Size;
            foreach (KeyValuePair<int, Point> spot in spots)
            {
                StructWriter<MEASFUNC_HDR_T>.WriteTo(writer, new MEASFUNC_HDR_T { nextFuncOffset = (ushort)size, typeDepDataSize = (ushort)StructSize<MF_SPOT_FUNC_DEF_DATA_T>.Size, measFuncType = SpotType, measFuncId = (ushort)spot.Key });
                StructWriter<MF_SPOT_FUNC_DEF_DATA_T>.WriteTo(writer, new MF_SPOT_FUNC_DEF_DATA_T { x = (short)spot.Value.X, y = (short)spot.Value.Y });
            }
            Keep(measure.ToArray(), &image->Measure, &image->MeasureLength);
        }

        /// <summary>A format that has read no FFF holds no image.</summary>
        private static void Loaded(IImage* image)
        {
            if (image == null)
                throw new InvalidOperationException("No FFF loaded");
        }

        /// <summary>
        /// The measurement functions one by one: each header's nextFuncOffset leads to the next
        /// (0 or past the end: the function runs to the end), each function's copy saying so.
        /// </summary>
        private static List<byte[]> Functions(byte[] measure)
        {
            List<byte[]> functions = new List<byte[]>();
            int size = StructSize<MEASFUNC_HDR_T>.Size;
            for (int pos = 0; pos + size <= measure.Length;)
            {
                byte[] function = new byte[measure.Length - pos];
                Array.Copy(measure, pos, function, 0, function.Length);
                int next = StructReader<MEASFUNC_HDR_T>.FromByteArray(function).nextFuncOffset;
                if (next >= size && next < function.Length)
                    Array.Resize(ref function, next);
                functions.Add(function);
                pos += function.Length;
            }
            return functions;
        }

        /// <summary>A PNG of the signal (SignalPng.cs).</summary>
        private static byte[] WritePng(IImage* image)
        {
            ushort* signal = image->Signal;
            int width = image->Width;
            return SignalPng.Encode(width, image->Height, (x, y) => signal[y * width + x]);
        }
    }
}
