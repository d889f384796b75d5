/*
 * Derives display values for an image's geolocation. These cover whether compass and GPS data
 * exist, signed decimal coordinates and their degree-minute-second text, and a compass heading
 * with a localized direction. Each value is read from the image returned by GetImage on first
 * request and cached in a nullable field. Once a value is cached, later changes to the image are
 * not seen. The map command and GetGoogleMapFormat both use GetGoogleMapFormatString, which reads
 * GpsLat and GpsLong.
 */
namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    using System;
    using System.Diagnostics;
    using System.Windows.Input;

    using Valvobex.Atlas.Image;
    using Valvobex.Atlas.Image.Helpers;
    using Valvobex.Atlas.Wpf.Common.Commands;
    using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;

    public class GeolocationViewModel : RaiseHasChangesViewModel<ImageViewModel, ImageBase>
    {
        private ICommand showLocationOnMapCommand;

        /// <summary>
        /// Null means not yet computed; after the first read the getters return the cached answer.
        /// </summary>
        private bool? hasCompass;
        private bool? hasGps;
        private double? gpsLat;
        private double? gpsLong;

        private string compass;

        public GeolocationViewModel(ImageViewModel imageViewModel)
            : base(imageViewModel)
        {
        }

        public ICommand ShowLocationOnMapCommand
        {
            get
            {
                return showLocationOnMapCommand ?? (showLocationOnMapCommand = new DelegateCommand(ShowLocationOnMap));
            }
        }

        public bool HasGeolocation
        {
            get
            {
                return HasCompass || HasGps;
            }
        }

        public bool HasCompass
        {
            get
            {
                if (!hasCompass.HasValue)
                {
                    // Caching false before the lookup means a missing image or missing compass
                    // data is answered false from then on without calling GetImage again.
                    hasCompass = false;
                    var image = GetImage();
                    if (image != null)
                    {
                        hasCompass = image.CompassInformation != null;
                    }
                }
                return hasCompass.Value;
            }
        }

        public bool HasGps
        {
            get
            {
                if (!hasGps.HasValue)
                {
                    hasGps = false;
                    var image = GetImage();
                    if (image != null)
                    {
                        hasGps = image.GpsInformation != null;
                    }
                }
                return hasGps.Value;
            }
        }

        public double? GpsLat
        {
            get
            {
                if (!gpsLat.HasValue)
                {
                    var image = GetImage();
                    if (image != null && image.GpsInformation != null)
                    {
                        // South latitudes become negative: Latitude 33.87 with LatitudeRef "S"
                        // gives -33.87. Without GPS data the field stays null, so the image is
                        // queried again on every call.
                        gpsLat = (image.GpsInformation.LatitudeRef == "S" ? -1 : 1) * image.GpsInformation.Latitude;
                    }
                }

                if (gpsLat.HasValue)
                {
                    return gpsLat.Value;
                }
                return null;
            }
        }

        public double? GpsLong
        {
            get
            {
                if (!gpsLong.HasValue)
                {
                    var image = GetImage();
                    if (image != null && image.GpsInformation != null)
                    {
                        // Western longitudes become negative the same way: Longitude 70.65 with
                        // LongitudeRef "W" gives -70.65.
                        gpsLong = (image.GpsInformation.LongitudeRef == "W" ? -1 : 1) * image.GpsInformation.Longitude;
                    }
                }

                if (gpsLong.HasValue)
                {
                    return gpsLong.Value;
                }
                return null;
            }
        }

        public string GpsLatDms
        {
            get
            {
                return GpsCoordinatesHelper.GetDMS(GpsLat, CoordinateType.Latitude);
            }
        }

        public string GpsLongDms
        {
            get
            {
                return GpsCoordinatesHelper.GetDMS(GpsLong, CoordinateType.Longitude);
            }
        }

        public string Compass
        {
            get
            {
                if (!HasCompass)
                {
                    return string.Empty;
                }

                // The text is formatted once and cached; Degrees 45, for example, gives "45° "
                // followed by the localized north-east string.
                if (string.IsNullOrWhiteSpace(compass))
                {
                    var image = GetImage();
                    if (image != null && image.CompassInformation != null)
                    {
                        int heading = image.CompassInformation.Degrees;
                        compass = string.Format("{0}° {1}", heading, GetCompassDirection(heading));
                    }
                }
                return compass;
            }
        }

        public string GoogleMapFormatShort
        {
            get
            {
                return this.GetGoogleMapFormatString(true);
            }
        }

        public void ShowLocationOnMap()
        {
            // The process is started with the absolute URI from GetGoogleMapFormat; missing
            // coordinates still give a valid URI, with empty values around the comma after "q=".
            Process.Start(new ProcessStartInfo(GetGoogleMapFormat().AbsoluteUri));
        }

        /// <summary>
        /// Exposes the Google map uri path so anyone using the library can use it
        /// but not the ShowLocationOnMap as it will open either Internet Explorer 
        /// or find the Default browser on the the users system.
        /// </summary>
        /// <returns>
        /// Return the uri path for google maps
        /// </returns>
        public Uri GetGoogleMapFormat()
        {
            return new Uri(this.GetGoogleMapFormatString());
        }

        protected string GetCompassDirection(int heading)
        {
            string stringKey = null;
            // Eight 45-degree sectors, with north wrapping across zero: 350 and -5 map to north,
            // 45 maps to north-east and 180 maps to south.
            if (heading >= 338 || heading < 23)
            {
                stringKey = "Common_Compass_North";
            }
            else if (heading >= 23 && heading < 68)
            {
                stringKey = "Common_Compass_NorthEast";
            }
            else if (heading >= 68 && heading < 113)
            {
                stringKey = "Common_Compass_East";
            }
            else if (heading >= 113 && heading < 158)
            {
                stringKey = "Common_Compass_SouthEast";
            }
            else if (heading >= 158 && heading < 203)
            {
                stringKey = "Common_Compass_South";
            }
            else if (heading >= 203 && heading < 248)
            {
                stringKey = "Common_Compass_SouthWest";
            }
            else if (heading >= 248 && heading < 293)
            {
                stringKey = "Common_Compass_West";
            }
            else if (heading >= 293 && heading < 338)
            {
                stringKey = "Common_Compass_NorthWest";
            }

            if (stringKey != null)
            {
                // Found a valid direction
                return LocText.GetString(stringKey);
            }
            return "--";
        }

        protected string GetGoogleMapFormatString(bool shortString = false)
        {
            // Formatting a null double? gives an empty string. Replacing commas keeps a period as
            // the decimal separator in cultures that write "59,3293", which becomes "59.3293".
            string lat = string.Format("{0}", GpsLat).Replace(",", ".");
            string lon = string.Format("{0}", GpsLong).Replace(",", ".");

            if (shortString)
            {
                // The short form rounds to four decimals, so 59.329312 becomes "59.3293"; a null
                // still gives an empty string.
                lat = string.Format("{0:0.0000}", GpsLat).Replace(",", ".");
                lon = string.Format("{0:0.0000}", GpsLong).Replace(",", ".");
            }

            string uri = "http://maps.google.com?";
            uri += "z=17";
            uri += "&t=k";
            uri += "&q=";
            uri += lat;
            uri += ",";
            uri += lon;

            return uri;
        }
    }
}
