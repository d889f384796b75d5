/*
 * Note section shown only when the panel's image view model is a ThermalImageViewModel;
 * GetShouldBeShown returns false for every other image type. Its default order is 1.
 */
using System;
using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections
{
    [ValidForImageBase]
    public class NoteSectionViewModel : InfoSectionViewModel
    {
        public const Int32 NoteSectionDefaultOrder = 1;

        public NoteSectionViewModel(ImageInfoPanelViewModel infoPanelViewModel)
            : base(infoPanelViewModel)
        { }

        public override bool GetShouldBeShown()
        {
            var thermalImage = InfoPanelViewModel.ImageViewModel as ThermalImageViewModel;
            if (thermalImage != null)
                return true;

            // we don't have a note for any other image type
            return false;
        }

        protected override int GetDefaultOrder()
        {
            return NoteSectionDefaultOrder;
        }
    }
}
