using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.Common.Extensions;
using Valvobex.Atlas.Wpf.UI.Interfaces;
using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Reporting.Common.ViewModels.Editing;

namespace Valvobex.Reporting.Common.UI.Views
{
    /// <summary>
    /// The image editor dialog of a ClientEditorViewModel: 019's Viewer and 020's editor controls over an
    /// EditorViewModel that edits the view model's EditedImage. It gives the view model the overlay
    /// saved with a thermal image: the shown image with its measurements, at the image's pixel size.
    /// </summary>
    public partial class ClientEditorView : WindowBase, IOverlayProvider
    {
        private readonly EditorViewModel editor = new EditorViewModel();
        private ClientEditorViewModel viewModel;

        public ClientEditorView()
        {
            InitializeComponent();
            EditorRoot.DataContext = editor;
            editor.PropertyChanged += OnEditorPropertyChanged;
            DataContextChanged += (s, e) => Attach(e.NewValue as ClientEditorViewModel);
            Closed += OnClosed;
        }

        private void Attach(ClientEditorViewModel newViewModel)
        {
            if (viewModel != null)
            {
                viewModel.PropertyChanged -= OnViewModelPropertyChanged;
            }

            viewModel = newViewModel;
            if (viewModel != null)
            {
                viewModel.OverlayProvider = this;
                viewModel.PropertyChanged += OnViewModelPropertyChanged;
            }

            EditImage();
        }

        /// <summary>
        /// A new edited image (another item, or none after cleanup) is edited afresh.
        /// </summary>
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "EditedImage")
            {
                EditImage();
            }
        }

        private void EditImage()
        {
            editor.EditItem(viewModel?.EditedImage as ImageBase, viewModel != null && viewModel.ShowVisualComponent);
        }

        /// <summary>
        /// The view model asks before closing while the editor has changes.
        /// </summary>
        private void OnEditorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasPendingChanges" && viewModel != null)
            {
                viewModel.HasPendingChanges = editor.HasPendingChanges;
            }
        }

        private void OnSave(object sender, RoutedEventArgs e)
        {
            if (viewModel != null && viewModel.SaveAction() && editor.ImageViewModel != null)
            {
                editor.ImageViewModel.HasPendingChanges = false;
                editor.HasPendingChanges = false;
            }
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            viewModel?.CancelAction();
        }

        /// <summary>
        /// Closing the window is the Close button: the view model may ask to save first and closes the
        /// window itself once it is done.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (viewModel != null && !viewModel.IsDone)
            {
                e.Cancel = true;
                Dispatcher.BeginInvoke(viewModel.CancelAction);
            }

            base.OnClosing(e);
        }

        private void OnClosed(object sender, EventArgs e)
        {
            Attach(null);
            editor.PropertyChanged -= OnEditorPropertyChanged;
            editor.Release();
            ImageViewer.Dispose();
        }

        /// <summary>
        /// The shown thermal image with its measurement shapes (the element that holds the image at its
        /// pixel size), rendered one pixel per image pixel; null while no image is shown.
        /// </summary>
        public System.Drawing.Bitmap GetOverlay()
        {
            var shown = ImageViewer.GetVisualDescendent<System.Windows.Controls.Image>();
            var imageArea = shown == null ? null : VisualTreeHelper.GetParent(shown) as FrameworkElement;
            if (imageArea == null || imageArea.ActualWidth < 1 || imageArea.ActualHeight < 1)
            {
                return null;
            }

            var target = new RenderTargetBitmap((int)imageArea.ActualWidth, (int)imageArea.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            target.Render(imageArea);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(target));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                using (var decoded = new System.Drawing.Bitmap(stream))
                {
                    return new System.Drawing.Bitmap(decoded);
                }
            }
        }
    }
}
