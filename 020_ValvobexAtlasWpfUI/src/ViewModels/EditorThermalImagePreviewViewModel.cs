/*
 * Supplies the thermal preview in the editor and can switch between the base preview and a cached
 * bitmap of the thermal image. CacheFusionImage turns the cache on or off. While the cache is on,
 * ImageSource returns a bitmap converted from the ThermalImage of a FusionImageViewModel that has
 * fusion data. A colour-mode message for this image turns the cache off, and a change of
 * ImageBitmapSource raises ImageSource again.
 */
namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Windows.Media;

    using Valvobex.Atlas.Image;
    using Valvobex.Atlas.Wpf.Common.Helpers;
    using Valvobex.Atlas.Wpf.Common.Mvvm;
    using Valvobex.Atlas.Wpf.UI.Messaging;

    using TinyMessenger;

    public class EditorThermalImagePreviewViewModel : EditorPreviewViewModel
    {
        private AtlasMessageSubscriptionToken colorChangedToken;

        private ImageSource cachedImageSource;

        /// <summary>
        /// Selects which source ImageSource returns; only CacheFusionImage changes it.
        /// </summary>
        private bool useImageSourceCache;

        public EditorThermalImagePreviewViewModel(ImageViewModel imageViewModel)
            : base(imageViewModel)
        {
            imageViewModel.PropertyChanged += this.OnImageViewModelPropertyChanged;

            this.colorChangedToken = Messenger.Instance.Subscribe<ColorModeMessage>(this.OnColorModeChanged);
        }

        private void OnColorModeChanged(ColorModeMessage message)
        {
            if (message.Sender != this.ImageViewModel)
            {
                return;
            }

            // Drops any cached bitmap and returns to the base preview before raising the refresh.
            this.CacheFusionImage(false);
            this.Update();
        }

        private void OnImageViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ImageBitmapSource")
            {
                Update();
            }
        }

        public override void Update()
        {
            // Only raises the change and keeps any cached bitmap. In cache mode the same bitmap is
            // returned until the cache is turned off.
            this.OnPropertyChanged(() => this.ImageSource);
        }

        private void UpdateCachedImageSource()
        {
            var thermalImageViewModel = this.ImageViewModel as FusionImageViewModel;
            if (thermalImageViewModel == null)
            {
                return;
            }

            var image = thermalImageViewModel.Image as ThermalImage;
            if (image == null || image.Fusion == null)
            {
                return;
            }

            // The conversion runs inside the using block, so it finishes before the bitmap from
            // image.Image is disposed.
            using (var bitmap = image.Image)
            {
                this.cachedImageSource = ImageConverters.ConvertImageToBitmapImage(bitmap);
            }
        }

        public override ImageSource ImageSource
        {
            get
            {
                if (this.useImageSourceCache)
                {
                    // If no bitmap could be made (no fusion view model, thermal image or fusion
                    // data), the field stays null, so each read tries again and returns null.
                    if (this.cachedImageSource == null)
                    {
                        this.UpdateCachedImageSource();
                    }

                    return this.cachedImageSource;
                }

                return base.ImageSource;
            }
        }

        internal void CacheFusionImage(bool cache = true)
        {
            // A call with the mode already in effect does nothing and raises no change.
            if (cache == this.useImageSourceCache)
            {
                return;
            }

            if (cache)
            {
                this.useImageSourceCache = true;
                this.UpdateCachedImageSource();
            }
            else
            {
                this.useImageSourceCache = false;
                this.cachedImageSource = null;
            }

            this.OnPropertyChanged(() => this.ImageSource);
        }

        public override void Release()
        {
            if (this.colorChangedToken != null)
            {
                Messenger.Instance.Unsubscribe<ColorModeMessage>(this.colorChangedToken);
                this.colorChangedToken = null;
            }

            // Unhooked so the image view model's event no longer refers to this preview.
            this.ImageViewModel.PropertyChanged -= this.OnImageViewModelPropertyChanged;
            base.Release();
        }
    }
}
