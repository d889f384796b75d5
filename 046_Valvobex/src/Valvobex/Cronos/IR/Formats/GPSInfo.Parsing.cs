using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;

namespace Valvobex.Cronos.IR.Formats
{
	public partial class GPSInfo
	{
		/// <summary>
		/// The engine's GPS block is not described in the repository: nothing is read from it, and
		/// the record stays invalid.
		/// </summary>
		private unsafe void ParseGPSInfo(_gps_data_t* exifGps)
		{
		}

		/// <summary>
		/// Reads the EXIF GPS tags of the image. The record is valid when latitude and longitude
		/// are both present; the time stamp is held as seconds of the day.
		/// </summary>
		private void ParseGPSInfo(Image image)
		{
			if (image == null)
				return;
			bool lat = false, lon = false;
			foreach (PropertyItem item in image.PropertyItems)
			{
				if (item.Id == GpsLatitudeRef) _latitudeRef = Ascii(item);
				else if (item.Id == GpsLatitude) { _latitude = Degrees(item); lat = true; }
				else if (item.Id == GpsLongitudeRef) _longitudeRef = Ascii(item);
				else if (item.Id == GpsLongitude) { _longitude = Degrees(item); lon = true; }
				else if (item.Id == GpsAltitudeRef && item.Len > 0) _altitudeRef = item.Value[0];
				else if (item.Id == GpsAltitude) _altitude = Rational(item, 0);
				else if (item.Id == GpsGpsTime) _timeStamp = (int)(Rational(item, 0) * 3600 + Rational(item, 1) * 60 + Rational(item, 2));
				else if (item.Id == GpsGpsSatellites) _satellites = Ascii(item);
				else if (item.Id == GpsGpsDop) _dop = Rational(item, 0);
				else if (item.Id == GpsMapDatum) _mapDatum = Ascii(item);
			}
			_isValid = lat && lon;
		}

		private static string Ascii(PropertyItem item)
		{
			return Encoding.ASCII.GetString(item.Value, 0, item.Len).TrimEnd('\0');
		}

		private static double Rational(PropertyItem item, int index)
		{
			if (item.Len < (index + 1) * 8)
				return 0;
			uint den = BitConverter.ToUInt32(item.Value, index * 8 + 4);
			return den == 0 ? 0 : (double)BitConverter.ToUInt32(item.Value, index * 8) / den;
		}

		private static double Degrees(PropertyItem item)
		{
			return Rational(item, 0) + Rational(item, 1) / 60 + Rational(item, 2) / 3600;
		}
	}
}
