/*
 * Holds GPS fields for an image. Constructing from an Image first resets every field through the
 * parameterless constructor and then calls ParseGPSInfo on the image. IsValid starts false, and
 * the values stay null or zero until something sets them.
 */
namespace Valvobex.Cronos.IO.IR.Adapter
{
    using System.Runtime.InteropServices;
    using System.Drawing;


    public partial class GPSInfo
    {
        /// <summary>
        /// EXIF GPS tag IDs; the numbering is not contiguous.
        /// </summary>
        private static int	GpsVer  = 0x0000;
        /// <summary>
        /// In EXIF the reference tags 0x0001, 0x0003 and 0x0005 qualify the value tags after them:
        /// the hemisphere for latitude and longitude, and the sea-level side for altitude.
        /// </summary>
        private static int	GpsLatitudeRef = 0x0001;
        private static int	GpsLatitude = 0x0002;
        private static int	GpsLongitudeRef = 0x0003;
        private static int	GpsLongitude = 0x0004;
        private static int	GpsAltitudeRef = 0x0005;
        private static int	GpsAltitude = 0x0006;
        private static int	GpsGpsTime = 0x0007;
        private static int	GpsGpsSatellites = 0x0008;
        private static int	GpsGpsDop = 0x000B;
        private static int	GpsMapDatum = 0x0012;

        bool _isValid;
        string _latitudeRef = null;
        double _latitude = 0.0;
        string _longitudeRef = null;
        double _longitude = 0.0;
        int _altitudeRef = 0;
        double _altitude = 0.0;
        int _timeStamp = 0;
        double _dop = 0.0;
        string _satellites = null;
        string _mapDatum = null;

        /// <summary>
        /// this() runs first, so ParseGPSInfo starts from the default state with IsValid false and
        /// every value cleared.
        /// </summary>
        public GPSInfo(Image image):this()
        {
            this.ParseGPSInfo(image);
        }
        public GPSInfo()
        {
            _isValid = false;
            _latitudeRef = null;
            _latitude = 0.0;
            _longitudeRef = null;
            _longitude = 0.0;
            _altitudeRef = 0;
            _altitude = 0.0;
            _timeStamp = 0;
            _dop = 0.0;
            _satellites = null;
            _mapDatum = null;
        }
        /// <summary>
        /// IsValid is kept apart from the values: setting a coordinate does not mark the info
        /// valid.
        /// </summary>
        public bool IsValid {
            // U1 marshals the bool as a single byte for native callers.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _isValid; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { _isValid = value; }
        }
        public string LatitudeRef {
            get { return _latitudeRef; }
            set { _latitudeRef = value; }
        }
        public double Latitude {
            get { return _latitude; }
            set { _latitude = value; }
        }
        public string LongitudeRef {
            get { return _longitudeRef; }
            set { _longitudeRef = value; }
        }
        public double Longitude {
            get { return _longitude; }
            set { _longitude = value; }
        }
        public int AltitudeRef {
            get { return _altitudeRef; }
            set { _altitudeRef = value; }
        }
        public double Altitude {
            get { return _altitude; }
            set { _altitude = value; }
        }
        public int Timestamp {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }
        public double Dop {
            get { return _dop; }
            set { _dop = value; }
        }
        public string Satellites {
            get { return _satellites; }
            set { _satellites = value; }
        }
        public string MapDatum {
            get { return _mapDatum; }
            set { _mapDatum = value; }
        }
    }
}
