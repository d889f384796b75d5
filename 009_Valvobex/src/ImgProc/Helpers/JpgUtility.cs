/*
 * Inspects JPEG byte streams for embedded Valvobex data and decodes JPEG images. The static
 * methods walk the marker segments after the FF D8 start bytes, reading each two-byte marker and
 * its big-endian length and then seeking past the payload. APP1 to APP15 segments are checked for
 * a JpgFffHeader, APP0 is skipped, and any other marker ends the walk. ExtractFff joins the
 * payloads of the Valvobex segments into one MemoryStream, while IsRadiometricJpg classifies the
 * file by the tags in the first segment's index. Render hands decoding to a lazily created
 * NativeImageProcessing instance, which Dispose releases.
 */
namespace ImgProc.Helpers
{
    using Valvobex.Cronos.Interfaces;
    using ImgProc.ValvobexFileFormat;
    using System;
    using System.Drawing;
    using System.IO;

    public class JpgUtility : IDisposable
    {
        /// <summary>
        /// Created on the first Render and released by Dispose; a Render after Dispose creates a
        /// new one.
        /// </summary>
        private NativeImageProcessing imageProcessing;

        public static bool IsJpg(Stream stream)
        {
            bool result = false;
            // The position is saved so that the check leaves the stream where it found it, even
            // when the read throws.
            long position = stream.Position;
            BinaryReader br = new BinaryReader(stream);
            try
            {
                // BinaryReader reads little-endian, so the bytes FF D8 come back as 0xD8FF; the
                // marker constants below are byte-swapped the same way.
                if (br.ReadUInt16() == 0xd8ff)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                result = false;
                // A stream that is too short or cannot be read surfaces as a FileLoadException
                // wrapping the original exception, not as false.
                throw new FileLoadException("FailedToOpen", ex);
            }
            finally
            {
                br.BaseStream.Position = position;
            }

            return result;
        }

        /// <summary>
        /// Finds the first FF C0 frame marker and reads the height and width that follow it as
        /// big-endian 16-bit values. Throws InvalidOperationException when the data does not start
        /// with FF D8 or when no such marker is found.
        /// </summary>
        public static Size GetDimension(byte[] jpg)
        {
            int size = jpg.Length;
            bool found = false;
            int i = 0;

            // For arrays shorter than two bytes, reading jpg[1] throws IndexOutOfRangeException.
            byte h1 = jpg[i];
            byte l1 = jpg[i + 1];

            int sosMakerIndex = 0;
            if (h1 == 0xFF && l1 == 0xD8)
            {
                i = 2; // For JPEG

                while ((i < size - 2) && !found)
                {
                    h1 = jpg[i];
                    l1 = jpg[i + 1];

                    if ((h1 == 0xFF) && (l1 == 0xC0))
                    {
                        found = true;
                        sosMakerIndex = i;
                    }

                    // Bytes are read in pairs, so a marker starting at an odd offset would be
                    // missed. This check catches an FF in the second byte of a pair that is
                    // followed by C0, and records the marker one byte later.
                    if (l1 == 0xFF)
                    {
                        h1 = jpg[i + 2];

                        if (h1 == 0xC0)
                        {
                            found = true;
                            sosMakerIndex = i + 1;
                        }
                    }

                    i += 2;
                }
            }

            if (found)
            {
                // After FF C0 come a two-byte length and a one-byte precision, so the height is at
                // +5 and +6 and the width at +7 and +8. Height bytes 0x01 0xE0 give 1 × 256 + 224
                // = 480.
                byte h2 = jpg[sosMakerIndex + 5];
                byte l2 = jpg[sosMakerIndex + 6];

                var height = l2 + (h2 << 8);

                h1 = jpg[sosMakerIndex + 7];
                l1 = jpg[sosMakerIndex + 8];

                var width = l1 + (h1 << 8);

                return new Size(width, height);
            }

            throw new InvalidOperationException("Invalid jpg image");
        }

        /// <summary>
        /// Returns null when the stream does not start with FF D8, when a marker outside APP0 to
        /// APP15 is reached before the last Valvobex segment, or when any exception occurs. The
        /// stream position is not restored on those paths.
        /// </summary>
        public static Stream ExtractFff(Stream stream)
        {
            BinaryReader br = new BinaryReader(stream);
            long fileSize = stream.Length;

            try
            {
                MemoryStream ms = new MemoryStream();
                // One buffer serves every segment. A segment payload is at most 65533 bytes,
                // because the 16-bit length includes its own two bytes, so any payload fits.
                byte[] buffer = new byte[66000];

                // Bytes 0 and 1 (0xFFD8) identify the file as a JPG file
                if (br.ReadUInt16() != 0xd8ff)
                {
                    throw new InvalidOperationException("Not a JPG FFF");
                }

                // This is the absolute offset of the next marker. Each segment is left by seeking
                // here, so the next marker is found no matter how much of the header was consumed.
                long position = 2;

                while (true)
                {
                    ushort marker = br.ReadUInt16();
                    // The length field is big-endian and counts itself, so 2 is subtracted. For FF
                    // E1 00 10 the payload is 14 bytes and the position advances by 18, which
                    // covers the marker, the length field and the payload.
                    ushort length = (ushort)(EndianFlip.Flip16(br.ReadUInt16()) - 2);
                    position += length + 4;

                    switch (marker)
                    {
                        case 0xE1FF:
                        case 0xE2FF:
                        case 0xE3FF:
                        case 0xE4FF:
                        case 0xE5FF:
                        case 0xE6FF:
                        case 0xE7FF:
                        case 0xE8FF:
                        case 0xE9FF:
                        case 0xEAFF:
                        case 0xEBFF:
                        case 0xECFF:
                        case 0xEDFF:
                        case 0xEEFF:
                        case 0xEFFF:
                            {
                                JpgFffHeader jpgFffHeader = StructReader<JpgFffHeader>.FromBinaryReaderBlock(br);

                                if (jpgFffHeader.IsValvobexHeader())
                                {
                                    // The bytes after the JpgFffHeader are the Valvobex data, and
                                    // they are appended in segment order.
                                    int dataLength = length - StructSize<JpgFffHeader>.Size;
                                    br.Read(buffer, 0, dataLength);
                                    ms.Write(buffer, 0, dataLength);

                                    // The stream is returned, rewound for the caller, once the
                                    // segment whose index reaches numIndexes has been appended.
                                    if (jpgFffHeader.index >= jpgFffHeader.numIndexes)
                                    {
                                        ms.Position = 0;
                                        return ms;
                                    }
                                }
                                break;
                            }

                        // APP0 segments are skipped without inspection.
                        case 0xE0FF:
                            break;

                        default:
                            // Reaching any marker outside APP0 to APP15 before the last Valvobex
                            // segment ends the search with null.
                            return null;
                    }

                    stream.Seek(position, SeekOrigin.Begin);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// True only when both a pixels tag and a basic data tag appear in the first Valvobex
        /// segment's index.
        /// </summary>
        public static bool IsJpgFff(Stream stream)
        {
            return IsRadiometricJpg(stream) == ThermalImageType.JpgFff;
        }

        /// <summary>
        /// Classifies the stream without moving it: the finally block restores the start position
        /// on every return path, and any exception yields Unknown.
        /// </summary>
        public static ThermalImageType IsRadiometricJpg(Stream stream)
        {
            long position = stream.Position;
            BinaryReader br = new BinaryReader(stream);
            long fileSize = stream.Length;
            try
            {
                // Bytes 0 and 1 (0xFFD8) identify the file as a JPG file
                if (br.ReadUInt16() != 0xd8ff)
                {
                    return ThermalImageType.Unknown;
                }

                long pos = 2;

                while (true)
                {
                    ushort markerType = br.ReadUInt16();
                    ushort markerSize = (ushort)(EndianFlip.Flip16(br.ReadUInt16()) - 2);
                    pos += markerSize + 4;
                    switch (markerType)
                    {
                        case 0xE1FF:
                        case 0xE2FF:
                        case 0xE3FF:
                        case 0xE4FF:
                        case 0xE5FF:
                        case 0xE6FF:
                        case 0xE7FF:
                        case 0xE8FF:
                        case 0xE9FF:
                        case 0xEAFF:
                        case 0xEBFF:
                        case 0xECFF:
                        case 0xEDFF:
                        case 0xEEFF:
                        case 0xEFFF:
                            {
                                JpgFffHeader fffHeader = StructReader<JpgFffHeader>.FromBinaryReaderBlock(br);

                                if (fffHeader.IsValvobexHeader())
                                {
                                    // The chunk is a VALVOBEX segment. 
                                    // Are there any more images?
                                    long valvobexOffset = stream.Position;
                                    // The ValvobexFileHeader starts right after the JpgFffHeader,
                                    // at the position saved just above, and IndexOffset is counted
                                    // from that position.
                                    var valvobexHeader = StructReader<ValvobexFileHeader>.FromBinaryReaderBlock(br);

                                    if (!valvobexHeader.CheckIdentifier())
                                    {
                                        return ThermalImageType.Unknown;
                                    }

                                    // A big-endian header is swapped to host order before its
                                    // counts and offsets are used, and each index entry is swapped
                                    // the same way.
                                    bool swap = valvobexHeader.EndianFormat == Endian.BigEndian;
                                    if (swap)
                                    {
                                        valvobexHeader.Swap();
                                    }

                                    var basicData = false;
                                    var pixels = false;
                                    // Each entry is read by seeking to its own index slot, so
                                    // reading one entry never depends on where the previous read
                                    // stopped.
                                    for (var f = 0; f < valvobexHeader.NumUsedIndex; ++f)
                                    {
                                        // With IndexOffset 64 and an index size of 32, entry 2 is
                                        // at valvobexOffset + 128.
                                        br.BaseStream.Position = valvobexOffset + valvobexHeader.IndexOffset + f * StructSize<ValvobexFileIndex>.Size;
                                        var valvobexFileIndex = StructReader<ValvobexFileIndex>.FromBinaryReaderBlock(br);
                                        if (swap)
                                        {
                                            valvobexFileIndex.Swap();
                                        }
                                        var tag = valvobexFileIndex.GetTag();

                                        // The method returns as soon as both tags have been seen,
                                        // in either order.
                                        if (tag == FFF_TAG.FFF_TAGID_Pixels)
                                        {
                                            if (basicData)
                                            {
                                                return ThermalImageType.JpgFff;
                                            }
                                            pixels = true;
                                        }
                                        else if (tag == FFF_TAG.FFF_TAGID_BasicData)
                                        {
                                            if (pixels)
                                            {
                                                return ThermalImageType.JpgFff;
                                            }
                                            basicData = true;
                                        }
                                    }

                                    // Only the first Valvobex segment is examined. Later segments
                                    // never affect the result.
                                    return basicData ? ThermalImageType.MultiPart : ThermalImageType.JpgAppended;
                                }
                                // A non-Valvobex APP segment is skipped, and the walk moves on to
                                // the next marker.
                                break;
                            }

                        case 0xE0FF:
                            break;

                        default:
                            // A marker outside APP0 to APP15 was reached before any Valvobex
                            // segment, so the file is not recognized.
                            return ThermalImageType.Unknown;
                    }

                    stream.Seek(pos, SeekOrigin.Begin);
                }
            }
            catch
            {
                return ThermalImageType.Unknown;
            }
            finally
            {
                stream.Position = position;
            }
        }

        /// <summary>
        /// Decodes jpg into pixels, rotated by rotation, and resizes pixels to the decoded size.
        /// Pixels is left untouched when the native decode returns zero.
        /// </summary>
        public void Render(IPixels pixels, byte[] jpg, double rotation)
        {
            if (this.imageProcessing == null)
            {
                this.imageProcessing = new NativeImageProcessing();
            }

            this.imageProcessing.DecodeJpg(pixels, jpg, rotation);
        }

        public void Dispose()
        {
            // A second call finds the field null and does nothing.
            if (this.imageProcessing != null)
            {
                this.imageProcessing.Dispose();
                this.imageProcessing = null;
            }
        }
    }
}
