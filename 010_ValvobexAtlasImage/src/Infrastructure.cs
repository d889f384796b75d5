/*
 * Holds location and orientation readings as plain value holders: GPSInfo carries position,
 * altitude and fix details, and CompassInfo carries heading, roll and pitch. Outside the assembly,
 * their values can only be set through the public constructors.
 */
namespace Valvobex.Atlas.Image
{
    public class GPSInfo
    {
        /// <summary>
        /// Leaves IsValid false, so an instance made here marks GPS data as absent unless code
        /// inside the assembly sets it.
        /// </summary>
        internal GPSInfo()
        {
        }

        public GPSInfo(double altitude, long altitudeRef, double dop, double latitude, string latitudeRef, double longitude, string longitudeRef, string mapDatum, string satellites, long timestamp)
        {
            // Only this constructor sets IsValid, so a GPSInfo built with explicit values always
            // counts as valid.
            this.IsValid = true;
            this.Altitude = altitude;
            this.AltitudeRef = altitudeRef;
            this.Dop = dop;
            this.Latitude = latitude;
            this.LatitudeRef = latitudeRef;
            this.Longitude = longitude;
            this.LongitudeRef = longitudeRef;
            this.MapDatum = mapDatum;
            this.Satellites = satellites;
            this.Timestamp = timestamp;
        }

        public bool IsValid { get; internal set; }
        public double Altitude { get; internal set; }
        public long AltitudeRef { get; internal set; }
        public double Dop { get; internal set; }
        public double Latitude { get; internal set; }
        public string LatitudeRef { get; internal set; }
        public double Longitude { get; internal set; }
        public string LongitudeRef { get; internal set; }
        public string MapDatum { get; internal set; }
        public string Satellites { get; internal set; }
        public long Timestamp { get; internal set; }

        public override string ToString()
        {
            // Rounds to five decimal places, so a latitude of 12.3456789 prints as 12.34568; the
            // reference fields are not shown.
            return string.Format("Lat {0:F05}; Long {1:F05}", Latitude, Longitude);
        }
    }

    public class CompassInfo
    {
        internal CompassInfo()
        {
        }

        public CompassInfo(int degrees, int roll, int pitch)
        {
            this.Degrees = degrees;
            this.Roll = roll;
            this.Pitch = pitch;
        }

        public int Degrees { get; internal set; }
        public int Roll { get; internal set; }
        public int Pitch { get; internal set; }
    }
}
