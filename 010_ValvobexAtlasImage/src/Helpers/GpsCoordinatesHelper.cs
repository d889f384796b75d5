/*
 * Turns a decimal-degree coordinate into text, either as degrees with decimal minutes (GetDMG) or
 * as degrees, minutes and seconds with a hemisphere letter (GetDMS), and can also split a
 * coordinate into whole degrees and minutes. Each method floors the degrees, multiplies the
 * remainder by 60 to get minutes, and repeats that step for seconds or thousandths. A null
 * coordinate gives a null result.
 */
namespace Valvobex.Atlas.Image.Helpers
{
    using System;
    using System.Globalization;

    /// <summary>
    /// GPS Coordinates converter in DMS and DMG formats: 53° 24.858' and 53° 24' 51.408''
    /// </summary>
    public static class GpsCoordinatesHelper
    {
        /// <summary>
        /// Convert to DMG format
        /// </summary>
        /// <param name="nullableCoordinate"></param>
        /// <returns></returns>
        public static string GetDMG(double? nullableCoordinate)
        {
            if (nullableCoordinate == null)
            {
                return null;
            }

            double coordinate = nullableCoordinate.Value;
            // Only 0 to 180 inclusive is accepted, so a negative coordinate returns null instead
            // of a string.
            if (coordinate > 180 || coordinate < 0)
            {
                return null;
            }

            double d = Math.Floor(coordinate);
            double mmmm = 60 * (coordinate - d);
            double m = Math.Floor(mmmm);
            // For example, 53.4143 gives d = 53, mmmm = 24.858, m = 24 and ddd = 858, so the
            // result is 53° 24.858'; the thousandths are truncated, not rounded.
            double ddd = Math.Floor(((mmmm - m) * 1000));

            string sd = Math.Round(d).ToString();
            string sm = Math.Round(m).ToString();
            string sddd = Math.Round(ddd).ToString("000");

            return sd + "° " + sm + "." + sddd + "'";
        }

        /// <summary>
        /// Convert to DMS format
        /// </summary>
        /// <param name="nullableCoordinate"></param>
        /// <param name="coordinateType"></param>
        /// <returns></returns>
        public static string GetDMS(double? nullableCoordinate, CoordinateType coordinateType)
        {
            return GetDMS(nullableCoordinate, coordinateType, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Convert to DMS format
        /// </summary>
        /// <param name="nullableCoordinate"></param>
        /// <param name="coordinateType"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public static string GetDMS(double? nullableCoordinate, CoordinateType coordinateType,
            CultureInfo cultureInfo)
        {
            if (nullableCoordinate == null)
            {
                return null;
            }

            // The sign is used only to pick the hemisphere letter, and the numbers are built from
            // the absolute value.
            var negative = nullableCoordinate < 0;

            var coordinate = Math.Abs(nullableCoordinate.Value);

            // Compute degrees, minutes and seconds
            var d = Math.Floor(coordinate);
            var mmmm = 60 * (coordinate - d); // Minutes as double
            var m = Math.Floor(mmmm); 
            var ssss = 60 * (mmmm - Math.Floor(mmmm)); // Seconds
            // Seconds such as 59.996 would print as 60.00, so they carry into the minute, and 60
            // minutes carry into the degree; for example 10.99999999 becomes 11° 0' 0.00". The
            // test uses the invariant culture so that it matches whatever decimal separator the
            // output culture has.
            if (string.Format(CultureInfo.InvariantCulture, "{0:0.00}", ssss) == "60.00")
            {
                ssss = 0;
                m += 1;
                if (m >= 60)
                {
                    m = 0;
                    d += 1;
                }
            }

            string sd = Math.Round(d).ToString();
            string sm = Math.Round(m).ToString();
        
            if (cultureInfo == null)
            {
                cultureInfo = CultureInfo.CurrentUICulture;
            }

            // Only the seconds are formatted with the chosen culture, so under a comma culture the
            // result reads like 53° 24' 51,41".
            string ss = string.Format(cultureInfo, "{0:0.00}", ssss);

            string coords = sd + "° " + sm + "' " + ss + "\"";

            // Any other coordinate type leaves the string without a hemisphere letter.
            switch (coordinateType)
            {
                case CoordinateType.Longitude:
                    coords = negative ? "W " + coords : "E " + coords;
                    break;

                case CoordinateType.Latitude:
                    coords = negative ? "S " + coords : "N " + coords;
                    break;
            }

            return coords;
        }

        /// <summary>
        /// Gets the whole degrees and the minutes of a coordinate in the range 0 to 180.
        /// </summary>
        /// <param name="coordinate"></param>
        /// <param name="degree"></param>
        /// <param name="mmmm"></param>
        /// <returns></returns>
        public static bool GetDegreeMinutes(double coordinate, ref long degree, ref double mmmm)
        {
            bool success = false;
            // Outside 0 to 180 the method returns false and leaves degree and mmmm unchanged.
            if (coordinate <= 180 && coordinate >= 0)
            {
                degree = (long) Math.Round(Math.Floor(coordinate));
                mmmm = 60 * (coordinate - Math.Floor(coordinate));

                success = true;
            }
            return success;
        }
    }
}
