using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;
using System.Text;
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Utils;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects.Utils
{
    /// <summary>
    ///     <para>
    ///         What is Alt-tags? Google alt tags, and you learn that alt tags were devised to help search engines and
    ///         accessibility support systems.
    ///     </para>
    ///     <para>
    ///         But inside a regular application and specifically inside a Word-document? Alt-tags can be used to stash
    ///         custom made metadata-stuff. Like GPS coordinates, like SERIAL-number, like ImageFileID...
    ///     </para>
    /// </summary>
    public class AltMetaInfo
    {
        /// <summary>
        /// Instances come only from Create.
        /// </summary>
        private AltMetaInfo()
        {
        }
        /// <summary>
        /// Gets Longitude
        /// </summary>
        public GpsCoordinate Longitude { get; set; }
        /// <summary>
        /// Gets Latitude
        /// </summary>
        public GpsCoordinate Latitude { get; set; }
        /// <summary>
        /// Gets DateTimeOriginal
        /// </summary>
        public DateTime? DateTimeOriginal { get; set; }
        /// <summary>
        /// Gets ImageDescription
        /// </summary>
        public string ImageDescription { get; set; }
        /// <summary>
        /// Gets ImageId
        /// </summary>
        public string ImageId { get; set; }
        /// <summary>
        /// Gets ImageIdGUID
        /// </summary>
        public Guid? ImageIdGUID { get; set; }

        /// <summary>
        /// The date Create reports when the capture time tag is missing or cannot be read.
        /// </summary>
        public static DateTime UnknownDate = new DateTime(1111, 11, 1);

        private static void StupidLog(Exception x)
        {
        }

        public static AltMetaInfo Create(System.Drawing.Image image)
        {
            const int ExifGPSLatitudeRef = 0x1; // Indicates whether the latitude is north or south latitude
                                                // The length of the Value property is 2 bytes: a null-terminated
                                                // ASCII string containing "N" for north latitude or "S" for south
                                                // latitude.
            const int ExifGPSLatitude = 0x2; // Indicates the latitude
                                             // The length of the Value property is 24  bytes: three signed, rational numbers
                                             // that represent the degrees, minutes, and seconds of north or south latitude.
            const int ExifGPSLongitudeRef = 0x3; // Indicates whether longitude is east or west longitude
                                                 // The length of the Value property is 2  bytes: a null-terminated
                                                 // ASCII string containing "E" for east longitude or "W" for west longitude.
            const int ExifGPSLongitude = 0x4; // Indicates the longitude. The length of the Value property is 24  bytes:
                                              // three signed, rational numbers that represent the degrees, minutes,
                                              // and seconds of east or west longitude.
            const int ExifTagDateTime = 306; // A NULL-terminated ASCII string containing the date and time of the image,
                                             // in the format 1985:10:26 01:21:00.
            const int ExifTagImageDescription = 40092; // A NULL-termnated ASCII string containing a title or brief description
                                                       // associated with the image.
                                                       // 
                                                       // The description can be up to 512 bytes long, including the NULL terminator.
            const int ExifTagImageID = 42016; // The ID supplied by the camera.
            // Defaults for missing tags. Latitude and Longitude stay null unless all four GPS tags
            // are present.
            var ai = new AltMetaInfo { ImageDescription = "", DateTimeOriginal = UnknownDate };
            // Each tag group has its own try, so one bad tag does not stop the others from being
            // read.
            try
            {
                if (Array.IndexOf(image.PropertyIdList, ExifGPSLatitudeRef) != -1 &&
                    Array.IndexOf(image.PropertyIdList, ExifGPSLatitude) != -1 &&
                    Array.IndexOf(image.PropertyIdList, ExifGPSLongitudeRef) != -1 &&
                    Array.IndexOf(image.PropertyIdList, ExifGPSLongitude) != -1)
                {
                    // If they're here all four of them...
                    ai.Latitude = AltMetaInfo.DecodeRational64u(image.GetPropertyItem(ExifGPSLatitude));
                    // ToChar reads the first two bytes as one UTF-16 char. The ASCII bytes 'N', 0
                    // give 'N'.
                    ai.Latitude.Direction = BitConverter.ToChar(
                        image.GetPropertyItem(ExifGPSLatitudeRef).Value,
                        0).ToString();

                    ai.Longitude = AltMetaInfo.DecodeRational64u(image.GetPropertyItem(ExifGPSLongitude));
                    ai.Longitude.Direction = BitConverter.ToChar(
                        image.GetPropertyItem(ExifGPSLongitudeRef).Value,
                        0).ToString();
                }
            }
            catch (Exception x)
            {
                AltMetaInfo.StupidLog(x);
            }

            try
            {
                if (Array.IndexOf(image.PropertyIdList, ExifTagImageDescription) != -1)
                {
                    var pi = image.GetPropertyItem(ExifTagImageDescription);
                    // The description is decoded as UTF-16, unlike the ASCII tags below. Null
                    // terminators and control characters are then stripped.
                    ai.ImageDescription =
                        RemoveNonPrintableCharacters(Encoding.Unicode.GetString(pi.Value));
                }
            }
            catch (Exception x)
            {
                AltMetaInfo.StupidLog(x);
            }

            try
            {
                if (Array.IndexOf(image.PropertyIdList, ExifTagDateTime) != -1)
                {
                    // 20 characters, thusly: "1985:10:26 08:21:00"
                    var pi = image.GetPropertyItem(ExifTagDateTime);
                    var s = Encoding.ASCII.GetString(pi.Value);
                    // Needs the "yyyy:MM:dd HH:mm:ss" layout, read at offsets 0, 5, 8, 11, 14 and
                    // 17. A failed TryParse overwrites its default with 0. A month or day of 0
                    // makes the DateTime constructor throw, and the catch below then leaves
                    // UnknownDate.
                    if (s.Length >= 19)
                    {
                        int year = 1986;
                        int month = 1;
                        int day = 1;
                        int hour = 1;
                        int minute = 1;
                        int second = 1;
                        int.TryParse(s.Substring(0, 4), out year);
                        int.TryParse(s.Substring(5, 2), out month);
                        int.TryParse(s.Substring(8, 2), out day);
                        int.TryParse(s.Substring(11, 2), out hour);
                        int.TryParse(s.Substring(14, 2), out minute);
                        int.TryParse(s.Substring(17, 2), out second);
                        ai.DateTimeOriginal = new DateTime(year, month, day, hour, minute, second);
                    }
                }
            }
            catch (Exception x)
            {
                AltMetaInfo.StupidLog(x);
            }

            try
            {
                if (Array.IndexOf(image.PropertyIdList, ExifTagImageID) != -1)
                {
                    var pi = image.GetPropertyItem(ExifTagImageID);
                    // ImageIdGUID is filled only when the cleaned ID parses as a GUID. Otherwise
                    // it stays null while ImageId keeps the text.
                    ai.ImageId = RemoveNonPrintableCharacters(Encoding.ASCII.GetString(pi.Value));

                    Guid g;
                    if (Guid.TryParse(ai.ImageId, out g))
                        ai.ImageIdGUID = g;
                }
            }
            catch (Exception x)
            {
                AltMetaInfo.StupidLog(x);
            }
            return ai;
        }

        /// <summary>
        /// The whole 16-bit char is compared, so only chars below U+0020 are dropped. U+0100 and
        /// U+0141 are both kept.
        /// </summary>
        private static string RemoveNonPrintableCharacters(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char aChar = s[i];
                if (aChar >= 32)
                    sb.Append(aChar);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Reads three unsigned rationals, each a numerator/denominator pair 8 bytes apart. Fewer
        /// than 24 bytes makes BitConverter throw. Values are unsigned, so the hemisphere comes
        /// only from Direction. For example, 52/1, 30/1, 1234/100 gives 52, 30 and 12.34.
        /// </summary>
        private static GpsCoordinate DecodeRational64u(PropertyItem propertyItem)
        {
            var v0 = BitConverter.ToUInt32(propertyItem.Value, 0);
            var v1 = BitConverter.ToUInt32(propertyItem.Value, 4);

            var v2 = BitConverter.ToUInt32(propertyItem.Value, 8);
            var v3 = BitConverter.ToUInt32(propertyItem.Value, 12);

            var v4 = BitConverter.ToUInt32(propertyItem.Value, 16);
            var v5 = BitConverter.ToUInt32(propertyItem.Value, 20);

            decimal degrees;
            // A zero denominator uses the numerator as-is instead of dividing by zero. The same
            // applies to minutes and seconds.
            if (v1 > 0)
                degrees = (decimal)v0 / v1;
            else
                degrees = v0;

            decimal minutes;
            if (v3 > 0)
                minutes = (decimal)v2 / v3;
            else
                minutes = v2;

            decimal seconds;
            if (v5 > 0)
                seconds = (decimal)v4 / v5;
            else
                seconds = v4;

            var gpsCoordinate = new GpsCoordinate();
            gpsCoordinate.SetDegrees(degrees);
            gpsCoordinate.SetMinutes(minutes);
            gpsCoordinate.SetSeconds(seconds);

            return gpsCoordinate;
        }
    }
}
