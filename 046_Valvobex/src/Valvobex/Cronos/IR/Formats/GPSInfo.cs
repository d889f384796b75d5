/*
 * Holds GPS position data: latitude and longitude with reference strings, altitude and its
 * reference, timestamp, DOP, satellites, map datum and a validity flag. Every constructor first
 * sets the same defaults: not valid, null strings and zero numbers. Two constructors then fill the
 * fields through ParseGPSInfo, one from a native GPS record and one from an image read through an
 * IIO pointer. The parameterless constructor keeps the defaults, and callers fill the properties
 * themselves.
 */
using Valvobex.Cronos.IR;
using Valvobex.IRSdk.IO;
using System.Drawing;
using System.Runtime.InteropServices;


namespace Valvobex.Cronos.IR.Formats
{
	public partial class GPSInfo
	{
		public unsafe GPSInfo(_gps_data_t* exifGps)
		{
			_isValid = false;
			_latitudeRef = null;
			_latitude = 0;
			_longitudeRef = null;
			_longitude = 0;
			_altitudeRef = 0;
			_altitude = 0;
			_timeStamp = 0;
			_dop = 0;
			_satellites = null;
			_mapDatum = null;
			ParseGPSInfo(exifGps);
		}
		public unsafe GPSInfo(Image image, IIO* iio)
		{
			// Stores the raw pointer itself; the object it points to must stay usable for as long
			// as this instance uses it.
			this._iio = iio;
			_isValid = false;
			_latitudeRef = null;
			_latitude = 0;
			_longitudeRef = null;
			_longitude = 0;
			_altitudeRef = 0;
			_altitude = 0;
			_timeStamp = 0;
			_dop = 0;
			_satellites = null;
			_mapDatum = null;
			ParseGPSInfo(image);
		}
		/// <summary>
		/// IsValid stays false until a caller sets it.
		/// </summary>
		public GPSInfo()
		{
			_isValid = false;
			_latitudeRef = null;
			_latitude = 0;
			_longitudeRef = null;
			_longitude = 0;
			_altitudeRef = 0;
			_altitude = 0;
			_timeStamp = 0;
			_dop = 0;
			_satellites = null;
			_mapDatum = null;
		}

		public bool IsValid
		{
			// The bool crosses to native code as a single byte.
			[return: MarshalAs(UnmanagedType.U1)]
			get { return _isValid; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { _isValid = value; }
		}
		public string LatitudeRef
		{
			get { return _latitudeRef; }
			set { _latitudeRef = value; }
		}
		public double Latitude
		{
			get { return _latitude; }
			set { _latitude = value; }
		}
		public string LongitudeRef
		{
			get { return _longitudeRef; }
			set { _longitudeRef = value; }
		}
		public double Longitude
		{
			get { return _longitude; }
			set { _longitude = value; }
		}
		public int AltitudeRef
		{
			get { return _altitudeRef; }
			set { _altitudeRef = value; }
		}
		public double Altitude
		{
			get { return _altitude; }
			set { _altitude = value; }
		}
		public int Timestamp
		{
			get { return _timeStamp; }
			set { _timeStamp = value; }
		}
		public double Dop
		{
			get { return _dop; }
			set { _dop = value; }
		}
		public string Satellites
		{
			get { return _satellites; }
			set { _satellites = value; }
		}
		public string MapDatum
		{
			get { return _mapDatum; }
			set { _mapDatum = value; }
		}

		/// <summary>
		/// EXIF id of each GPS tag. The numbering skips from 8 to 11 and 18.
		/// </summary>
		private static int GpsVer = 0;
		private static int GpsLatitudeRef = 1;
		private static int GpsLatitude = 2;
		private static int GpsLongitudeRef = 3;
		private static int GpsLongitude = 4;
		private static int GpsAltitudeRef = 5;
		private static int GpsAltitude = 6;
		private static int GpsGpsTime = 7;
		private static int GpsGpsSatellites = 8;
		private static int GpsGpsDop = 11;
		private static int GpsMapDatum = 18;

		/// <summary>
		/// Set only by the image constructor; it stays null otherwise.
		/// </summary>
		private unsafe IIO* _iio;
		private bool _isValid;
		private string _latitudeRef;
		private double _latitude;
		private string _longitudeRef;
		private double _longitude;
		private int _altitudeRef;
		private double _altitude;
		private int _timeStamp;
		private double _dop;
		private string _satellites;
		private string _mapDatum;
	}
}
