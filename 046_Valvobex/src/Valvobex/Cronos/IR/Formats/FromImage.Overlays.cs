namespace Valvobex.Cronos.IR.Formats
{
    using System.Drawing;
    using Valvobex.IRSdk;

    /// <summary>
    /// Copies overlays from a decoded image into a frame. The stand-in image (see the imaging
    /// engine stand-in) holds geometry, raw signal and the spots; it holds none of the other
    /// overlays, so there is nothing else to copy and the frame keeps its own.
    /// </summary>
    public partial class FromImage
    {
        public static unsafe void Palette(IImage* image, Frame frame) { }
        public static unsafe void Isotherms(IImage* image, Frame frame, Frame radiometric) { }
        public static unsafe void TextAnnotations(IImage* image, Frame frame) { }
        /// <summary>The image's spots: a frame spot of the same id is moved there, the others are added.</summary>
        public static unsafe void Measurements(IImage* image, Frame frame, Frame radiometric)
        {
            IMeasurements measurements = frame;
            foreach (System.Collections.Generic.KeyValuePair<int, Point> item in IImage.Spots(image))
            {
                ISpot spot = GetMeasurementById(MFUNC_TYPE_T.MFUNC_SPOT, item.Key, measurements) as ISpot;
                if (spot == null)
                {
                    measurements.AddSpot();
                    spot = measurements.Spots[measurements.Spots.Count - 1];
                    ((Valvobex.Cronos.Measurements.Measurement)spot).Identifier = item.Key;
                }
                spot.Point = item.Value;
            }
        }
        public static unsafe void Alarms(IImage* image, Frame frame, Frame isotherms, Frame measurements) { }
        public static unsafe void DeltaT(IImage* image, Frame frame, Frame measurements, Frame radiometric) { }
        public static unsafe void Markers(IImage* image, Frame frame) { }
        public static unsafe void ExternalSensors(IImage* image, Frame frame) { }

        /// <summary>The stand-in image carries no GPS block: an empty record marked invalid.</summary>
        public static unsafe GPSInfo GPS(IImage* image)
        {
            return new GPSInfo();
        }

        /// <summary>
        /// Goes round through an engine image (frame to image, image to frame), which the engine
        /// stand-in cannot hold: refused.
        /// </summary>
        public static void FromFrame(IFrame source, IFrame destination, LoadParameters loadParameters)
        {
            throw ImagingEngine.NotAvailable("FromFrame");
        }
    }
}
