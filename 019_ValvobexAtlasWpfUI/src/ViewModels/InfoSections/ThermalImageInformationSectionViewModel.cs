using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections
{
    /// <summary>
    /// Valid for ThermalImage, not only for ThermalImageFile like the sections around it.
    /// </summary>
    [ValidForThermalImage]
    public class ThermalImageInformationSectionViewModel : InfoSectionViewModel
    {
        public ThermalImageInformationSectionViewModel(ImageInfoPanelViewModel infoPanelViewModel) : base(infoPanelViewModel)
        {
        }

        /// <summary>
        /// Gets the default order for the image information section.
        /// </summary>
        /// <returns>The default section order for the image information section.</returns>
        protected override int GetDefaultOrder()
        {
            return ImageInformationSectionDefaultOrder;
        }

        /// <summary>
        /// Gets the info panel's image information view model.
        /// </summary>
        public  Observable  ImageInformation
        {
            get
            {
                // Cached after the first non-null result. A null result is retried on the next
                // read.
                if (imageInformation == null)
                {
                    var thermalViewModel = InfoPanelViewModel.ImageViewModel as ThermalImageViewModel;
                    if (thermalViewModel != null)
                        imageInformation = thermalViewModel.InformationViewModel;
                }
                return imageInformation;
            }
        }

        /// <summary>
        /// Release adapter's resources.
        /// </summary>
        public override void Release()
        {
            imageInformation = null;
            base.Release();
        }

        /// <summary>
        /// Indicates the default order of the image information section in the info panel.
        /// </summary>
        public const int ImageInformationSectionDefaultOrder = 8;

        ThermalImageInformationViewModel imageInformation;
    }
}
