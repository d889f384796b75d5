using System.ComponentModel;
using System.Xml.Linq;
using Valvobex.Cronos.IR.Formats;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Holds information about the camera that captured the image.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class CameraInformation
    {
        private double? _fov;
        private readonly IrsdkWrapper _irsdk;
        private XElement _metaData;
        private bool _fetchData = true;

        internal CameraInformation(IrsdkWrapper image)
        {
            _irsdk = image;
        }

        /// <summary>
        /// Gets <c>ThermalCameraModel</c> the camera. String is terminated to max 32 chars.
        /// </summary>
        public string Model
        {
            get
            {
                FetchCameraInfo();
                // Throws NullReferenceException if the attribute is missing.
                return _metaData.Attribute(XNames.ModelAttributeXName).Value;
            }
        }

        /// <summary>
        /// Gets the serial number of the camera. String is terminated to max 32 chars.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                FetchCameraInfo(); 
                return _metaData.Attribute(XNames.SNAttributeXName).Value;
            }
        }

        /// <summary>
        /// Gets the lens type and optics of the camera.
        /// </summary>
        public string Lens
        {
            get
            {
                // Unlike the other members, Lens re-reads metadata every call and replaces the
                // cache.
                _metaData = _irsdk.Frame.MetaData();
                return _metaData.Attribute(XNames.LensAttributeXName).Value;
            }
        }

        /// <summary>
        /// Gets the filter(s) used for the camera.
        /// </summary>
        public string Filter
        {
            get
            {
                FetchCameraInfo();
                return _metaData.Attribute(XNames.FilterAttributeXName).Value;
            }
        }

        /// <summary>
        /// Gets the temperature range for the camera.
        /// </summary>
        public Range<double> Range
        {
            get
            {
                return new Range<double>(RangeMin, RangeMax);
            }
        }

        double RangeMin
        {
            get
            {
                FetchCameraInfo();
                // The explicit XAttribute cast throws when the attribute is missing and
                // FormatException when it is not numeric.
                return (double)_metaData.Attribute(XNames.RangeMinAttributeXName);
            }
        }

        double RangeMax
        {
            get
            {
                FetchCameraInfo();
                return (double)_metaData.Attribute(XNames.RangeMaxAttributeXName);
            }
        }

        void FetchCameraInfo()
        {
            if (_fetchData)
            {
                // The flag is cleared only after a successful fetch, so a failing fetch is tried
                // again on the next access.
                _metaData = _irsdk.Frame.MetaData();
                _fetchData = false;
            }
        }

        internal double FrameRate
        {
            get
            {
                FetchCameraInfo();
                return (double)_metaData.Attribute(XNames.FrameRateAttributeXName);
            }
        }

        /// <summary>
        /// Gets The field of view (FOV) if provided, else -1.0
        /// </summary>
        public double Fov
        {
            get
            {
                // -1 marks an absent or invalid field of view.
                var returnValue = -1.0;
                var fov = _irsdk.Format.Frame as IFov;

                if (fov != null && fov.IsValid)
                {
                    returnValue = fov.Fov;
                }

                // The getter always overwrites any value given to the internal setter.
                _fov = returnValue;

                return _fov.Value;
            }
            internal set
            {
                _fov = value;
            }
        }
    }
}
