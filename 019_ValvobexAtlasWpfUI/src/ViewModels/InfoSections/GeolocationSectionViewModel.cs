using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using System.Windows;
using Valvobex.Atlas.Wpf.UI.Controls.InfoSections;

namespace Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections
{
    [ValidForImageBaseAttribute]
    public class GeolocationSectionViewModel : InfoSectionViewModel
    {
        public GeolocationSectionViewModel(ImageInfoPanelViewModel infoPanelViewModel) : base(infoPanelViewModel)
        {
        }

        public override bool GetShouldBeShown()
        {
            // The cast yields null when the getter returns null, so a missing image view model
            // hides the section.
            var geolocationViewModel = GeolocationViewModel as GeolocationViewModel;
            return (geolocationViewModel != null) && geolocationViewModel.HasGeolocation;
        }

        /// <summary>
        /// Gets the default order for the geolocation information section.
        /// </summary>
        /// <returns>The default section order for the geolocation information section.</returns>
        protected override int GetDefaultOrder()
        {
            return GeolocationSectionDefaultOrder;
        }

        /// <summary>
        /// Gets the default column width for the left column of the geolocation information section.
        /// </summary>
        /// <returns>The default column width for the geolocation information section.</returns>
        protected override GridLength GetDefaultColumnWidth()
        {
            // A narrower left column than the default 1.0.
            return InfoItemGrid.GetLength(0.75);
        }


        /// <summary>
        /// Gets the info panel's geolocation view model.
        /// </summary>
        public  Observable  GeolocationViewModel
        {
            get
            {
                // Cached after the first non-null result. A null result is retried on the next
                // read.
                if (geolocationViewModel == null)
                {
                    var imageViewModel = InfoPanelViewModel.ImageViewModel;
                    if (imageViewModel != null)
                        geolocationViewModel = imageViewModel.GeolocationViewModel;
                }
                return geolocationViewModel;
            }
        }

        /// <summary>
        /// Release adapter's resources.
        /// </summary>
        public override void Release()
        {
            if (geolocationViewModel != null)
                geolocationViewModel = null;
            base.Release();
        }

        GeolocationViewModel geolocationViewModel;

        /// <summary>
        /// Indicates the default order of the geolocation information section in the info panel.
        /// </summary>
        public const int GeolocationSectionDefaultOrder = 7;

    }
}
