/*
 * Wraps a System.Drawing.Image as a WPF BitmapSource for display. The image is converted once in
 * the constructor. Dispose releases the image and clears the bitmap, and OverlayOptions is a plain
 * notifying property.
 */
using System;
using System.Windows.Media.Imaging;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.Common.Helpers;
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    internal class PhotoViewModel : Observable, IDisposable, IImageViewModel
    {
        /// <summary>
        /// Owned by this view model and disposed by Dispose.
        /// </summary>
        private System.Drawing.Image _image;
        private bool _disposed;
        private BitmapSource _imageBitmapSource;
        private OverlayOptions _overlayOptions;

        /// <summary>
        /// Leaves both the image and the bitmap null.
        /// </summary>
        public PhotoViewModel()
        {
        }

        public PhotoViewModel(System.Drawing.Image image)
        {
            _image = image;
            Refresh();
        }

        #region Implementation of IDisposable
        public void Dispose()
        {
            // Repeated calls do nothing after the first.
            if (_disposed)
                return;

            if (_image != null)
            {
                _image.Dispose();
                _image = null;
            }
            _imageBitmapSource = null;
            _disposed = true;
        }

        #endregion

        #region Implementation of ImageViewModelBase
        public BitmapSource ImageBitmapSource
        {
            get { return _imageBitmapSource; }
            private set
            {
                // Assigning an equal bitmap raises no notification.
                if (Equals(_imageBitmapSource, value))
                    return;

                _imageBitmapSource = value;
                OnPropertyChanged("ImageBitmapSource");
            }
        }

        private void Refresh()
        {
            // Called only from the image constructor, so the bitmap reflects the image as it was
            // at construction.
            ImageBitmapSource = ImageConverters.ConvertImageToBitmapImage(_image);
        }

        #endregion

        #region Implementation of IImageViewModel

        public virtual OverlayOptions OverlayOptions
        {
            get { return _overlayOptions; }
            set
            {
                // Raises a notification on every assignment, even when the value is the same.
                _overlayOptions = value;
                OnPropertyChanged("OverlayOptions");
            }
        } 
        #endregion
    }
}
