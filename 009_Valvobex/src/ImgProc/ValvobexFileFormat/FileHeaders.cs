namespace ImgProc.ValvobexFileFormat
{
    using System.Runtime.InteropServices;
    using System.Text;
    using ImgProc.Helpers;

    /// <summary>
    /// Header at the start of each JPEG APPn segment that carries part of an FFF payload. The
    /// payload is split over segments index 0..numIndexes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct JpgFffHeader
    {
        /// <summary>Segment identifier, ASCII "Valvobex".</summary>
        public const string Identifier = "Valvobex";

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] identifier;
        public byte version;
        public byte index;
        public byte numIndexes;
        public byte reserved;

        public bool IsValvobexHeader()
        {
            return identifier != null && Encoding.ASCII.GetString(identifier) == Identifier;
        }
    }

    /// <summary>
    /// Header at the start of an FFF file (or payload). ByteOrder is "II" for little-endian and
    /// "MM" for big-endian values. IndexOffset counts from the start of this header, where
    /// NumUsedIndex entries of ValvobexFileIndex follow one another.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ValvobexFileHeader
    {
        /// <summary>File identifier, ASCII "FFF" and a zero byte.</summary>
        public const string Identifier = "FFF\0";

        public const ushort LittleEndianMark = 0x4949;
        public const ushort BigEndianMark = 0x4D4D;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] identifier;
        public ushort ByteOrder;
        public ushort Reserved;
        public uint Version;
        public uint IndexOffset;
        public uint NumUsedIndex;

        public bool CheckIdentifier()
        {
            return identifier != null && Encoding.ASCII.GetString(identifier) == Identifier
                && (ByteOrder == LittleEndianMark || ByteOrder == BigEndianMark);
        }

        public Endian EndianFormat
        {
            get { return ByteOrder == BigEndianMark ? Endian.BigEndian : Endian.LittleEndian; }
        }

        /// <summary>Reverses the byte order of the numeric fields.</summary>
        public void Swap()
        {
            Version = EndianFlip.Flip32(Version);
            IndexOffset = EndianFlip.Flip32(IndexOffset);
            NumUsedIndex = EndianFlip.Flip32(NumUsedIndex);
        }
    }

    /// <summary>
    /// One 32-byte index entry of an FFF file: the tag (FFF_TAG), its sub tag (for pixels a
    /// PIXELS_SUBTAG_T), and where the tagged data lies, counted from the start of the file header.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ValvobexFileIndex
    {
        public ushort Tag;
        public ushort SubTag;
        public uint Version;
        public uint DataOffset;
        public uint DataSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] Reserved;

        internal FFF_TAG GetTag()
        {
            return (FFF_TAG)Tag;
        }

        /// <summary>Reverses the byte order of the numeric fields.</summary>
        public void Swap()
        {
            Tag = EndianFlip.Flip16(Tag);
            SubTag = EndianFlip.Flip16(SubTag);
            Version = EndianFlip.Flip32(Version);
            DataOffset = EndianFlip.Flip32(DataOffset);
            DataSize = EndianFlip.Flip32(DataSize);
        }
    }
}
