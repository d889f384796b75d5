using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections
{
    [ValidForVisualImage]
    public class VisualImageInformationSectionViewModel : InfoSectionViewModel
    {
        public VisualImageInformationSectionViewModel(ImageInfoPanelViewModel infoPanelViewModel) : base(infoPanelViewModel)
        {
        }

        /// <summary>
        /// Gets the default order for the image information section.
        /// </summary>
        /// <returns>The default section order for the image information section.</returns>
        protected override int GetDefaultOrder()
        {
            // Takes the thermal section's order so that either image kind puts its information in
            // the same position.
            return ThermalImageInformationSectionViewModel.ImageInformationSectionDefaultOrder;
        }

        /// <summary>
        /// Gets the info panel's image information view model.
        /// </summary>
        public Observable ImageInformation
        {
            get
            {
                if (imageInformation == null)
                {
                    // Stays null unless the image view model is a VisualImageViewModel.
                    var visualViewModel = InfoPanelViewModel.ImageViewModel as VisualImageViewModel;
                    if (visualViewModel != null)
                        imageInformation = visualViewModel.InformationViewModel;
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

        VisualImageInformationViewModel imageInformation;
    }
}
