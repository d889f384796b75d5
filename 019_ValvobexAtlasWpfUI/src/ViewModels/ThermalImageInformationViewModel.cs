using System;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Localization;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// Encapsulates information about a thermal image.
    /// </summary>
    internal class ThermalImageInformationViewModel : RaiseHasChangesViewModel<ThermalImageViewModel, ThermalImage>
    {
        /// <summary>
        /// Constructs a ThermalImageInformationViewModel
        /// </summary>
        /// <param name="thermalImageViewModel"></param>
        public ThermalImageInformationViewModel(ThermalImageViewModel thermalImageViewModel)
            : base(thermalImageViewModel)
        {            
        }

        /// <summary>
        /// Gets the camera model.
        /// </summary>
        public string CameraModel
        {
            get
            {
                // Every getter checks IsImageValid first and returns an empty or zero value for an
                // invalid image.
                if (!IsImageValid) return string.Empty;
                // Unlike the getters below, there is no null check on the image here.
                return GetImage().CameraInformation.Model;
            }
        }

        /// <summary>
        /// Gets the camera serial number.
        /// </summary>
        public string CameraSerialNumber
        {
            get
            {
                if (!IsImageValid) return string.Empty;
                return GetImage().CameraInformation.SerialNumber;
            }
        }

        /// <summary>
        /// Gets the camera lens.
        /// </summary>
        public string CameraLens
        {
            get
            {
                if (!IsImageValid) return string.Empty;
                return GetImage().CameraInformation.Lens;
            }
        }

        /// <summary>
        /// Gets the picture resolution.
        /// </summary>
        public string Resolution
        {
            get
            {
                if (!IsImageValid) return string.Empty;
                var image = GetImage();
                return image != null ? String.Format("{0} x {1}", image.Width, image.Height) : String.Empty;
            }
        }

        /// <summary>
        /// Gets the minimum temperature value.
        /// </summary>
        public double Minimum
        {
            get
            {
                if (!IsImageValid) return 0;
                var image = GetImage();
                // Shown in the image's own temperature unit; a null image gives 0, which cannot be
                // told apart from a real 0.
                return image != null ? image.Statistics.Min.Value : 0;
            }
        }

        /// <summary>
        /// Gets the maximum temperature value.
        /// </summary>
        public double Maximum
        {
            get
            {
                if (!IsImageValid) return 0;
                var image = GetImage();
                return image != null ? image.Statistics.Max.Value : 0;
            }
        }

        /// <summary>
        /// Gets the average temperature value.
        /// </summary>
        public double Average
        {
            get
            {
                if (!IsImageValid) return 0;
                var image = GetImage();
                return image != null ? image.Statistics.Average.Value : 0;
            }
        }

        /// <summary>
        /// Gets the camera temperature range.
        /// </summary>
        public string Range
        {
            get
            {
                if (!IsImageValid) return string.Empty;
                var image = GetImage();
                if (image != null)
                {
                    var rangeText = AtlasLocalization.Editing_Info_ImageRangeFormat;
                    // Both ends are rounded to whole degrees before formatting. For example,
                    // -20.4..120.6 becomes -20 and 121, followed by the unit string.
                    return String.Format(rangeText, (int)Math.Round(image.CameraInformation.Range.Minimum), (int)Math.Round(image.CameraInformation.Range.Maximum)) + " " + ImageViewModel.TemperatureUnitString;
                }
                return string.Empty;
            }
        }


        /// <summary>
        /// Gets the image file information;
        /// </summary>
        public ImageFileInformationViewModel FileInformation
        {
            get
            {
                // Created on first read and owned by this instance, which releases it in Release.
                if (fileInformation == null)
                    fileInformation = new ImageFileInformationViewModel(ImageViewModel);
                return fileInformation;
            }
        }

        /// <summary>
        /// Release this instances resources.
        /// </summary>
        public override void Release()
        {
            if (fileInformation != null)
            {
                // Release the child before the base, while ImageViewModel is still reachable.
                fileInformation.Release();
                fileInformation = null;
            }
            base.Release();
        }

        private ImageFileInformationViewModel fileInformation;
    }

}
