using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Interfaces;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// This class represents the previews that's shown when using the 'Edit' dialog.
    /// </summary>
    public class EditorPreviewsViewModel : Observable, IRelease
    {
        private EditorViewModel editorViewModel;
        private ObservableCollection<EditorPreviewViewModel> previews;
        private EditorPreviewViewModel selected;

        /// <summary>
        /// Main constructor.
        /// </summary>
        /// <param name="editorViewModel">The editor view model that represent the editor. Should not be null.</param>
        public EditorPreviewsViewModel(EditorViewModel editorViewModel)
        {
            this.editorViewModel = editorViewModel;
        }

        private ImageViewModel GetImageViewModel()
        {
            if (editorViewModel == null)
                return null;

            return editorViewModel.ImageViewModel;
        }

        /// <summary>
        /// The currently available previews. 
        /// </summary>
        /// <remarks>
        /// This can change depending on the type of the ImageViewModel.
        /// </remarks>
        public ObservableCollection<EditorPreviewViewModel> Previews
        {
            get
            {
                if (previews == null)
                    previews = new ObservableCollection<EditorPreviewViewModel>();

                // Reading this builds the previews whenever the list is empty, which also changes
                // Selected as a side effect.
                if (previews.Count == 0)
                    UpdatePreviews();

                return previews;
            }
        }

        /// <summary>
        /// The currently selected preview.
        /// This will make the image viewer show the corresponding image in the editor dialog.
        /// </summary>
        public EditorPreviewViewModel Selected
        {
            get { return selected; }
            set
            {
                // Reselecting the same preview does nothing, so caching and the image switch are
                // not repeated.
                if (selected == value)
                    return;

                // Caching is adjusted for both the outgoing and incoming preview before the image
                // is switched.
                var previousPreview = selected as EditorThermalImagePreviewViewModel;

                if (previousPreview != null)
                {
                    previousPreview.CacheFusionImage(true);
                }

                var preview = value as EditorThermalImagePreviewViewModel;

                if (preview != null)
                {
                    preview.CacheFusionImage(false);
                }

                selected = value;

                // A null selection only clears the field, leaving the image and overlays as they
                // were.
                if (value != null)
                    SwitchImage(value);

                OnPropertyChanged(() => Selected);
            }
        }

        private void SwitchImage(EditorPreviewViewModel editorPreviewViewModel)
        {
            var imageViewModel = GetImageViewModel();

            if (imageViewModel == null)
                return;

            var fusionViewModel = imageViewModel as FusionImageViewModel;

            // Only fusion images have a visual image. For any other image, overlays and the info
            // panel are left untouched.
            if (fusionViewModel == null)
                return;

            var isVisualPreview = false;

            if (editorPreviewViewModel is EditorVisualImagePreviewViewModel)
                isVisualPreview = true;

            fusionViewModel.IsVisualPreview = isVisualPreview;

            editorViewModel.OverlayOptions = isVisualPreview ?
                EditorOverlayOptions.VisualImageEditingOverlayOptions :
                EditorOverlayOptions.ThermalImageEditingOverlayOptions;

            // Hide the info panel when visual image is selected
            editorViewModel.InfoPanelViewModel.ShowPanel = !isVisualPreview;

            // Raised last so listeners see IsVisualPreview, the overlays and the panel already
            // updated.
            editorViewModel.RaiseImageViewModelChanged();
        }

        internal void UpdatePreviews()
        {
            // Instead of reusing the view models, we create new ones.
            // This makes it easier to keep track of life time for all objects.
            ClearPreviews();

            // ClearPreviews sets the field to null, so a new collection replaces the old one.
            // Anyone holding the previous collection sees it empty rather than refilled.
            if (previews == null)
                previews = new ObservableCollection<EditorPreviewViewModel>();

            var imageViewModel = GetImageViewModel();

            if (imageViewModel != null)
            {
                // The thermal preview is always first and is the one selected, and the visual
                // preview exists only for fusion images. New instances never equal the old
                // selection, so the image is always switched.
                previews.Add(new EditorThermalImagePreviewViewModel(imageViewModel));

                if (imageViewModel is FusionImageViewModel)
                {
                    previews.Add(new EditorVisualImagePreviewViewModel(imageViewModel));
                }

                Selected = previews.First();
            }
        }

        private void ClearPreviews()
        {
            if (previews != null)
            {
                foreach (var preview in previews)
                {
                    preview.Release();
                }

                previews.Clear();
                previews = null;
            }
        }

        /// <summary>
        /// Releases all resources.
        /// </summary>
        public void Release()
        {
            // Previews are released before the editor reference is dropped.
            ClearPreviews();
            editorViewModel = null;
        }
    }

    /// <summary>
    /// Base view model for all previews
    /// </summary>
    public abstract class EditorPreviewViewModel : Observable
    {
        private ImageViewModel imageViewModel;

        /// <summary>
        /// ctor
        /// </summary>
        public EditorPreviewViewModel(ImageViewModel imageViewModel)
        {
            this.imageViewModel = imageViewModel;
        }

        public ImageViewModel ImageViewModel
        {
            get { return imageViewModel; }
        }

        public virtual System.Windows.Media.ImageSource ImageSource
        {
            get { return imageViewModel == null ? null : imageViewModel.ImageBitmapSource; }
        }

        public virtual void Update()
        {
        }

        public virtual void Release()
        {
            // After release ImageSource returns null.
            imageViewModel = null;
        }
    }
}
