namespace Valvobex.Atlas.DocXEngine.ProxyObjects
{
    using Newtonsoft.Json;
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using Valvobex.Atlas.Image;
    using Valvobex.Atlas.Image.Helpers;
    using Valvobex.Atlas.DocXEngine.ProxyObjects.Exif;
    using Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces;
    using Valvobex.Atlas.DocXEngine.ProxyObjects.Utils;
    using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;

    /// <summary>
    /// Proxy object for a photograph
    /// plus Interfaces for the set of Photos added by either be a copy function or a search for EXIF data.
    /// IProxyWithGPS IProxyWithPixelSize IWithImageNumber IWithPageNumber IImageFileInfo
    /// </summary>
    public class Photo : CachedLabelsProxyObject, IProxyWithGps, IImageFileInfo, IProxyWithPixelSize, IWithImageNumber, IWithPageNumber
    {
        /// <summary>
        /// Backing store for PageNumber
        /// </summary>
        private int? pageNumber;
        private string imageDate;
        private string time;
        private DateTime? dateTime;
        private string fileName;
        private string path;
        private string title;
        private string description;
        private string _gps;

        /// <summary>
        /// Backing store for HasGps
        /// </summary>
        private bool? hasGps;
        private string gpsForSearch;
        private int imageNumber;
        private string longitude;
        private double? _lon;
        private string latitude;
        private double? _lat;
        private int pixelHeight;
        private int pixelWidth;

        private string cameraFilter;
        private string cameraType;
        private string serialNumber;
        private string cameraLens;
        private FileInfo fileInfo;
        private AltMetaInfo metaInfo;

        /// <summary>
        /// Initializes a new instance of the Photo class.
        /// Parameterless constructor for serialization/deserialization
        /// </summary>
        public Photo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Photo class.
        /// This is the main constructor for Photos
        /// </summary>
        /// <param name="fileInfo">FileInfo for where this photo is or will be located
        /// <para>
        /// File does not need to exist or where the photo will be inserted into the document.
        /// if the image's capture date is unknown, the last modified time of this file is used instead.
        /// </para>
        /// </param>
        /// <param name="image">Photo</param>
        public Photo(FileInfo fileInfo, Image image)
        {
            // fileInfo must be non-null when the image carries AltMetaInfo.UnknownDate, because
            // its LastWriteTime replaces that marker. A capture date with no value at all is left
            // for the getters' fallbacks.
            this.fileInfo = fileInfo;
            metaInfo = AltMetaInfo.Create(image);
            if (metaInfo.DateTimeOriginal.HasValue && metaInfo.DateTimeOriginal == AltMetaInfo.UnknownDate)
            {
                metaInfo.DateTimeOriginal = fileInfo.LastWriteTime;
            }
        }

        /// <summary>
        /// Copies an image to a Photo
        /// </summary>
        /// <param name="thermalImage">Image to copy from</param>
        /// <returns>Equivalent Photo</returns>
        public static Photo CopyFromIR(ThermalImageFile thermalImage)
        {
            // The resulting Photo has no fileInfo or metaInfo, so every property not copied here
            // uses its empty fallback: Title becomes NoValue, lat and lon 0, PixelWidth,
            // PixelHeight and ImageNumber 0.
            IR ir = new IR(thermalImage);
            // Initializers run in listed order. Note writes the same field as Description and
            // comes later, so ir.Note is the description that remains.
            return new Photo()
            {
                DateTime = ir.DateTime,
                Description = ir.Description,
                DistanceUnit = ir.DistanceUnit,
                DistanceUnitEnum = ir.DistanceUnitEnum,
                FileName = ir.FileName,
                HasGps = ir.HasGps,
                Gps = ir.Gps,
                GpsForSearch = ir.GpsForSearch,
                ImageDate = ir.ImageDate,
                Latitude = ir.Latitude,
                Longitude = ir.Longitude,
                Note = ir.Note,
                Path = ir.Path,
                TemperatureUnit = ir.TemperatureUnit,
                TemperatureUnitEnum = ir.TemperatureUnitEnum,
                Time = ir.Time,
                CameraLens = ir.CameraLens,
                CameraType = ir.CameraType,
                SerialNumber = ir.SerialNumber,
                CameraFilter = ir.CameraFilter,
                PageNumber = ir.PageNumber,
            };
        }

        /// <summary>
        /// Cleans up and releases underlying image as necessary
        /// </summary>
        public override void Dispose()
        {
            // After this, FileName, Path and Title not yet read fall back to NoValue; values
            // already read, and those taken from metaInfo, are unaffected.
            base.Dispose();

            fileInfo = null;
        }

        /// <summary>
        /// Gets or sets the page number in the document
        /// </summary>
        [LocalizedLabel("Fields_PageNumber")]
        public int PageNumber
        {
            get
            {
                if (pageNumber == null)
                {
                    // -1 marks a photo not yet placed on a page; the first read stores it, so it
                    // stays -1 until set.
                    pageNumber = -1;
                }

                return pageNumber.Value;
            }

            set
            {
                pageNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets image date
        /// </summary>
        [LocalizedLabel("Fields_ImageDate")]
        public string ImageDate
        {
            get
            {
                if (imageDate == null)
                {
                    // Fallback order: metadata capture date, then file creation time, then a value
                    // set through DateTime, then DateTime.MinValue. A set DateTime is used only
                    // when there is neither a metadata date nor fileInfo. This step uses creation
                    // time, while the constructor fills an unknown capture date with last write
                    // time.
                    if (metaInfo != null && metaInfo.DateTimeOriginal != null)
                    {
                        // Formatted in the current culture at first read and cached; a later
                        // culture change or a later DateTime set does not update it.
                        imageDate = metaInfo.DateTimeOriginal.Value.ToShortDateString();
                    }
                    else if (fileInfo != null)
                    {
                        imageDate = fileInfo.CreationTime.ToShortDateString();
                    }
                    else if (dateTime != null)
                    {
                        imageDate = dateTime.Value.ToShortDateString();
                    }
                    else
                    {
                        imageDate = DateTime.MinValue.ToShortDateString();
                    }
                }

                return imageDate;
            }

            set
            {
                imageDate = value;
            }
        }

        /// <summary>
        /// Gets or sets image time
        /// </summary>
        [LocalizedLabel("Fields_ImageTime")]
        public string Time
        {
            get
            {
                if (time == null)
                {
                    if (metaInfo != null && metaInfo.DateTimeOriginal != null)
                    {
                        // Same source order and caching as ImageDate, formatted with
                        // ToShortTimeString.
                        time = metaInfo.DateTimeOriginal.Value.ToShortTimeString();
                    }
                    else if (fileInfo != null)
                    {
                        time = fileInfo.CreationTime.ToShortTimeString();
                    }
                    else if (dateTime != null)
                    {
                        time = dateTime.Value.ToShortTimeString();
                    }
                    else
                    {
                        time = DateTime.MinValue.ToShortTimeString();
                    }
                }

                return time;
            }

            set
            {
                time = value;
            }
        }

        /// <summary>
        /// Gets or sets startup date
        /// </summary>
        [LocalizedLabel("Fields_ImageDateAndTime")]
        public DateTime DateTime
        {
            get
            {
                // Same source order as ImageDate, minus the set-value step, since this field is
                // that value. DateTime.MinValue means no source had a date.
                if (dateTime == null)
                {
                    if (metaInfo != null && metaInfo.DateTimeOriginal != null)
                    {
                        dateTime = metaInfo.DateTimeOriginal.Value;
                    }
                    else if (fileInfo != null)
                    {
                        dateTime = fileInfo.CreationTime;
                    }
                    else
                    {
                        dateTime = DateTime.MinValue;
                    }
                }

                return dateTime.Value;
            }

            set
            {
                dateTime = value;
            }
        }

        #region IImageFileInfo

        /// <summary>
        /// Gets or sets FileName of the photo.
        /// </summary>
        [LocalizedLabel("Fields_FileName")]
        public string FileName
        {
            get
            {
                if (fileName == null)
                {
                    // NoValue when there is no fileInfo; fixed at first read, including after
                    // Dispose.
                    fileName = fileInfo == null ? NoValue : fileInfo.Name;
                }

                return fileName;
            }

            set
            {
                fileName = value;
            }
        }
        /// <summary>
        /// Gets or sets Path of the photo.
        /// <para>Directory in the file system containing the photo</para>
        /// </summary>
        [LocalizedLabel("Fields_ImagePath")]
        public string Path
        {
            get
            {
                if (path == null)
                {
                    // The full path of the containing directory, not of the file.
                    path = fileInfo == null ? NoValue : fileInfo.Directory.FullName;
                }

                return path;
            }
            set
            {
                path = value;
            }
        }


        /// <summary>
        /// Gets or sets title of the photo.
        /// </summary>
        [LocalizedLabel("Fields_ImageTitle")]
        public string Title
        {
            get
            {
                if (title == null)
                {
                    // Reads the file's EXIF tags at first access; a missing or unreadable file
                    // leaves the title built from the file name.
                    if (fileInfo == null)
                        title = NoValue;
                    else
                        title = ProxyFileHelpers.GetTitleFromFilePath(fileInfo.FullName, true);
                }

                return title;
            }
            set
            {
                title = value;
            }
        }

        /// <summary>
        /// Gets or sets the description of the image
        /// </summary>
        [LocalizedLabel("Fields_Note")]
        public string Note
        {
            get
            {
                // Note and Description share one backing field, so setting either changes both.
                return Description;
            }
            set
            {
                Description = value;
            }
        }

        /// <summary>
        /// Gets or sets description of the photo.
        /// </summary>
        [LocalizedLabel("Fields_Note")]
        [HideInEditor]
        public string Description
        {
            get
            {
                if (description == null)
                {
                    // Empty string rather than NoValue when there is no metadata.
                    description = metaInfo == null ? string.Empty : metaInfo.ImageDescription;
                }

                return description;
            }
            set
            {
                description = value;
            }
        }
        #endregion

        #region IProxyWithGPS
        /// <summary>
        /// Gets or sets Gps associated with the photo
        /// </summary>
        [LocalizedLabel("Fields_GpsCoordinates")]
        public string Gps
        {
            get
            {
                if (_gps == null)
                {
                    // Built from Latitude and Longitude at first read and cached, so setting them
                    // afterwards does not change Gps. With no coordinates both parts are empty,
                    // giving a single space " ".
                    _gps = Latitude + " " + Longitude;
                }

                return _gps;
            }

            set
            {
                _gps = value;
            }
        }

        /// <summary>
        /// Gets or sets Gps associated with the photo
        /// </summary>
        /// <see cref="InsertTextToken "/>
        /// <see cref="IProxyWithGps.Gps"/>
        [LocalizedLabel("Fields_GpsCoordinates")]
        [JsonIgnore]
        [HideInEditor]
        [Fwr]
        public string gps
        {
            get
            {
                return Gps;
            }

            set
            {
                Gps = value;
            }
        }

        /// <summary>
        /// Gets or sets a boolean value indicating whether the proxy has GPS data.
        /// </summary>
        /// <see cref="IProxyWithGps.HasGps"/>
        public bool HasGps
        {
            get
            {
                if (hasGps == null)
                {
                    // True only when both coordinates exist in metadata, the same condition under
                    // which Latitude, Longitude and GpsForSearch are non-empty.
                    hasGps = metaInfo != null && metaInfo.Latitude != null && metaInfo.Longitude != null;
                }

                return hasGps.Value;
            }
            set
            {
                hasGps = value;
            }
        }

        /// <summary>
        /// Gets or sets GpsForSearch of the photo.
        /// </summary>
        [LocalizedLabel("Fields_GpsCoordinatesSearch")]
        public string GpsForSearch
        {
            get
            {
                if (gpsForSearch == null)
                {
                    // Invariant culture keeps a point as the decimal separator, so the comma only
                    // splits the pair, e.g. "51.5,-0.12".
                    if (metaInfo == null || metaInfo.Latitude == null || metaInfo.Longitude == null)
                        gpsForSearch = string.Empty;
                    else
                        gpsForSearch = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1}", metaInfo.Latitude.Value, metaInfo.Longitude.Value);
                }

                return gpsForSearch;
            }

            set
            {
                gpsForSearch = value;
            }
        }

        /// <summary>
        /// Gets or sets ImageNumber in the document.
        /// </summary>
        [LocalizedLabel("Fields_ImageNumber")]
        public int ImageNumber
        {
            get
            {
                // Nothing in this class assigns it; 0 until a caller sets it.
                return imageNumber;
            }

            set
            {
                if (imageNumber == value)
                    return;

                imageNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets Longitude of the photo.
        /// </summary>
        [LocalizedLabel("Fields_GpsLongitude")]
        public string Longitude
        {
            get
            {
                if (longitude == null)
                {
                    // Degrees-minutes-seconds text in the current culture; empty unless both
                    // coordinates exist.
                    longitude = metaInfo == null || metaInfo.Latitude == null || metaInfo.Longitude == null ? string.Empty : DecimalCoordinatesHelper.GetDMS(metaInfo.Longitude.Value, CoordinateType.Longitude, System.Globalization.CultureInfo.CurrentCulture);
                }

                return longitude;
            }
            set
            {
                longitude = value;
            }
        }
        /// <summary>
        /// Gets or sets Longitude of the photo.
        /// </summary>
        [HideInEditor]
        [LocalizedLabel("Fields_GpsLongitude")]
        [JsonIgnore]
        [Fwr]
        public double lon
        {
            get
            {
                if (_lon == null)
                {
                    // Needs only the longitude, unlike the string form. 0 also stands for missing,
                    // which cannot be told apart from a real 0°; check HasGps.
                    _lon = metaInfo == null || metaInfo.Longitude == null ? 0 : (double)metaInfo.Longitude.Value;
                }

                return _lon.Value;
            }
            set
            {
                _lon = value;
            }
        }

        /// <summary>
        /// Gets or sets Latitude of the photo.
        /// </summary>
        [LocalizedLabel("Fields_GpsLatitude")]
        public string Latitude
        {
            get
            {
                if (latitude == null)
                {
                    latitude = metaInfo == null || metaInfo.Latitude == null || metaInfo.Longitude == null ? string.Empty : DecimalCoordinatesHelper.GetDMS(metaInfo.Latitude.Value, CoordinateType.Latitude, System.Globalization.CultureInfo.CurrentCulture);
                }

                return latitude;
            }
            set
            {
                latitude = value;
            }
        }
        /// <summary>
        /// Gets or sets Latitude of the photo.
        /// </summary>
        [HideInEditor]
        [LocalizedLabel("Fields_GpsLatitude")]
        [JsonIgnore]
        [Fwr]
        public double lat
        {
            get
            {
                if (_lat == null)
                {
                    // Needs only the latitude. 0 also stands for missing, so check HasGps before
                    // trusting a 0.
                    _lat = metaInfo == null || metaInfo.Latitude == null ? 0 : (double)metaInfo.Latitude.Value;
                }

                return _lat.Value;
            }
            set
            {
                _lat = value;
            }
        }
        #endregion

        #region IProxyWithPixelSize
        /// <summary>
        /// Gets or sets PixelHeight of the photo.
        /// </summary>
        [LocalizedLabel("Fields_PixelHeight")]
        public int PixelHeight
        {
            get
            {
                // Not read from the image or metadata here; stays 0 until a caller sets it.
                return pixelHeight;
            }
            set
            {
                if (pixelHeight == value)
                    return;

                pixelHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets PixelWidth of the photo.
        /// </summary>
        [LocalizedLabel("Fields_PixelWidth")]
        public int PixelWidth
        {
            get
            {
                // Not read from the image or metadata here; stays 0 until a caller sets it.
                return pixelWidth;
            }
            set
            {
                if (pixelWidth == value)
                    return;

                pixelWidth = value;
            }
        }
        #endregion
        #region Camera Info
        /// <summary>
        /// Gets or sets CameraFilter of the photo.
        /// </summary>
        [LocalizedLabel("Fields_ImageCameraFilter")]
        public string CameraFilter
        {
            get
            {
                if (cameraFilter == null)
                {
                    // Fixed text, not looked up by key; cached on first read.
                    cameraFilter = "No Info";
                }

                return cameraFilter;
            }

            set
            {
                cameraFilter = value;
            }
        }

        /// <summary>
        /// Gets or sets CameraType of the photo.
        /// </summary>
        [LocalizedLabel("Fields_ImageCameraModel")]
        public string CameraType
        {
            get
            {
                if (cameraType == null)
                {
                    // Looked up once and cached, so a later language change does not alter this
                    // default.
                    cameraType = LocText.GetString("Fields_NoInformation");
                }

                return cameraType;
            }

            set
            {
                cameraType = value;
            }
        }

        /// <summary>
        /// Gets or sets SerialNumber of the photo.
        /// </summary>
        [LocalizedLabel("Fields_ImageCameraSerialNumber")]
        public string SerialNumber
        {
            get
            {
                if (serialNumber == null)
                {
                    serialNumber = LocText.GetString("Fields_NoInformation");
                }

                return serialNumber;
            }

            set
            {
                serialNumber = value;
            }
        }


        /// <summary>
        /// Gets or sets CameraLens of the photo.
        /// </summary>
        [LocalizedLabel("Fields_ImageCameraLens")]
        public string CameraLens
        {
            get
            {
                if (cameraLens == null)
                {
                    cameraLens = LocText.GetString("Fields_NoInformation");
                }

                return cameraLens;
            }

            set
            {
                cameraLens = value;
            }
        }
        #endregion


        /// <summary>
        /// Gets TextIndex of the object.
        /// <para>Filename is used as the name for the photo interface</para>
        /// </summary>
        [JsonIgnore]
        [HideInEditor]
        public string TextIndex
        {
            get
            {
                // Same as FileName, so NoValue for a photo with no file unless FileName was set.
                return FileName;
            }
        }
    }
}
