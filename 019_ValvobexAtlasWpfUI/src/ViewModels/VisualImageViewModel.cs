/*
 * Wraps a visual image for the view layer. It saves the image to its own file or to another file,
 * with an optional overlay bitmap, and creates an information view model on demand, which Dispose
 * releases.
 */
using System.Drawing;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.UI.Helpers;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    internal class VisualImageViewModel : ImageViewModel
    {
        #region "Fields"
        private VisualImageInformationViewModel informationViewModel;

        protected readonly VisualImage VisualImage;
        #endregion

        /// <summary>
        /// Throws ArgumentNullException for a null image. The parameterless constructor leaves
        /// VisualImage null, so Save and SaveAs then return false.
        /// </summary>
        internal VisualImageViewModel(VisualImage image)
            : base(image)
        {
            VisualImage = image ?? throw new System.ArgumentNullException("image");
        }

        internal VisualImageViewModel() { }

        #region "Public and Private Methods"
        internal override void RefreshData()
        {
        }

        internal override bool Save(Bitmap overlay = null)
        {
            if (VisualImage != null)
            {
                AtlasInternalHelpers.SaveToFile(VisualImage, overlayBitmap: overlay);
                // Only Save clears HasPendingChanges; SaveAs leaves it set.
                HasPendingChanges = false;
                return true;
            }

            return false;
        }

        internal override bool SaveAs(string fileName, Bitmap overlay = null)
        {
            if (VisualImage != null)
            {
                AtlasInternalHelpers.SaveToFile(VisualImage, fileName, overlay);
                return true;
            }

            return false;
        }
        #endregion

        #region "Properties"
        /// <summary>
        /// Created on first access and cached. After Dispose, the next access builds a new one.
        /// </summary>
        public VisualImageInformationViewModel InformationViewModel
        {
            get
            {
                if (informationViewModel == null)
                {
                    informationViewModel = new VisualImageInformationViewModel(this);
                }

                return informationViewModel;
            }
        }
        #endregion

        #region "Classes"
        /// <summary>
        /// Releases the information view model before the base disposal runs.
        /// </summary>
        public override void Dispose()
        {
            if (informationViewModel != null)
            {
                informationViewModel.Release();
                informationViewModel = null;
            }

            base.Dispose();
        }
        #endregion
    }
}
