/*
 * Holds plain data types for image metadata (GPS coordinates split into parts, stitching values,
 * and a camera, location and orientation record) and a JPG FFF wrapper built on ManagedFffBase.
 * The wrapper forwards UltraMax and super-resolution frame calls to ManagedFFF through its own
 * jpgFff_ pointer, cast to FffBase*. The static GetImageType wraps a stream to get a native
 * handle, asks the native layer for the format code and maps it to ManagedImageType.
 */
using System;
using System.IO;
using System.Drawing.Imaging;
using System.Diagnostics;
using Valvobex.Cronos.IR;
using Valvobex.IRSdk;

namespace Valvobex.Cronos.IR.Formats
{
    /// <summary>
    /// One GPS angle as degrees, minutes and seconds plus a direction byte, each stored exactly as
    /// passed to the constructor.
    /// </summary>
    public class Coord
    {
        public Double degrees;
        public Double minutes;
        public Double seconds;
        public Byte direction;

        public Coord(Double deg, Double min, Double sec, Byte dir)
        {
            this.degrees = deg;
            this.minutes = min;
            this.seconds = sec;
            this.direction = dir;
        }
    }

    public class StichtParameters
    {
        public UInt32 StitchXCoor;
        public UInt32 StitchYCoor;
        public UInt32 StitchSeqID;
        public UInt32 StitchLastImage;
    }

    public class ExifInfo
    {
        // For image picture from fff
        public string ImageDescription;
        public string UserComment;
        public int ImageWidth;
        public int ImageHeight;

        // Camera
        public string Make;
        public string Model;
        public string SerialNumber;

        // GPS
        public double? Altitude;
        public double? Latitude;
        public double? Longitude;

         // GPS Components
        public Coord LatComponents;
        public Coord LonComponents;

        // IMU
        public double? RollDegree;
        public double? PitchDegree;
        public double? YawDegree;

        // Sticht Info
        public string ImageId;
        public string GroupId;
        public string SiteId;

        // FOV of image
        public double Fov;

        // Old Stitching Library parameters
        public StichtParameters Sticht;
    }

    /// <summary>
    ///  Managed representation of a JPG FFF.
    /// </summary>
    public class ManagedJpgFff : ManagedFffBase
    {
        /// <summary>
        /// Separate from the inherited fff_; the members below check this pointer, not fff_, before
        /// forwarding to the native calls.
        /// </summary>
        protected unsafe JpgFffBase* jpgFff_;

        #region Constructors

        public ManagedJpgFff()
        {
        }
       
        #endregion

        public void CreateExif()
        {
        }

        public unsafe Boolean IsUltraMax 
        {
            get
            {
                // Unlike the other members here, a missing file reads as false instead of
                // throwing.
                if (jpgFff_ == null)
                    return false;
                Boolean result = ManagedFFF.fff_IsUltraMax((FffBase*)jpgFff_);
                System.GC.KeepAlive(this);
                return result;
            }
        }

        public unsafe void ConvertToUltraMax()
        {
            if (jpgFff_ == null)
                throw new System.InvalidOperationException("No FFF loaded");
            ManagedFFF.fff_ConvertToUltraMax((FffBase*)jpgFff_);
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns the number of SuperResolution images in the container
        /// </summary>
        public unsafe int GetCountSuperResolutionFrames()
        {
            if (jpgFff_ == null)
                throw new System.InvalidOperationException("No FFF loaded");
            // The native count is returned unchanged; SelectFrame passes its index to the native
            // side with no range check here.
            int result = ManagedFFF.fff_GetCountSuperResolutionFrames((FffBase*)jpgFff_);
            System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Selects the image from SR group
        /// </summary>
        /// <param name="index"></param>
        public unsafe void SelectFrame(int index)
        {
            if (jpgFff_ == null)
                throw new System.InvalidOperationException("No FFF loaded");
            ManagedFFF.fff_SelectFrame((FffBase*)jpgFff_, index);
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Get the ImageType of the given Jpg frame
        /// </summary>
        /// <param name="stream">The stream to look at.</param>
        public static unsafe ManagedImageType GetImageType(System.IO.Stream stream)
        {
            // The stream is wrapped only to get a native handle for format detection; the wrapper
            // is not stored or closed here.
            ImageType type = ManagedFFF.GetImageType(new StreamWrapper(stream).getNative());
            switch(type) {
                case ImageType.FormatUnknown:
                    return ManagedImageType.Unknown;

                case ImageType.FormatFFF:
                    return ManagedImageType.JpgFff;

                case ImageType.FormatSeq:
                    return ManagedImageType.Seq;

                // The native RadFlow format is reported as AVI.
                case ImageType.FormatRadFlow:
                    return ManagedImageType.AVI;

                // An unexpected code fails the assertion in debug builds; Debug.Assert is compiled
                // out of release builds, so there the method simply returns Unknown.
                default:
                    Debug.Assert(false, "Unknown ImageType");
                    return ManagedImageType.Unknown;
            }
        }
    }
}
