using System;
using System.Drawing;
using Valvobex.Cronos.Measurements;

namespace Valvobex.Cronos
{
    /// <summary>
    /// Unit used for distances such as object distance.
    /// </summary>
    public enum DistanceUnit
    {
        Meter,
        Feet
    };

    /// <summary>
    /// The numeric values are format identifiers and are stored or compared as numbers, so never
    /// renumber them. Values are grouped by tens for each family.
    /// </summary>
    [CLSCompliant(false)]
    public enum IRType
    {
        /// <summary>
        /// Nop.
        /// </summary>
        NOP = 00,

        /// <summary>
        /// THV400.
        /// </summary>
        THV400 = 1,

        /// <summary>
        /// THV500.
        /// </summary>
        THV500 = 2,

        /// <summary>
        /// THV500 sequence.
        /// </summary>
        SEQTHV500 = 3,

        /// <summary>
        /// THV900.
        /// </summary>
        THV900 = 11,

        /// <summary>
        /// THV900 sequence.
        /// </summary>
        SEQTHV900 = 12,

        /// <summary>
        /// ThermaCAM(TM) Camera.
        /// </summary>
        THV1000 = 21,

        /// <summary>
        /// ThermaCAM(TM) Camera sequence.
        /// </summary>
        SEQTHV1000 = 22,

        /// <summary>
        /// TIFF8.
        /// </summary>
        TIFF8 = 31,

        /// <summary>
        /// TIFF_IFX8.
        /// </summary>
        TIFF_IFX8 = 32,

        /// <summary>
        /// TIFF_IFX12.
        /// </summary>
        TIFF_IFX12 = 33,

        /// <summary>
        /// TIFF_PRISM.
        /// </summary>
        TIFF_PRISM = 34,

        /// <summary>
        /// TIFF8 With 12 bit tiff.
        /// </summary>
        TIFF_IFX8IN12 = 35,

        /// <summary>
        /// TIFF8 not using ambient temperature correction: original image will have been corrected for ambient temperature.
        /// </summary>
        TIFF_IFX8NOTMP = 36,

        /// <summary>
        /// TIFF12 Image procedured by using OLETTX12.
        /// </summary>
        OLECOMP_TTX12 = 37,


        /// <summary>
        /// VALVOBEX_DIFF.
        /// </summary>
        VALVOBEX_DIFF = 51,

        /// <summary>
        /// VALVOBEX FFF format version 1.3 and above.
        /// </summary>
        FFF = 61,

        /// <summary>
        /// VALVOBEX FFF Jpeg image format version 1.3 and above.
        /// </summary>
        JPGFFF = 62,

        /// <summary>
        /// VALVOBEX FFF Sequence format version 1.3 and above.
        /// </summary>
        SEQFFF = 63,

        /// <summary>
        /// VALVOBEX FFF Sequence format version 1.3 and above.
        /// </summary>
        FFFDIFF = 64,

        /// <summary>
        /// VALVOBEX digital image jpeg format (.JPG).
        /// </summary>
        JPEG_DIGITAL_IMAGE = 65,

        /// <summary>
        /// IFX700.
        /// </summary>
        IFX700 = 91,

        /// <summary>
        /// Portwise.
        /// </summary>
        PTW = 101,

        /// <summary>
        /// Portwise sequences.
        /// </summary>
        SEQPTW = 102,


        /// <summary>
        /// Bad imageformat.
        /// </summary>
        BADIR = 999
    };
}
