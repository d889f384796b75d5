using Valvobex.Atlas.Image;
using System.Collections.ObjectModel;

namespace Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections
{
    /// <summary>
    /// The factory maps this attribute to ThermalImageFile when it registers the section.
    /// </summary>
    [ValidForThermalImageFile]
    public class ExternalSensorsSectionViewModel : InfoSectionViewModel
    {
        public ExternalSensorsSectionViewModel(ImageInfoPanelViewModel infoPanelViewModel) : base(infoPanelViewModel)
        {
        }

        public override bool GetShouldBeShown()
        {
            // Hidden when there is no collection and when the collection is empty.
            return HasReadings;
        }

        public bool HasReadings
        {
            get
            {
                return Readings != null && Readings.Count > 0;
            }
        }

        public ObservableCollection<ExternalSensorViewModel> Readings
        {
            get
            {
                // The collection is fetched once and cached. While it is still null, which happens
                // when the image view model is not thermal, each read checks again.
                if (readings == null)
                {
                    var thermalViewModel = InfoPanelViewModel.ImageViewModel as ThermalImageViewModel;
                    if (thermalViewModel != null)
                        readings = thermalViewModel.ExternalSensorViewModels;
                }
                return readings;
            }
        }

        /// <summary>
        /// Gets the default order for the external sensors information section.
        /// </summary>
        /// <returns>The default section order for the external sensors information section.</returns>
        protected override int GetDefaultOrder()
        {
            return ExternalSensorsSectionDefaultOrder;
        }

        /// <summary>
        /// Release adapter's resources.
        /// </summary>
        public override void Release()
        {
            // Only the cached reference is dropped; the collection and its items belong to the
            // thermal image view model.
            if (readings != null)
                readings = null;
            base.Release();
        }

        private ObservableCollection<ExternalSensorViewModel> readings;

        /// <summary>
        /// Indicates the default order of the external sensors section in the info panel.
        /// </summary>
        public const int ExternalSensorsSectionDefaultOrder = 4;
    }
}
