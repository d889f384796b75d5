/*
 * Declares numeric codes and fixed-layout structs that mirror binary records. FFF_TAG numbers the
 * record kinds, and PIXELS_SUBTAG_T tells how pixel data is stored. The Pack = 1 structs give
 * byte-exact layouts for image info, measurement function headers, spot definitions and results,
 * presentation settings and calibration data. None of the types holds logic, so matching the bytes
 * depends only on field order, field sizes and each inline array's SizeConst.
 */
namespace ImgProc.ValvobexFileFormat
{
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Values without an initializer count up from the previous one, so FREE is 0 and DiffPixels is
    /// 16; 17 and 18 have no name, and GEN lands on 25.
    /// </summary>
    internal enum FFF_TAG
    {
        FFF_TAGID_FREE,
        FFF_TAGID_Pixels,
        FFF_TAGID_GainMap,
        FFF_TAGID_OffsMap,
        FFF_TAGID_DeadMap,
        FFF_TAGID_GainDeadMap,
        FFF_TAGID_CoarseMap,
        FFF_TAGID_ImageMap,
        FFF_TAGID_RRMap,
        FFF_TAGID_OOMap,
        FFF_TAGID_OPMap,
        FFF_TAGID_BackgrMap,
        FFF_TAGID_ShutterMap,
        FFF_TAGID_MMap,
        FFF_TAGID_YCbCrPixels,
        FFF_TAGID_FloatOffsMap,
        FFF_TAGID_DiffPixels,
        FFF_TAGID_DistanceMap = 19,
        FFF_TAGID_LensCorrMap,
        FFF_TAGID_SRPixels,
        FFF_TAGID_WindowDefects_A0_Map,
        FFF_TAGID_WindowDefects_A1_Map,
        FFF_TAGID_WindowDefects_C_Map,
        FFF_TAGID_GEN,
        /// <summary>
        /// Jumps to 30, so 26 to 29 have no name; BasicData follows as 32 and Auxiliary as 51.
        /// </summary>
        FFF_TAGID_SubValvobexFileHead = 30,
        FFF_general_high,
        FFF_TAGID_BasicData,
        FFF_TAGID_Measure,
        FFF_TAGID_ColorPal,
        FFF_TAGID_TextComment,
        FFF_TAGID_VoiceComment,
        FFF_TAGID_MeasureResult,
        FFF_TAGID_VisualMarker,
        FFF_TAGID_IRMarker,
        FFF_TAGID_IRImageOverlay,
        FFF_TAGID_Alarm,
        FFF_TAGID_Fusion,
        FFF_TAGID_GPS,
        FFF_TAGID_ExternalSensors,
        FFF_TAGID_ImageID,
        FFF_TAGID_VisibleParams,
        FFF_TAGID_VisualImageOverlay,
        FFF_TAGID_Incompatible_BasicData_1,
        FFF_TAGID_AltColorScheme,
        FFF_TAGID_DistanceInfo,
        FFF_TAGID_Auxiliary,
        FFF_TAGID_matrix_high = 63,
        FFF_TAGID_Boston_reserved,
        FFF_TAGID_Boston_reserved_high = 95,
        /// <summary>
        /// Takes 96, one past the explicit 95 above; FFF_highnum then jumps to 256.
        /// </summary>
        FFF_TAGID_ApplicationServicesDataContainer,
        FFF_highnum = 256
    }

    public enum FusionModes
    {
        Thermal,
        Visual,
        Pip,
        ThermalAbove,
        ThermalBelow,
        ThermalInterval,
        Msx
    };

    /// <summary>
    /// With Pack = 1 there is no padding, so focusPos sits at byte offset 12 instead of 16, and the
    /// whole record marshals to 188 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IMAGEINFO_T
    {
        public uint imageTime;
        public uint imageMilliTime;
        public short timeZoneBias;
        public short swReserved1;
        public long focusPos;

        /// <summary>
        /// Private inline blocks still take their full SizeConst bytes in the layout; this one
        /// covers 28 bytes starting at offset 20.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)] private byte[] fTSTemp;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] private byte[] fTSTempExt;

        public ushort trigInfoType;
        public ushort trigHit;
        public ushort trigFlags;
        public ushort reserved1;
        public uint trigCount;
        public short manipulType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)] private byte[] manipFactors;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80)] private byte[] detectorPars;
        public ushort compassDeg;
        public short pitchDeg;
        public short rollDeg;
        public short tiltDeg;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)] private byte[] reserved2;
    }

    /// <summary>
    /// Twelve ushorts then three floats make a 36-byte header, with emiss starting at offset 24.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MEASFUNC_HDR_T
    {
        public ushort nextFuncOffset;
        public ushort typeDepFormatRev;
        public ushort typeDepDataSize;
        public ushort labelSize;
        public ushort propOffset;
        public ushort measFuncType;
        public ushort measFuncId;
        public ushort ownerFuncType;
        public ushort ownerFuncId;
        public ushort measCalcMask;
        public ushort measPrioRes;
        public ushort localParamMask;
        public float emiss;
        public float dist;
        public float tAmb;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MF_SPOT_FUNC_DEF_DATA_T
    {
        public short x;
        public short y;
    }

    /// <summary>
    /// Numbering starts at 1, so 0 has no name, and FFF_Pixels_highnum is 6.
    /// </summary>
    public enum PIXELS_SUBTAG_T
    {
        FFF_Pixels_BE = 1,
        FFF_Pixels_LE,
        FFF_Pixels_PNG,
        FFF_Pixels_JLS,
        FFF_Pixels_JPEG,
        FFF_Pixels_highnum
    }

    /// <summary>
    /// Packs to 48 bytes: two ints, a short, two bytes, 32 inline bytes and a trailing int.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PRES_PAR_T
    {
        public int level;
        public int span;
        public short useHistogram;
        public byte useDDE;
        public byte levelDDE;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)] public byte[] colorDistr;

        public int reserved;
    }


    /// <summary>
    /// Packs to 16 bytes, with pad as the last two.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SPOT_FUNC_RES_DATA_T
    {
        public float tvalue;
        public uint svalue;
        public uint state;
        public ushort raw;
        public ushort pad;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TEMP_CALIB_T
    {
        /// <summary>
        /// Calibration data is kept as one unnamed 132-byte block, so the struct marshals to
        /// exactly 132 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 132)] public byte[] CalibPars;
    }
}
