/*
 * Supplies the fusion's visual image as a preview bitmap, converting it on first read and caching
 * it. Update clears the cache and raises ImageSource, so the next read converts it again.
 * Colour-mode messages for this preview's image view model trigger that update. Release
 * unsubscribes and drops the cached bitmap.
 */
namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    using System.Windows.Media;

    using Valvobex.Atlas.Image;
    using Valvobex.Atlas.Wpf.Common.Helpers;
    using Valvobex.Atlas.Wpf.UI.Messaging;

    using TinyMessenger;

    public class EditorVisualImagePreviewViewModel : EditorPreviewViewModel
    {
        private AtlasMessageSubscriptionToken colorChangedToken;

        private ImageSource visualImageSource;

        public EditorVisualImagePreviewViewModel(ImageViewModel imageViewModel)
            : base(imageViewModel)
        {
            this.colorChangedToken = Messenger.Instance.Subscribe<ColorModeMessage>(this.OnColorModeChanged);
        }

        private void OnColorModeChanged(ColorModeMessage message)
        {
            if (message.Sender != this.ImageViewModel)
            {
                return;
            }

            this.Update();
        }

        public override ImageSource ImageSource
        {
            get
            {
                // Null results are not cached. If the view model is not a FusionImageViewModel, or
                // its ThermalImage has no fusion data, null is returned and the check repeats on
                // each read.
                if (this.visualImageSource == null)
                {
                    var thermalImageViewModel = this.ImageViewModel as FusionImageViewModel;
                    if (thermalImageViewModel == null)
                    {
                        return null;
                    }

                    var image = thermalImageViewModel.Image as ThermalImage;
                    if (image == null || image.Fusion == null)
                    {
                        return null;
                    }

                    // The conversion finishes inside the using block, before the visual image
                    // bitmap is disposed.
                    using (var bitmap = image.Fusion.VisualImage)
                    {
                        this.visualImageSource = ImageConverters.ConvertImageToBitmapImage(bitmap);
                    }
                }

                return this.visualImageSource;
            }
        }

        public override void Update()
        {
            // Clearing first means the next ImageSource read converts the visual image anew.
            this.visualImageSource = null;
            this.OnPropertyChanged(() => this.ImageSource);
        }

        public override void Release()
        {
            if (this.colorChangedToken != null)
            {
                Messenger.Instance.Unsubscribe<ColorModeMessage>(this.colorChangedToken);
                this.colorChangedToken = null;
            }

            this.visualImageSource = null;
            base.Release();
        }
    }
}
