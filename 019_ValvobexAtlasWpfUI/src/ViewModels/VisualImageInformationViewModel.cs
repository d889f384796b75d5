/*
 * Supplies the resolution text and a lazily created file information view model for a visual image
 * view model; Release frees the file information before the base.
 */
using System;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Localization;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    internal class VisualImageInformationViewModel : RaiseHasChangesViewModel<VisualImageViewModel, VisualImage>
    {
        public VisualImageInformationViewModel(VisualImageViewModel visualImageViewModel)
            : base(visualImageViewModel)
        {
        }

        public string Resolution
        {
            get
            {
                if (!IsImageValid) return string.Empty;
                var image = GetImage();
                // Formats width and height, for example "640 x 480"; an invalid or missing image
                // gives an empty string.
                return image != null ? String.Format("{0} x {1}", image.Width, image.Height) : String.Empty;
            }
        }

        public ImageFileInformationViewModel FileInformation
        {
            get
            {
                // Created on first read and kept until Release.
                if (fileInformation == null)
                    fileInformation = new ImageFileInformationViewModel(ImageViewModel);
                return fileInformation;
            }
        }

        public override void Release()
        {
            if (fileInformation != null)
            {
                fileInformation.Release();
                // Cleared after release so a later read builds a fresh instance.
                fileInformation = null;
            }
            base.Release();
        }

        private ImageFileInformationViewModel fileInformation;
    }
}
