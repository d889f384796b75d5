/*
 * Holds image metadata as a plain value-type record with public fields, plus an enumeration that
 * classifies the image kind. Neither type has behaviour of its own, so callers fill and read the
 * fields directly.
 */
using System;

namespace Valvobex.Cronos.Common.IO
{
    public enum ImageType
    {
        /// <summary>
        /// Unsupported is -1, outside the valid kinds that start at zero. A default-initialized
        /// ImageType is therefore JpegPlain, not Unsupported.
        /// </summary>
        Unsupported = -1,
        JpegPlain = 0,
        JpegIr = 1,
        JpegDigitalImage = 2,
        JpegSketch = 3
    }

    /// <summary>
    /// Assigning an ExifData copies each field, but MeasureResult is an array, so both copies share
    /// one byte array. In default(ExifData) the strings are null and the Guids are Guid.Empty.
    /// </summary>
    public struct ExifData
    {
        public string CommentA;
        public string CommentU;
        public DateTime Date;
        public DateTime DateCreated;
        public DateTime DateDigitized;

        /// <summary>
        /// The uint fields carry CLSCompliant(false) because unsigned types fall outside the Common
        /// Language Specification.
        /// </summary>
        [CLSCompliant(false)]
        public uint Emissivity;

        [CLSCompliant(false)]
        public uint FocLen;

        [CLSCompliant(false)]
        public uint FOV;

        public Guid GroupID;
        public bool HasStitchParameters;

        [CLSCompliant(false)]
        public uint Height;

        public Guid ImageID;

        [CLSCompliant(false)]
        public uint ImageMaxTemp;

        [CLSCompliant(false)]
        public uint ImageMinTemp;

        [CLSCompliant(false)]
        public uint IntTime;

        public string Maker;
        public byte[] MeasureResult;

        [CLSCompliant(false)]
        public uint ObjDist;

        public string ProdName;
        public Guid SiteID;

        public int StitchLastImage;
        public int StitchSeqID;
        public int StitchXCoor;
        public int StitchYCoor;

        [CLSCompliant(false)]
        public uint TempRangeMax;

        [CLSCompliant(false)]
        public uint TempRangeMin;

        public ImageType Type;

        [CLSCompliant(false)]
        public uint Width;

        [CLSCompliant(false)]
        public uint ZoomRatio;

        public string UserComment;
        public string Artist;
        public string Copyright;
        public float ZoomFactor;
        public long PanX;
        public long PanY;
        public long ZoomActive;
        public float ZoomRotate;
        public short Orientation;
    }
}
