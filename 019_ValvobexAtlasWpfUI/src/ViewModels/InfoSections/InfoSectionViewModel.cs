using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.Controls;
using Valvobex.Atlas.Wpf.UI.Controls.InfoSections;
using Valvobex.Atlas.Wpf.UI.Interfaces;
using System.ComponentModel;
using System.Windows;

namespace Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections
{
    /// <summary>
    /// Base view model for an information section in the image information panel.
    /// </summary>
    public class InfoSectionViewModel : Observable, IRelease
    {
        /// <summary>
        /// Construct an InfoSectionViewModel.
        /// </summary>
        /// <param name="infoPanelViewModel">The parent <see cref="ImageInfoPanelViewModel"/>.</param>
        public InfoSectionViewModel(ImageInfoPanelViewModel infoPanelViewModel)
        {
            // The constructor subscribes to the parent panel's PropertyChanged, so the parent
            // holds a reference to this section until Release unsubscribes it.
            this.infoPanelViewModel = infoPanelViewModel;
            infoPanelViewModel.PropertyChanged += OnInfoPanelViewModelPropertyChanged;
        }

        /// <summary>
        /// The parent <see cref="ImageInfoPanelViewModel"/>.
        /// </summary>
        public ImageInfoPanelViewModel InfoPanelViewModel
        {
            get { return infoPanelViewModel; }
        }

        /// <summary>
        /// Release adapter's resources.
        /// </summary>
        public virtual void Release()
        {
            // Unsubscribe before dropping the reference; after this call InfoPanelViewModel
            // returns null and any getter that reads it will throw.
            this.infoPanelViewModel.PropertyChanged -= OnInfoPanelViewModelPropertyChanged;
            this.infoPanelViewModel = null;
        }

        void OnInfoPanelViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Returns whether this section should be shown in the parent image information panel.
        /// </summary>
        /// <returns>True if this section should be shown in the parent image information panel.</returns>
        public virtual bool GetShouldBeShown()
        {
            return true;
        }

        /// <summary>
        /// Gets the default order for this info section.
        ///
        /// Override to set something else.
        /// </summary>
        /// <returns>The default section order for this section.</returns>
        protected virtual int GetDefaultOrder()
        {
            // Fallback order for sections that do not override this method.
            return 666;
        }

        /// <summary>
        /// Gets the default column width for the left column of this section.
        /// </summary>
        /// <returns>The default column width for this section.</returns>
        protected virtual GridLength GetDefaultColumnWidth()
        {
            return InfoItemGrid.GetLength(1.0);
        }

        /// <summary>
        /// Gets or sets the section settings for this info section.
        /// </summary>
        public InfoSectionSettings SectionSettings
        {
            get
            {
                // Built lazily on first read, so a derived class's GetDefaultOrder and
                // GetDefaultColumnWidth overrides apply. Settings assigned before the first read
                // replace these defaults completely.
                return sectionSettings ?? (sectionSettings = new InfoSectionSettings{SectionOrder = GetDefaultOrder(), LeftColumnWidth = GetDefaultColumnWidth()});
            }
            set
            {
                // Assigning the same instance raises no change notification; a different instance
                // with equal contents still raises one.
                if (sectionSettings == value) return;
                sectionSettings = value;
                OnPropertyChanged(() => SectionSettings);
            }
        }

        /// <summary>
        /// The view model for the <see cref="ImageInfoPanelViewModel"/>.
        /// </summary>
        private ImageInfoPanelViewModel infoPanelViewModel;

        /// <summary>
        /// Contains the settings for this information section in the image information panel.
        /// </summary>
        InfoSectionSettings sectionSettings;
    }
}
