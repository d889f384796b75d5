/*
 * Formats a signed decimal-degree coordinate as a direction letter followed by degrees, minutes
 * and seconds. The nullable overload returns null for a missing value; otherwise it converts to
 * decimal and hands off to the decimal overload. That overload splits the absolute value into
 * whole degrees, whole minutes and seconds, carries seconds that would round up to 60, and picks
 * the letter from the sign and the coordinate type.
 */
using System;
using System.Globalization;
using Valvobex.Atlas.Image.Helpers;


namespace Valvobex.Atlas.DocXEngine.ProxyObjects.Utils {
    static class DecimalCoordinatesHelper {

        public static string GetDMS(Nullable<double> nullableCoordinate, CoordinateType coordinateType, CultureInfo cultureInfo = null) {
            if (!nullableCoordinate.HasValue) return null;

            // The explicit conversion to decimal throws OverflowException for NaN, infinities or
            // values outside the decimal range.
            decimal decimalCoordinate = (decimal)(double)nullableCoordinate.Value;
            
            return GetDMS(decimalCoordinate, coordinateType, cultureInfo);
        }

        public static string GetDMS(decimal decimalCoordinate, CoordinateType coordinateType, CultureInfo cultureInfo = null) {
             bool isNegative = decimalCoordinate < 0;
            decimal coordinateAbs = Math.Abs(decimalCoordinate);
            // Example: -73.9857 as Longitude gives degrees 73, minutes 59.142 and seconds 8.52,
            // producing the text W 73° 59' 08.52".
            decimal degrees = Math.Floor(coordinateAbs);
            decimal minutes = 60.0m * (coordinateAbs - degrees);
            
            decimal roundedMinutes = Math.Floor(minutes);
            decimal roundedSeconds = 60.0m * (minutes - Math.Floor(minutes));

            // Seconds within 0.01 of 60 would print as 60.00, so they become 0 and carry into the
            // minutes. Minutes that then reach 60 carry into the degrees.
            if (60.0m - roundedSeconds < 0.01m)
            {
                roundedSeconds = 0.0m;
                roundedMinutes += 1.0m;
                if (roundedMinutes >= 60m)
                {
                    roundedMinutes -= 60m;
                    degrees += 1m;
                }
            }
            // Any coordinate type other than the two handled below keeps '?'.
            char direction = '?';
            switch (coordinateType)
            {
                //For Longitude It is East - West
                //For Latitude It is North - South
                case CoordinateType.Longitude:
                    direction = isNegative ? 'W' : 'E';
                    break;
                case CoordinateType.Latitude:
                    direction = isNegative ? 'S' : 'N';
                    break;
            }
            // A null culture falls back to the current UI culture, which then decides the decimal
            // separator of the seconds.
            return string.Format(cultureInfo ?? CultureInfo.CurrentUICulture, @"{0} {1:0}° {2:00}' {3:00.00}""", direction, degrees, roundedMinutes, roundedSeconds);
        }
    }
}
