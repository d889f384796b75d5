using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections
{
    [ValidForThermalImageFile]
    public class SequenceSectionViewModel : InfoSectionViewModel
    {
        public SequenceSectionViewModel(ImageInfoPanelViewModel infoPanelViewModel) : base(infoPanelViewModel)
        {
        }

        public override bool GetShouldBeShown()
        {
            // The cast yields null for a non-thermal image, which keeps the section hidden.
            var sequenceViewModel = SequenceViewModel as SequenceViewModel;
            return ((sequenceViewModel != null) && sequenceViewModel.HasSequence);
        }

        /// <summary>
        /// Gets the info panel's sequence view model.
        /// </summary>
        public Observable  SequenceViewModel
        {
            get
            {
                // Cached after the first non-null result. A null result is retried on the next
                // read.
                if (sequenceViewModel == null)
                {
                    // Only a thermal image view model provides a sequence view model; for any
                    // other image this stays null.
                    var thermalViewModel = InfoPanelViewModel.ImageViewModel as ThermalImageViewModel;
                    if (thermalViewModel != null)
                        sequenceViewModel = thermalViewModel.SequenceViewModel;
                }
                return sequenceViewModel;
            }
        }

        /// <summary>
        /// Gets the default order for the sequence information section.
        /// </summary>
        /// <returns>The default section order for the sequence information section.</returns>
        protected override int GetDefaultOrder()
        {
            return SequenceSectionDefaultOrder;
        }

        /// <summary>
        /// Release adapter's resources.
        /// </summary>
        public override void Release()
        {
            if (sequenceViewModel != null)
                sequenceViewModel = null;
            base.Release();
        }

        /// <summary>
        /// Indicates the default order of the sequence information section in the info panel.
        /// </summary>
        public const int SequenceSectionDefaultOrder = 2;

        SequenceViewModel sequenceViewModel;
    }
}
