using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections
{
    /// <summary>
    /// Unlike the other sections, this one does not override GetShouldBeShown, so it is always
    /// shown, even for non-thermal images.
    /// </summary>
    [ValidForThermalImageFile]
    public class TextAnnotationsSectionViewModel : InfoSectionViewModel
    {
        public TextAnnotationsSectionViewModel(ImageInfoPanelViewModel infoPanelViewModel) : base(infoPanelViewModel)
        {
        }

        /// <summary>
        /// Gets the default order for the annotations information section.
        /// </summary>
        /// <returns>The default section order for the annotations information section.</returns>
        protected override int GetDefaultOrder()
        {
            return TextAnnotationsSectionDefaultOrder;
        }

        /// <summary>
        /// Gets the info panel's annotations view model.
        /// </summary>
        public Observable AnnotationsViewModel
        {
            get
            {
                // Cached after the first non-null result. A null result is retried on the next
                // read.
                if (annotationsViewModel == null)
                {
                    var thermalViewModel = InfoPanelViewModel.ImageViewModel as ThermalImageViewModel;
                    if (thermalViewModel != null)
                        annotationsViewModel = thermalViewModel.TextAnnotationsViewModel;
                }
                return annotationsViewModel;
            }
        }

        /// <summary>
        /// Release adapter's resources.
        /// </summary>
        public override void Release()
        {
            if (annotationsViewModel != null)
                annotationsViewModel = null;
            base.Release();
        }

        /// <summary>
        /// Indicates the default order of the annotations section in the info panel.
        /// </summary>
        public const int TextAnnotationsSectionDefaultOrder = 6;

        TextAnnotationsViewModel annotationsViewModel;
    }
}
