using Valvobex.Atlas.DocXEngine.HelperClasses;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Utils;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Helpers;
using Valvobex.Atlas.Image.Measurements;
using Valvobex.Atlas.Image.Palettes;
using Valvobex.Atlas.Wpf.UI.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    /// <summary>
    /// An infrared image (.jpg/.fff/.is2/.bmf)
    /// </summary>
    public class IR : CachedLabelsProxyObject, IProxyWithGps, IImageFileInfo, IWithTextIndex, IProxyWithPixelSize, IWithImageNumber, IWithPageNumber, IProfileData
    {
        /// <summary>
        /// Gets the image date
        /// </summary>
        private string imageDate = null;
        /// <summary>
        /// Gets the time the image was captured in the camera's local time
        /// </summary>
        private string time = null;
        /// <summary>
        /// Gets the time and date the image was captured in the timezone of the PC it was processed on
        /// </summary>
        private DateTime? dateTime = null;
        /// <summary>
        /// Gets the file name of the image
        /// </summary>
        private string fileName = null;
        /// <summary>
        /// Gets the path of image file
        /// </summary>
        private string path = null;
        /// <summary>
        /// Gets the title of the image
        /// </summary>
        private string title = null;
        /// <summary>
        /// Gets the max temperature of the image
        /// </summary>
        private double? maxTemperature = null;
        /// <summary>
        /// Gets the min image value of the image
        /// </summary>
        private double? minTemperature = null;
        /// <summary>
        /// Gets the camera type
        /// </summary>
        private string _cameraType = null;
        /// <summary>
        /// Gets the camera serial number
        /// </summary>
        private string _serial = null;
        /// <summary>
        /// Gets the camera lens
        /// </summary>
        private string _lens = null;
        /// <summary>
        /// Gets the camera filter
        /// </summary>
        private string _filter = null;
        /// <summary>
        /// Gets the max temp the camera can measure
        /// </summary>
        private double? _rangeMax = null;
        /// <summary>
        /// Gets the min temp the camera can measure
        /// </summary>
        private double? _rangeMin = null;
        /// <summary>
        /// Gets the image zoom factor
        /// </summary>
        private double? zoomFactor = null;
        /// <summary>
        /// Gets the current temperature unit
        /// </summary>
        string tempUnit = null;
        /// <summary>
        /// Gets the current temperature unit (enum)
        /// </summary>
        private TemperatureUnit? tempUnitEnum = null;
        /// <summary>
        /// Gets the image distance unit
        /// </summary>
        string distUnit = null;
        /// <summary>
        /// Gets the distance unit enum
        /// </summary>
        private DistanceUnit? distUnitEnum = null;
        /// <summary>
        /// Gets the image GPS coordinates
        /// </summary>
        private string _gps = null;
        /// <summary>
        /// Gets the gps coordinates for search
        /// </summary>
        private string gpsForSearch = null;
        /// <summary>
        /// Gets the longitude
        /// </summary>
        private string longitude = null;
        /// <summary>
        /// Gets the longitude 
        /// </summary>
        private double? _lon = null;
        /// <summary>
        /// Gets the latitude 
        /// </summary>
        private string latitude = null;
        /// <summary>
        /// Gets the latitude 
        /// </summary>
        private double? _lat = null;
        /// <summary>
        /// Gets the GPS altitude
        /// </summary>
        private string altitude = null;
        /// <summary>
        /// Gets the altitude
        /// </summary>
        private double? _alt = null;
        /// <summary>
        /// Gets whether or not there is gps info on the image
        /// </summary>
        private bool? hasGps = null;
        /// <summary>
        /// Gets the image gps chart datum
        /// </summary>
        private string chartDatum = null;
        /// <summary>
        /// Gets the image compass rating
        /// </summary>
        private string _compassString = null;
        /// <summary>
        /// Gets the image compass rating
        /// </summary>
        private int? _compass = null;
        /// <summary>
        /// Gets the image description/note
        /// </summary>
        private string description = null;
        /// <summary>
        /// Gets the image alarms
        /// </summary>
        private List<Alarm> alarms = null;
        /// <summary>
        /// Gets the image sensors
        /// </summary>
        private List<SensorReading> sensorReadings = null;
        /// <summary>
        /// Gets the object distance
        /// </summary>
        private double? distance = null;
        /// <summary>
        /// Gets the image emissivity
        /// </summary>
        private double? emissivity = null;
        /// <summary>
        /// Gets the reference temperature
        /// </summary>
        private double? referenceTemperature = null;
        /// <summary>
        /// Gets the reflected temperature of the image
        /// </summary>
        private double? reflectedTemperature = null;
        /// <summary>
        /// Gets the atmospheric temperature of the image
        /// </summary>
        private double? atmosphericTemperature = null;
        /// <summary>
        /// Gets the image atmospheric transmission
        /// </summary>
        private double? atmosphericTransmission = null;
        /// <summary>
        /// Gets the image external optics temperature
        /// </summary>
        private double? externalOpticsTemperature = null;
        /// <summary>
        /// Gets the image external optics transmission
        /// </summary>
        private double? externalOpticsTransmission = null;
        /// <summary>
        /// Gets the image relative humidity
        /// </summary>
        private double? relativeHumidity = null;
        /// <summary>
        /// Gets the image text annotations
        /// </summary>
        private List<TextAnnotation> textAnnotations = null;
        /// <summary>
        /// Gets or sets ImageNumber
        /// </summary>
        private int imageNumber = 0;
        /// <summary>
        /// Gets the image height
        /// </summary>
        private int? pixelHeight = null;
        /// <summary>
        /// Gets the image width
        /// </summary>
        private int? pixelWidth = null;
        /// <summary>
        /// Gets the image field of view
        /// </summary>
        private double? fieldOfView = null;

        /// <summary>
        /// Gets the page number of the image object
        /// </summary>
        private int? pageNumber = null;

        /// <summary>
        /// Gets the image lines
        /// </summary>
        private List<Line> lines = null;

        /// <summary>
        /// Gets the image spots
        /// </summary>
        private List<Spot> spots = null;

        /// <summary>
        /// Gets the image rectangles
        /// </summary>
        private List<Rectangle> rectangles = null;

        /// <summary>
        /// Gets the image ellipses
        /// </summary>
        private List<Ellipse> ellipses = null;

        /// <summary>
        /// Gets the image deltas
        /// </summary>
        private List<Delta> deltas = null;

        /// <summary>
        /// Gets or sets the thermal image file.
        /// </summary>
        /// <value>
        /// The thermal image file.
        /// </value>
        private ThermalImageFile ir = null;

        /// <summary>
        /// Gets the scale minimum
        /// </summary>
        private double? scaleMinimum = null;

        /// <summary>
        /// Gets the scale maximum
        /// </summary>
        private double? scaleMaximum = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="IR"/> class.
        /// </summary>
        public IR()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IR"/> class.
        /// </summary>
        /// <param name="ir">The thermal image object.</param>
        public IR(ThermalImageFile ir)
        {
            // Each value below is read from this file on first access and then cached. A setter
            // replaces the cached value, and later reads never go back to the file. With the
            // parameterless constructor ir stays null, so every getter returns its fallback until
            // a value is set.
            this.ir = ir;
        }

        /// <summary>
        /// Gets the original thermal image file.
        /// </summary>
        /// <value>
        /// The thermal image file.
        /// </value>
        [JsonIgnore]
        internal ThermalImageFile ThermalImageFile { get { return this.ir; } }

        /// <summary>
        /// Disposes the ir objects.
        /// </summary>
        public override void Dispose()
        {
            // The base class is disposed first, then the image reference is dropped, and only then
            // are the measurement, alarm and sensor proxies released.
            base.Dispose();
            this.ir = null;

            // Only lists that have already been read exist here. Kinds that were never read are
            // still null and are skipped.
            if (lines != null)
            {
                foreach (var line in lines)
                {
                    line.Dispose();
                }
            }

            if (spots != null)
            {
                foreach (var item in spots)
                {
                    item.Dispose();
                }
            }

            if (rectangles != null)
            {
                foreach (var item in rectangles)
                {
                    item.Dispose();
                }
            }

            if (ellipses != null)
            {
                foreach (var item in ellipses)
                {
                    item.Dispose();
                }
            }

            if (deltas != null)
            {
                foreach (var item in deltas)
                {
                    item.Dispose();
                }
            }

            if (alarms != null)
            {
                foreach (var item in alarms)
                {
                    item.Dispose();
                }
            }

            if (sensorReadings != null)
            {
                foreach (var item in sensorReadings)
                {
                    item.Dispose();
                }
            }
        }

        /// <summary>
        /// Gets the image date.
        /// </summary>
        /// <value>
        /// The image date.
        /// </value>
        [LocalizedLabel("Fields_ImageDate")]
        public string ImageDate
        {
            // The short date uses the current culture's pattern, and the result is cached as text.
            // A later change to DateTime is not reflected here.
            get { if (imageDate == null) { imageDate = this.DateTime.ToShortDateString(); } return imageDate; }
            set { imageDate = value; }
        }

        /// <summary>
        /// Gets the image time.
        /// </summary>
        /// <value>
        /// The image time.
        /// </value>
        [LocalizedLabel("Fields_ImageTime")]
        public string Time
        {
            // The short time uses the current culture, and the string is cached apart from
            // DateTime.
            get { if (time == null) { time = DateTime.ToShortTimeString(); } return time; }
            set { time = value; }
        }

        /// <summary>
        /// Gets the date time.
        /// </summary>
        /// <value>
        /// The date time.
        /// </value>
        [LocalizedLabel("Fields_ImageDateAndTime")]
        public DateTime DateTime
        {
            get
            {
                // Computed once and then cached. ImageDate and Time cache their own strings from
                // this value, so setting DateTime after they have been read does not change them.
                if (!dateTime.HasValue)
                {
                    // Without an image the value is DateTime.MinValue, and ImageDate and Time then
                    // format that value.
                    if (ir == null) { dateTime = DateTime.MinValue; }
                    else if (ir != null)
                    {
                        // DateTaken is used when the file carries it. DateTime.MinValue marks it
                        // as absent, and then the file's own DateTime is used instead.
                        DateTime d = ir.DateTaken;
                        if (d == DateTime.MinValue)
                        {
                            dateTime = ir.DateTime;
                        }
                        else
                        {
                            dateTime = d;
                        }
                    }
                }

                return dateTime.Value;
            }
            set
            {
                dateTime = value;
            }
        }

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        [LocalizedLabel("Fields_FileName")]
        public string FileName
        {
            // Only the file part of the image path is kept. For example, "C:\a\IR_001.jpg" gives
            // "IR_001.jpg".
            get { if (fileName == null) { fileName = ir == null ? NoValue : System.IO.Path.GetFileName(ir.FileName); } return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// Gets the file path.
        /// </summary>
        /// <value>
        /// The path.
        /// </value>
        [LocalizedLabel("Fields_ImagePath")]
        public string Path
        {
            // Without an image, NoValue is returned each time and is not stored. Otherwise the
            // folder of the image file is cached. For example, "C:\a\IR_001.jpg" gives "C:\a".
            get { if (path == null) { if (ir == null) { return NoValue; } var imageFile = ir.FileName; path = System.IO.Path.GetDirectoryName(imageFile); } return path; }
            set { path = value; }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        [LocalizedLabel("Fields_ImageTitle")]
        public string Title
        {
            // Without an image the title is NoValue. TextIndex and TitleIndex both return this
            // value.
            get { if (title == null) { if (ir == null) { title = NoValue; } else { title = ProxyFileHelpers.GetTitleFromFilePath(ir.FileName, true); } } return title; }
            set { title = value; }
        }

        /// <summary>
        /// Gets the max temperature.
        /// </summary>
        /// <value>
        /// The max temperature.
        /// </value>
        [Temperature]
        [LocalizedLabel("Fields_MaxTemperature")]
        public double MaxTemperature
        {
            // Without an image this reads 0, which is also a valid temperature.
            get { if (!maxTemperature.HasValue) { maxTemperature = (ir == null ? 0 : ir.Statistics.Max.Value); } return maxTemperature.Value; }
            set { maxTemperature = value; }
        }

        /// <summary>
        /// Gets the min temperature.
        /// </summary>
        /// <value>
        /// The min temperature.
        /// </value>
        [LocalizedLabel("Fields_MinTemperature")]
        [Temperature]
        public double MinTemperature
        {
            // Without an image this reads 0, the same as MaxTemperature.
            get { if (!minTemperature.HasValue) { minTemperature = (ir == null ? 0 : ir.Statistics.Min.Value); } return minTemperature.Value; }
            set { minTemperature = value; }
        }

        /// <summary>
        /// Gets the camera model.
        /// </summary>
        /// <value>
        /// The camera model.
        /// </value>
        [LocalizedLabel("Fields_ImageCameraModel")]
        public string CameraType
        {
            get { if (_cameraType == null) { _cameraType = ir == null ? NoValue : ir.CameraInformation.Model; } return _cameraType; }
            set { _cameraType = value; }
        }

        /// <summary>
        /// Gets the camera model.
        /// </summary>
        /// <value>
        /// The camera model.
        /// </value>
        [HideInEditor]
        [JsonIgnore]
        [Fwr]
        [LocalizedLabel("Fields_ImageCameraModel")]
        public string model
        {
            // Alias of CameraType, so both names share the cached model text.
            get { return CameraType; }
            set { CameraType = value; }
        }

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        /// <value>
        /// The serial number.
        /// </value>
        [LocalizedLabel("Fields_ImageCameraSerialNumber")]
        public string SerialNumber
        {
            get { if (_serial == null) { _serial = ir == null ? NoValue : ir.CameraInformation.SerialNumber; } return _serial; }
            set { _serial = value; }
        }

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        /// <value>
        /// The serial number.
        /// </value>
        [HideInEditor]
        [JsonIgnore]
        [Fwr]
        [LocalizedLabel("Fields_ImageCameraSerialNumber")]
        public string serial
        {
            // Alias of SerialNumber, so setting either one changes both.
            get { return SerialNumber; }
            set { SerialNumber = value; }
        }

        /// <summary>
        /// Gets the camera lens.
        /// </summary>
        /// <value>
        /// The camera lens.
        /// </value>
        [LocalizedLabel("Fields_ImageCameraLens")]
        public string CameraLens
        {
            get { if (_lens == null) { _lens = ir == null ? NoValue : ir.CameraInformation.Lens; } return _lens; }
            set { _lens = value; }
        }

        /// <summary>
        /// Gets the camera lens.
        /// </summary>
        /// <value>
        /// The camera lens.
        /// </value>
        [HideInEditor]
        [JsonIgnore]
        [Fwr]
        [LocalizedLabel("Fields_ImageCameraLens")]
        public string lens
        {
            // Alias of CameraLens, which shares its cached field.
            get { return CameraLens; }
            set { CameraLens = value; }
        }

        /// <summary>
        /// Gets the camera filter.
        /// </summary>
        /// <value>
        /// The camera filter.
        /// </value>
        [LocalizedLabel("Fields_ImageCameraFilter")]
        public string CameraFilter
        {
            get { if (_filter == null) { _filter = ir == null ? NoValue : ir.CameraInformation.Filter; } return _filter; }
            set { _filter = value; }
        }

        /// <summary>
        /// Gets the camera filter.
        /// </summary>
        /// <value>
        /// The camera filter.
        /// </value>
        [HideInEditor]
        [JsonIgnore]
        [Fwr]
        [LocalizedLabel("Fields_ImageCameraFilter")]
        public string filter
        {
            // Alias of CameraFilter, which shares its cached field.
            get { return CameraFilter; }
            set { CameraFilter = value; }
        }

        /// <summary>
        /// Gets the camera range max.
        /// </summary>
        /// <value>
        /// The camera range max.
        /// </value>
        [Temperature]
        [LocalizedLabel("Fields_CameraRangeMax")]
        public double RangeMax
        {
            // Without an image the range maximum reads 150.
            get { if (!_rangeMax.HasValue) { _rangeMax = (ir == null ? 150 : ir.CameraInformation.Range.Maximum); } return _rangeMax.Value; }
            set { _rangeMax = value; }
        }

        /// <summary>
        /// Gets the camera range max.
        /// </summary>
        /// <value>
        /// The camera range max.
        /// </value>
        [HideInEditor]
        [JsonIgnore]
        [Fwr]
        [LocalizedLabel("Fields_CameraRangeMax")]
        public double rangemax
        {
            // Alias of RangeMax, which includes its fallback of 150 when there is no image.
            get { return RangeMax; }
            set { RangeMax = value; }
        }

        /// <summary>
        /// Gets the camera range min.
        /// </summary>
        /// <value>
        /// The camera range min.
        /// </value>
        [Temperature]
        [LocalizedLabel("Fields_CameraRangeMin")]
        public double RangeMin
        {
            // Without an image the range minimum reads -40.
            get { if (!_rangeMin.HasValue) { _rangeMin = (ir == null ? -40 : ir.CameraInformation.Range.Minimum); } return _rangeMin.Value; }
            set { _rangeMin = value; }
        }

        /// <summary>
        /// Gets the camera range min.
        /// </summary>
        /// <value>
        /// The camera range min.
        /// </value>
        [HideInEditor]
        [JsonIgnore]
        [Fwr]
        [LocalizedLabel("Fields_CameraRangeMin")]
        public double rangemin
        {
            // Alias of RangeMin, which includes its fallback of -40 when there is no image.
            get { return RangeMin; }
            set { RangeMin = value; }
        }

        /// <summary>
        /// Gets the zoom factor.
        /// </summary>
        /// <value>
        /// The zoom factor.
        /// </value>
        [LocalizedLabel("Fields_ZoomFactor")]
        [Format("{0:0.0}")]
        public double ZoomFactor
        {
            // Without an image the zoom is 1. Format "0.0" rounds to one decimal, so 1.96 is shown
            // as "2.0".
            get { if (!this.zoomFactor.HasValue) { this.zoomFactor = ir == null ? 1 : ir.Zoom.Factor; } return this.zoomFactor.Value; }
            set { this.zoomFactor = value; }
        }

        /// <summary>
        /// Gets the temperature unit.
        /// </summary>
        /// <value>
        /// The temperature unit.
        /// </value>
        [LocalizedLabel("Common_TemperatureUnit")]
        public override string TemperatureUnit
        {
            get
            {
                // A null, empty or whitespace-only value counts as unset, so assigning "" or " "
                // brings back the unit derived from TemperatureUnitEnum.
                if (string.IsNullOrWhiteSpace(tempUnit))
                {
                    // Any enum value not listed below leaves the unit as "?".
                    string unit = "?";
                    switch (TemperatureUnitEnum)
                    {
                        case Image.TemperatureUnit.Celsius:
                            unit = "°C";
                            break;
                        case Image.TemperatureUnit.Fahrenheit:
                            unit = "°F";
                            break;
                        case Image.TemperatureUnit.Kelvin:
                            unit = "K";
                            break;
                    }
                    // Formatting with "{0}" returns the unit text unchanged.
                    tempUnit = string.Format("{0}", unit);
                }

                return tempUnit;

            }
            set
            {
                tempUnit = value;
            }
        }

        /// <summary>
        /// Gets the temperature unit enum.
        /// </summary>
        /// <value>
        /// The temperature unit enum.
        /// </value>
        [HideInEditor]
        [LocalizedLabel("Common_TemperatureUnit")]
        public override TemperatureUnit TemperatureUnitEnum
        {
            // Without an image the unit is Celsius, and TemperatureUnit shows it as "°C".
            get { if (!this.tempUnitEnum.HasValue) { this.tempUnitEnum = ir == null ? Image.TemperatureUnit.Celsius : ir.TemperatureUnit; } return this.tempUnitEnum.Value; }
            set { this.tempUnitEnum = value; }
        }

        /// <summary>
        /// Gets the distance unit.
        /// </summary>
        /// <value>
        /// The distance unit.
        /// </value>
        [LocalizedLabel("Common_DistanceUnit")]
        public override string DistanceUnit
        {
            get
            {
                // Whitespace-only assigned text is treated as unset and recomputed from
                // DistanceUnitEnum.
                if (string.IsNullOrWhiteSpace(distUnit))
                {
                    switch (DistanceUnitEnum)
                    {
                        case Image.DistanceUnit.Meter:
                            distUnit = "m";
                            break;
                        case Image.DistanceUnit.Feet:
                            distUnit = "ft";
                            break;
                    }
                }

                return distUnit;
            }
            set
            {
                distUnit = value;
            }
        }

        /// <summary>
        /// Gets the distance unit.
        /// </summary>
        /// <value>
        /// The distance unit.
        /// </value>
        [HideInEditor]
        [LocalizedLabel("Common_DistanceUnit")]
        public override DistanceUnit DistanceUnitEnum
        {
            // Without an image the unit is meters, and DistanceUnit shows it as "m".
            get { if (!this.distUnitEnum.HasValue) { this.distUnitEnum = ir == null ? Image.DistanceUnit.Meter : ir.DistanceUnit; } return this.distUnitEnum.Value; }
            set { this.distUnitEnum = value; }
        }

        /// <summary>
        /// Gets the GPS coordinates.
        /// </summary>
        /// <value>
        /// The GPS coordinates.
        /// </value>
        [LocalizedLabel("Fields_GpsCoordinates")]
        public string Gps
        {
            // The text is built from Latitude and Longitude, so it follows their culture. Without
            // GPS both parts are empty and the result is a single space rather than an empty
            // string.
            get { if (_gps == null) { _gps = Latitude + " " + Longitude; } return _gps; }
            set { _gps = value; }
        }

        /// <summary>
        /// Gets the GPS coordinates.
        /// </summary>
        /// <value>
        /// The GPS coordinates.
        /// </value>
        [JsonIgnore]
        [Fwr]
        [LocalizedLabel("Fields_GpsCoordinates")]
        [HideInEditor]
        public string gps
        {
            // Alias of Gps, so it gives the same single space when there is no GPS.
            get { return Gps; }
            set { Gps = value; }
        }

        /// <summary>
        /// Gets the gps coordinates for search.
        /// </summary>
        /// <value>
        /// The gps coordinates for search.
        /// </value>
        [LocalizedLabel("Fields_GpsCoordinatesSearch")]
        public string GpsForSearch
        {
            get
            {
                if (gpsForSearch == null)
                {
                    // NOTE: the resulting searchData must not be changed!
                    if (this.ir != null && this.ir.GpsInformation != null)
                    {
                        // Invariant culture keeps the decimal point a '.' on every machine, so the
                        // comma stays the only separator between latitude and longitude. The sign
                        // comes from the hemisphere reference, not from the stored value. For
                        // example, LatitudeRef "S", Latitude 33.5, LongitudeRef "E", Longitude
                        // 151.2 gives "-33.5,151.2".
                        gpsForSearch = string.Format(CultureInfo.InvariantCulture, "{0}{1},{2}{3}", ir.GpsInformation.LatitudeRef == "S" ? "-" : "", ir.GpsInformation.Latitude, ir.GpsInformation.LongitudeRef == "W" ? "-" : "", ir.GpsInformation.Longitude);
                    }
                    else
                    {
                        // With no image or no GPS block the search value is an empty string, not
                        // NoValue, so it never matches a coordinate query.
                        gpsForSearch = string.Empty;
                    }
                }

                return gpsForSearch;
            }
            set
            {
                this.gpsForSearch = value;
            }
        }

        /// <summary>
        /// Gets the longitude.
        /// </summary>
        /// <value>
        /// The longitude.
        /// </value>
        [LocalizedLabel("Fields_GpsLongitude")]
        public string Longitude
        {
            // The hemisphere sign is applied before GetDMS, so a western longitude reaches the
            // helper negative. For example, ref "W" with 2.35 passes -2.35. The text follows the
            // current culture, unlike GpsForSearch.
            get { if (longitude == null) { longitude = ir == null || ir.GpsInformation == null ? string.Empty : DecimalCoordinatesHelper.GetDMS((ir.GpsInformation.LongitudeRef == "W" ? -1 : 1) * ir.GpsInformation.Longitude, CoordinateType.Longitude, CultureInfo.CurrentCulture); } return longitude; }
            set { longitude = value; }
        }

        /// <summary>
        /// Gets the longitude.
        /// </summary>
        /// <value>
        /// The longitude.
        /// </value>
        [HideInEditor]
        [JsonIgnore]
        [Fwr]
        [LocalizedLabel("Fields_GpsLongitude")]
        public double lon
        {
            // With no GPS block the alias reads 0. That value cannot be told apart from a real
            // reading on the prime meridian, so check HasGps first.
            get { if (!_lon.HasValue) { if (ir == null || ir.GpsInformation == null) { _lon = 0; } else { _lon = (ir.GpsInformation.LongitudeRef == "W" ? -1 : 1) * ir.GpsInformation.Longitude; } } return _lon.Value; }
            set { _lon = value; }
        }

        /// <summary>
        /// Gets the latitude.
        /// </summary>
        /// <value>
        /// The latitude.
        /// </value>
        [LocalizedLabel("Fields_GpsLatitude")]
        public string Latitude
        {
            // A southern latitude reaches GetDMS as a negative value, the same way as the
            // longitude. No image or no GPS block gives an empty string.
            get { if (latitude == null) { latitude = ir == null || ir.GpsInformation == null ? string.Empty : DecimalCoordinatesHelper.GetDMS((ir.GpsInformation.LatitudeRef == "S" ? -1 : 1) * ir.GpsInformation.Latitude, CoordinateType.Latitude, CultureInfo.CurrentCulture); } return latitude; }
            set { latitude = value; }
        }

        /// <summary>
        /// Gets the latitude.
        /// </summary>
        /// <value>
        /// The latitude.
        /// </value>
        [HideInEditor]
        [JsonIgnore]
        [Fwr]
        [LocalizedLabel("Fields_GpsLatitude")]
        public double lat
        {
            // With no GPS block this reads 0, the same as a point on the equator. HasGps is the
            // only way to tell the two apart.
            get { if (!_lat.HasValue) { if (ir == null || ir.GpsInformation == null) { _lat = 0; } else { _lat = (ir.GpsInformation.LatitudeRef == "S" ? -1 : 1) * ir.GpsInformation.Latitude; } } return _lat.Value; }
            set { _lat = value; }
        }

        /// <summary>
        /// Gets the altitude.
        /// </summary>
        /// <value>
        /// The altitude.
        /// </value>
        [LocalizedLabel("Fields_GpsAltitude")]
        public string Altitude
        {
            // "N7" gives seven decimals with group separators in the current culture. For example,
            // 1234.5 gives "1,234.5000000" under en-US.
            get { if (altitude == null) { altitude = ir == null || ir.GpsInformation == null ? string.Empty : ir.GpsInformation.Altitude.ToString("N7"); } return altitude; }
            set { altitude = value; }
        }

        /// <summary>
        /// Gets the altitude.
        /// </summary>
        /// <value>
        /// The altitude.
        /// </value>
        [HideInEditor]
        [JsonIgnore]
        [Fwr]
        [LocalizedLabel("Fields_GpsAltitude")]
        public double alt
        {
            get { if (!_alt.HasValue) { if (ir == null || ir.GpsInformation == null) { _alt = 0; } else { _alt = ir.GpsInformation.Altitude; } } return _alt.Value; }
            set { _alt = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has gps.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has gps; otherwise, <c>false</c>.
        /// </value>
        public bool HasGps
        {
            // The GPS properties decide whether GPS exists by whether the block is present, not by
            // this cached flag. Setting this flag does not change what they return.
            get { if (!hasGps.HasValue) { hasGps = ir != null && ir.GpsInformation != null; } return hasGps.Value; }
            set { hasGps = value; }
        }

        /// <summary>
        /// Gets the chart datum.
        /// </summary>
        /// <value>
        /// The chart datum.
        /// </value>
        [LocalizedLabel("Fields_GpsChartDatum")]
        public string ChartDatum
        {
            // Without an image or a GPS block the datum is empty text.
            get { if (chartDatum == null) { chartDatum = ir == null || ir.GpsInformation == null ? string.Empty : ir.GpsInformation.MapDatum; } return chartDatum; }
            set { chartDatum = value; }
        }

        /// <summary>
        /// Gets the compass.
        /// </summary>
        /// <value>
        /// The compass.
        /// </value>
        [LocalizedLabel("Fields_CompassData")]
        public string Compass
        {
            // An empty string means there is no compass block, because a real reading always
            // includes degrees and a sector.
            get { if (_compassString == null) { _compassString = ir == null || ir.CompassInformation == null ? string.Empty : GetCompassText(ir.CompassInformation); } return _compassString; }
            set { _compassString = value; }
        }

        /// <summary>
        /// Gets the compass.
        /// </summary>
        /// <value>
        /// The compass.
        /// </value>
        [HideInEditor]
        [JsonIgnore]
        [Fwr]
        [LocalizedLabel("Fields_CompassData")]
        public int compass
        {
            // With no compass block this reads 0, which is the same as due north. Compass returns
            // empty text in that case.
            get { if (!_compass.HasValue) { if (ir == null || ir.CompassInformation == null) { _compass = 0; } else { _compass = ir.CompassInformation.Degrees; } } return _compass.Value; }
            set { _compass = value; }
        }

        /// <summary>
        /// Gets the compass text.
        /// </summary>
        /// <param name="compassInfo">The compass info object.</param>
        /// <returns>compass text</returns>
        private static string GetCompassText(CompassInfo compassInfo)
        {
            var reading = compassInfo.Degrees;
            string compassReading = string.Empty;
            // The reading falls into one of eight 45-degree sectors, each centred on its
            // direction, with edges at 23, 68, 113, 158, 203, 248, 293 and 338. North is the only
            // sector that wraps past zero, so it needs the OR test. For example, 350 and 10 both
            // give N, and 100 gives E.
            if (reading >= 338 || reading < 23)
            {
                compassReading = "N";
            }
            else if (reading >= 23 && reading < 68)
            {
                compassReading = "NE";
            }
            else if (reading >= 68 && reading < 113)
            {
                compassReading = "E";
            }
            else if (reading >= 113 && reading < 158)
            {
                compassReading = "SE";
            }
            else if (reading >= 158 && reading < 203)
            {
                compassReading = "S";
            }
            else if (reading >= 203 && reading < 248)
            {
                compassReading = "SW";
            }
            else if (reading >= 248 && reading < 293)
            {
                compassReading = "W";
            }
            else if (reading >= 293 && reading < 338)
            {
                compassReading = "NW";
            }

            // The number is printed as read and is not normalised. For example, 100 gives "100°
            // E". A value of 360 or more falls in the N branch, and so does any negative value,
            // because it is below 23.
            return string.Format("{0}° {1}", reading, compassReading);
        }

        /// <summary>
        /// Gets the comment.
        /// </summary>
        /// <value>
        /// The comment.
        /// </value>
        [LocalizedLabel("Fields_Note")]
        public string Note
        {
            // Note and Description share one field. Note is shown in the editor and Description is
            // hidden.
            get { return Description; }
            set { Description = value; }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        [LocalizedLabel("Fields_Note")]
        [HideInEditor]
        public string Description
        {
            // Without an image the note reads NoValue, not an empty string.
            get { if (description == null) { description = ir == null ? NoValue : ir.Description; } return description; }
            set { description = value; }
        }

        /// <summary>
        /// Gets the lines.
        /// </summary>
        /// <value>
        /// The lines.
        /// </value>
        [TextIndexed]
        [Measurement]
        [LocalizedLabel("Addin_Tables_Line", "Addin_Tables_Lines")]
        public List<Line> Lines
        {
            get
            {
                if (lines == null)
                {
                    if (ir == null)
                    {
                        lines = new List<Line>();
                    }
                    else
                    {
                        // Each Line gets this object as its owner. The list is built once and
                        // cached, so repeated reads return the same instances, and Dispose later
                        // releases those instances.
                        lines = ir.Measurements.MeasurementLines.Select(x => new Line(x, this)).ToList();
                    }
                }

                return lines;
            }
        }

        /// <summary>
        /// Gets the spots.
        /// </summary>
        /// <value>
        /// The spots.
        /// </value>
        [LocalizedLabel("Fields_Spot", "Fields_Spots")]
        [Measurement]
        [TextIndexed]
        public List<Spot> Spots
        {
            get
            {
                if (spots == null)
                {
                    if (ir == null)
                    {
                        spots = new List<Spot>();
                    }
                    else
                    {
                        // Each Spot is created once with this object as owner, and later reads
                        // share the cached instances.
                        spots = ir.Measurements.MeasurementSpots.Select(x => new Spot(x, this)).ToList();
                    }
                }

                return spots;
            }
        }

        /// <summary>
        /// Gets the rectangles.
        /// </summary>
        /// <value>
        /// The rectangles.
        /// </value>
        [Measurement]
        [LocalizedLabel("Addin_Tables_Area", "Addin_Tables_Areas")]
        [TextIndexed]
        public List<Rectangle> Rectangles
        {
            get
            {
                if (rectangles == null)
                {
                    if (ir == null)
                    {
                        rectangles = new List<Rectangle>();
                    }
                    else
                    {
                        // Each Rectangle is created once with this object as owner, and the cached
                        // list is what Dispose walks.
                        rectangles = ir.Measurements.MeasurementRectangles.Select(x => new Rectangle(x, this)).ToList();
                    }
                }

                return rectangles;
            }
        }

        /// <summary>
        /// Gets the ellipses.
        /// </summary>
        /// <value>
        /// The ellipses.
        /// </value>
        [TextIndexed]
        [Measurement]
        [LocalizedLabel("Addin_Tables_Ellipse", "Addin_Tables_Ellipses")]
        public List<Ellipse> Ellipses
        {
            get
            {
                if (ellipses == null)
                {
                    if (ir == null)
                    {
                        ellipses = new List<Ellipse>();
                    }
                    else
                    {
                        // Each Ellipse is created once with this object as owner, and later reads
                        // share the cached instances.
                        ellipses = ir.Measurements.MeasurementEllipses.Select(x => new Ellipse(x, this)).ToList();
                    }
                }

                return ellipses;
            }
        }

        /// <summary>
        /// Gets the deltas.
        /// </summary>
        /// <value>
        /// The deltas.
        /// </value>
        [Measurement]
        [LocalizedLabel("Addin_Tables_Delta", "Addin_Tables_Deltas")]
        [TextIndexed]
        public List<Delta> Deltas
        {
            get
            {
                if (deltas == null)
                {
                    if (ir == null)
                    {
                        deltas = new List<Delta>();
                    }
                    else
                    {
                        // Each Delta is created once with this object as owner, and the cached
                        // list is what Dispose walks.
                        deltas = ir.Measurements.MeasurementDeltas.Select(x => new Delta(x, this)).ToList();
                    }
                }

                return deltas;
            }
        }

        /// <summary>
        /// Gets the measurements.
        /// </summary>
        /// <value>
        /// The measurements.
        /// </value>
        [LocalizedLabel("Addin_Tables_Measurement", "Addin_Tables_Measurements")]
        [TextIndexed]
        [Measurement]
        [HideInEditor]
        [JsonIgnore]
        public List<Measurement> Measurements
        {
            get
            {
                // A new list is built on every read, so adding to or removing from it does not
                // touch the cached per-kind lists. The items are the same instances those lists
                // hold. Reading this forces all five kinds to load, in the order lines, spots,
                // rectangles, ellipses, deltas.
                var measurements = new List<Measurement>();
                measurements.AddRange(Lines.Cast<Measurement>());
                measurements.AddRange(Spots.Cast<Measurement>());
                measurements.AddRange(Rectangles.Cast<Measurement>());
                measurements.AddRange(Ellipses.Cast<Measurement>());
                measurements.AddRange(Deltas.Cast<Measurement>());
                return measurements;
            }
        }

        /// <summary>
        /// Gets the alarms.
        /// </summary>
        /// <value>
        /// The alarms.
        /// </value>
        [LocalizedLabel("Addin_Tables_Alarm", "Addin_Tables_Alarms")]
        [TextIndexed]
        public List<Alarm> Alarms
        {
            // Alarms are created once from the image with this object as owner, and are released
            // in Dispose.
            get { if (alarms == null) { alarms = ir == null ? new List<Alarm>() : Alarm.CreateAll(this, ir); } return alarms; }
        }

        /// <summary>
        /// Gets the sensor readings.
        /// </summary>
        /// <value>
        /// The sensor readings.
        /// </value>
        [TextIndexed]
        [LocalizedLabel("Addin_Tables_Meterlink", "Addin_Tables_Meterlinks")]
        public List<SensorReading> SensorReadings
        {
            // Sensor readings are created once and cached, and Dispose releases them.
            get { if (sensorReadings == null) { sensorReadings = ir == null ? new List<SensorReading>() : SensorReading.CreateAll(this, ir); } return sensorReadings; }
        }

        /// <summary>
        /// Gets the object distance.
        /// </summary>
        /// <value>
        /// The object distance.
        /// </value>
        [LocalizedLabel("Fields_ObjectDistance")]
        [Distance]
        public double Distance
        {
            get { if (!this.distance.HasValue) { this.distance = ir == null ? 0 : ir.ThermalParameters.Distance; } return this.distance.Value; }
            set { this.distance = value; }
        }

        /// <summary>
        /// Gets the emissivity.
        /// </summary>
        /// <value>
        /// The emissivity.
        /// </value>
        [LocalizedLabel("Fields_ObjectEmissivity")]
        [Format("{0:0.00}")]
        public double Emissivity
        {
            // Without an image the emissivity reads 0.5.
            get { if (!this.emissivity.HasValue) { this.emissivity = ir == null ? 0.5 : ir.ThermalParameters.Emissivity; } return this.emissivity.Value; }
            set { this.emissivity = value; }
        }

        /// <summary>
        /// Gets the reference temperature.
        /// </summary>
        /// <value>
        /// The reference temperature.
        /// </value>
        [LocalizedLabel("Common_ReferenceTemperature")]
        [Temperature]
        public double ReferenceTemperature
        {
            get { if (!this.referenceTemperature.HasValue) { this.referenceTemperature = ir == null ? 0 : ir.ThermalParameters.ReferenceTemperature; } return this.referenceTemperature.Value; }
            set { this.referenceTemperature = value; }
        }

        /// <summary>
        /// Gets the reflected temperature.
        /// </summary>
        /// <value>
        /// The reflected temperature.
        /// </value>
        [LocalizedLabel("Fields_ReflectedTemperature")]
        [Temperature]
        public double ReflectedTemperature
        {
            get { if (!this.reflectedTemperature.HasValue) { this.reflectedTemperature = ir == null ? 0 : ir.ThermalParameters.ReflectedTemperature; } return this.reflectedTemperature.Value; }
            set { this.reflectedTemperature = value; }
        }

        /// <summary>
        /// Gets the atmospheric temperature.
        /// </summary>
        /// <value>
        /// The atmospheric temperature.
        /// </value>
        [LocalizedLabel("Fields_AtmosphericTemperature")]
        [Temperature]
        public double AtmosphericTemperature
        {
            get { if (!this.atmosphericTemperature.HasValue) { this.atmosphericTemperature = ir == null ? 0 : ir.ThermalParameters.AtmosphericTemperature; } return this.atmosphericTemperature.Value; }
            set { this.atmosphericTemperature = value; }
        }

        /// <summary>
        /// Gets the atmospheric transmission.
        /// </summary>
        /// <value>
        /// The atmospheric transmission.
        /// </value>
        [LocalizedLabel("Fields_AtmosphericTransmission")]
        public double AtmosphericTransmission
        {
            get { if (!this.atmosphericTransmission.HasValue) { this.atmosphericTransmission = ir == null ? 0 : ir.ThermalParameters.Transmission; } return this.atmosphericTransmission.Value; }
            set { this.atmosphericTransmission = value; }
        }

        /// <summary>
        /// Gets the external optics temperature.
        /// </summary>
        /// <value>
        /// The external optics temperature.
        /// </value>
        [Temperature]
        [LocalizedLabel("Editing_Info_ExternalOpticsTemp")]
        public double ExternalOpticsTemperature
        {
            get { if (!this.externalOpticsTemperature.HasValue) { this.externalOpticsTemperature = ir == null ? 0 : ir.ThermalParameters.ExternalOpticsTemperature; } return this.externalOpticsTemperature.Value; }
            set { this.externalOpticsTemperature = value; }
        }

        /// <summary>
        /// Gets the external optics temperature.
        /// </summary>
        /// <value>
        /// The external optics temperature.
        /// </value>
        [Temperature]
        [LocalizedLabel("Editing_Info_ExternalOpticsTemp")]
        [HideInEditor]
        [JsonIgnore]
        [Fwr]
        public double extopttemp
        {
            // Alias of ExternalOpticsTemperature.
            get { return ExternalOpticsTemperature; }
            set { ExternalOpticsTemperature = value; }
        }
        /// <summary>
        /// Gets the external optics transmission.
        /// </summary>
        /// <value>
        /// The external optics transmission.
        /// </value>
        [Format("{0:0.00}")]
        [LocalizedLabel("Editing_Info_ExternalOpticsTransmission")]
        public double ExternalOpticsTransmission
        {
            get { if (!this.externalOpticsTransmission.HasValue) { this.externalOpticsTransmission = ir == null ? 0 : ir.ThermalParameters.ExternalOpticsTransmission; } return this.externalOpticsTransmission.Value; }
            set { this.externalOpticsTransmission = value; }
        }

        /// <summary>
        /// Gets the external optics transmission.
        /// </summary>
        /// <value>
        /// The external optics transmission.
        /// </value>
        [HideInEditor]
        [JsonIgnore]
        [Fwr]
        [LocalizedLabel("Editing_Info_ExternalOpticsTransmission")]
        public double extopttrans
        {
            // Alias of ExternalOpticsTransmission.
            get { return ExternalOpticsTransmission; }
            set { ExternalOpticsTransmission = value; }
        }

        /// <summary>
        /// Gets the relative humidity.
        /// </summary>
        /// <value>
        /// The relative humidity.
        /// </value>
        [Format("{0:P0}")]
        [LocalizedLabel("Editing_Info_RelativeHumidity")]
        public double RelativeHumidity
        {
            // This is stored as a fraction. Format "P0" multiplies by 100, so 0.456 is shown as
            // "46%" under en-US.
            get { if (!this.relativeHumidity.HasValue) { this.relativeHumidity = ir == null ? 0 : ir.ThermalParameters.RelativeHumidity; } return this.relativeHumidity.Value; }
            set { this.relativeHumidity = value; }
        }

        /// <summary>
        /// Gets the text annotations.
        /// </summary>
        /// <value>
        /// The text annotations.
        /// </value>
        [LocalizedLabel("Addin_Tables_TextAnnotation", "Addin_Tables_TextAnnotations")]
        [TextAnnotation]
        [TextIndexed]
        public List<TextAnnotation> TextAnnotations
        {
            // Annotations are built once and cached. Dispose does not walk this list.
            get { if (textAnnotations == null) { textAnnotations = ir == null ? new List<TextAnnotation>() : TextAnnotation.CreateAll(this, ir); } return textAnnotations; }
        }

        /// <summary>
        /// Gets or sets ImageNumber
        /// </summary>
        [LocalizedLabel("Fields_ImageNumber")]
        public int ImageNumber
        {
            get
            {
                return imageNumber;
            }

            set
            {
                if (imageNumber == value)
                {
                    return;
                }

                imageNumber = value;
            }
        }

        /// <summary>
        /// Gets the pixel height.
        /// </summary>
        /// <value>
        /// The pixel height.
        /// </value>
        [LocalizedLabel("Fields_PixelHeight")]
        public int PixelHeight
        {
            get { if (!this.pixelHeight.HasValue) { this.pixelHeight = ir == null ? 0 : ir.Height; } return this.pixelHeight.Value; }
            set
            {
                // The comparison lifts value to int?, so before the first read a set still stores
                // the value even if it equals the image height.
                if (this.pixelHeight == value)
                {
                    return;
                }

                this.pixelHeight = value;
            }
        }

        /// <summary>
        /// Gets the pixel width.
        /// </summary>
        /// <value>
        /// The pixel width.
        /// </value>
        [LocalizedLabel("Fields_PixelWidth")]
        public int PixelWidth
        {
            get { if (!this.pixelWidth.HasValue) { this.pixelWidth = ir == null ? 0 : ir.Width; } return this.pixelWidth.Value; }
            set
            {
                // Before the first read the cached field is null, so any set is stored.
                if (this.pixelWidth == value)
                {
                    return;
                }

                this.pixelWidth = value;
            }
        }

        /// <summary>
        /// Gets the field of view.
        /// </summary>
        /// <value>
        /// The field of view.
        /// </value>
        [LocalizedLabel("Fields_FieldOfView")]
        [Format("{0:0.00}")]
        public double FieldOfView
        {
            // Without an image the field of view reads 0.5.
            get { if (!this.fieldOfView.HasValue) { this.fieldOfView = ir == null ? 0.5 : ir.CameraInformation.Fov; } return this.fieldOfView.Value; }
            set { this.fieldOfView = value; }
        }

        /// <summary>
        /// Gets the page number of the current image.
        /// </summary>
        [LocalizedLabel("Fields_PageNumber")]
        public int PageNumber
        {
            // The page number reads -1 until a page is assigned.
            get { if (!pageNumber.HasValue) pageNumber = -1; return pageNumber.Value; }
            set { pageNumber = value; }
        }

        /// <summary>
        /// Gets the text index.
        /// </summary>
        /// <value>
        /// The text index.
        /// </value>
        [JsonIgnore]
        [HideInEditor]
        public string TextIndex { get { return this.Title; } }

        /// <summary>
        /// Gets the title index.
        /// </summary>
        /// <value>
        /// The title index.
        /// </value>
        [JsonIgnore]
        [HideInEditor]
        public string TitleIndex { get { return this.Title; } }

        /// <summary>
        /// The short aliases below read and write through the full properties, so both names share
        /// one cached field. JsonIgnore keeps each value serialised once, under the full name.
        /// </summary>
        [Temperature]
        [LocalizedLabel("Fields_MinTemperature")]
        [HideInEditor]
        [JsonIgnore]
        [Fwr]
        public double min { get { return this.MinTemperature; } set { this.MinTemperature = value; } }

        [JsonIgnore]
        [LocalizedLabel("Fields_FieldOfView")]
        [HideInEditor]
        [Fwr]
        public double fov { get { return this.FieldOfView; } set { this.FieldOfView = value; } }

        [HideInEditor]
        [LocalizedLabel("Fields_MaxTemperature")]
        [JsonIgnore]
        [Fwr]
        [Temperature]
        public double max { get { return this.MaxTemperature; } set { this.MaxTemperature = value; } }

        [LocalizedLabel("Fields_PixelWidth")]
        [HideInEditor]
        [JsonIgnore]
        [Fwr]
        public int width { get { return this.PixelWidth; } set { this.PixelWidth = value; } }

        [HideInEditor]
        [LocalizedLabel("Fields_PixelHeight")]
        [JsonIgnore]
        [Fwr]
        public int height { get { return this.PixelHeight; } set { this.PixelHeight = value; } }

        [Format("{0:0.00}")]
        [HideInEditor]
        [LocalizedLabel("Fields_ObjectEmissivity")]
        [JsonIgnore]
        [Fwr]
        public double emiss { get { return this.Emissivity; } set { this.Emissivity = value; } }

        [Fwr]
        [LocalizedLabel("Fields_ObjectDistance")]
        [JsonIgnore]
        [Distance]
        [HideInEditor]
        public double dist { get { return this.Distance; } set { this.Distance = value; } }

        [Fwr]
        [Temperature]
        [HideInEditor]
        [LocalizedLabel("Fields_ReflectedTemperature")]
        [JsonIgnore]
        public double refl { get { return this.ReflectedTemperature; } set { this.ReflectedTemperature = value; } }

        [JsonIgnore]
        [HideInEditor]
        [Fwr]
        [LocalizedLabel("Editing_Info_RelativeHumidity")]
        [Format("{0:P0}")]
        public double humid { get { return this.RelativeHumidity; } set { this.RelativeHumidity = value; } }

        [HideInEditor]
        [Fwr]
        [LocalizedLabel("Common_ReferenceTemperature")]
        [Temperature]
        [JsonIgnore]
        public double @ref { get { return this.ReferenceTemperature; } set { this.ReferenceTemperature = value; } }

        [Temperature]
        [LocalizedLabel("Fields_AtmosphericTemperature")]
        [Fwr]
        [JsonIgnore]
        [HideInEditor]
        public double atmtemp { get { return this.AtmosphericTemperature; } set { this.AtmosphericTemperature = value; } }

        /// <summary>
        /// Templates use this alias to reach the image object itself. It is excluded from JSON
        /// because it points back to its owner, and the setter ignores what it is given.
        /// </summary>
        [HideInEditor]
        [LocalizedLabel("Fields_ThermalImage")]
        [Fwr]
        [JsonIgnore]
        public IR image { get { return this; } set { } }

        /// <summary>
        /// A new list is built on each access, but it holds the same cached Line instances as
        /// Lines.
        /// </summary>
        [HideInEditor]
        [JsonIgnore]
        List<IProfileLineData> IProfileData.Lines => Lines.Cast<IProfileLineData>().ToList();

        /// <summary>
        /// Gets the scale minimum
        /// </summary>
        [HideInEditor]
        [LocalizedLabel("Fields_ScaleMinimum")]
        [Temperature]
        public double ScaleMinimum
        {
            // Without an image the scale minimum reads -50. The value is kept apart from the
            // camera range minimum.
            get { if (!scaleMinimum.HasValue) scaleMinimum = ir == null ? -50 : ir.Scale.Range.Minimum; return scaleMinimum.Value; }
            set { scaleMinimum = value; }
        }

        /// <summary>
        /// Gets the scale maximum.
        /// </summary>
        [HideInEditor]
        [LocalizedLabel("Fields_ScaleMaximum")]
        [Temperature]
        public double ScaleMaximum
        {
            // Without an image the scale maximum reads 200.
            get { if (!scaleMaximum.HasValue) scaleMaximum = ir == null ? 200 : ir.Scale.Range.Maximum; return scaleMaximum.Value; }
            set { scaleMaximum = value; }
        }

        /// <summary>
        /// Profile charts read the same cached scale values as the report fields, so a value set
        /// here affects both.
        /// </summary>
        double IProfileData.ScaleMinimum => ScaleMinimum;

        double IProfileData.ScaleMaximum => ScaleMaximum;

        /// <summary>
        /// Charts get the enum, not the display text, so a custom TemperatureUnit string does not
        /// reach them.
        /// </summary>
        TemperatureUnit IProfileData.TemperatureUnit => TemperatureUnitEnum;
    }
}
