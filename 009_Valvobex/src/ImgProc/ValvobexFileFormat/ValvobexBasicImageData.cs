/*
 * Gathers eight parameter blocks of one image into a single struct with sequential layout and
 * one-byte packing, so its bytes follow field order with no padding between them.
 */
namespace ImgProc.ValvobexFileFormat
{
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ValvobexBasicImageData
    {
        public GEOMETRIC_INFO_T GemotricInfo;
        public OBJECT_PAR_T ObjectPars;
        public TEMP_CALIB_T CalibPars;
        public CALIB_INFO_T CalibInfo;
        public ADJUST_PAR_T AdjustPars;
        public PRES_PAR_T PresentationPars;
        public DISPLAY_PAR_T DisplayPars;
        public IMAGEINFO_T ImageInfo;
    }
}
