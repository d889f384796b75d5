/*
 * Keeps the template gallery. UpdatePreviews runs on each activation. It takes the stored previews
 * whose documents still exist, files each one into every category it names via SyncOne, then lets
 * UpdateAllSomePreviews pick a default category and template. Selection is held per category, and
 * Selected reads through the selected category, so switching categories shows that category's own
 * choice. ClearObsoletePreviews removes previews whose files are gone and any categories left
 * empty.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Reporting.Common.Models;

namespace Valvobex.Reporting.Common.ViewModels
{
    /// <summary>
    /// The template gallery: previews grouped by the categories the templates name.
    /// </summary>
    public class SelectTemplateViewModel : ScreenViewModel
    {
        private TemplateCategoryViewModel selectedCategory;
        private DocumentPreviewModel selected;
        private bool isUpdatingPreviews;

        public ObservableCollection<TemplateCategoryViewModel> TemplateCategories { get; } = new ObservableCollection<TemplateCategoryViewModel>();

        public TemplateCategoryViewModel SelectedCategory
        {
            get { return selectedCategory; }
            set
            {
                // Selected is raised as well because its getter reads through the category just
                // set.
                selectedCategory = value;
                OnPropertyChanged(() => SelectedCategory);
                OnPropertyChanged(() => Selected);
            }
        }

        /// <summary>
        /// The template chosen in the selected category.
        /// </summary>
        public DocumentPreviewModel Selected
        {
            // The local field only answers while no category is selected or the selected category
            // has no choice; setting Selected writes both.
            get { return SelectedCategory?.Selected ?? selected; }
            set
            {
                selected = value;
                if (SelectedCategory != null)
                {
                    SelectedCategory.Selected = value;
                }

                OnPropertyChanged(() => Selected);
            }
        }

        /// <summary>
        /// A template chosen by browsing instead of from the gallery.
        /// </summary>
        public string BrowsedPath { get; set; }

        public bool IsUpdatingPreviews
        {
            get { return isUpdatingPreviews; }
            set
            {
                isUpdatingPreviews = value;
                OnPropertyChanged(() => IsUpdatingPreviews);
            }
        }

        /// <summary>
        /// Puts the preview into each category it names (a template without one into the unnamed
        /// category), replacing an earlier preview of the same document.
        /// </summary>
        public void SyncOne(DocumentPreviewModel preview)
        {
            // Example: a preview naming 'Building' and 'Electrical' is added to both categories as
            // the same object. One with a null or empty list goes to the category whose name is
            // empty.
            var categories = preview.Categories != null && preview.Categories.Count > 0 ? preview.Categories : new[] { string.Empty }.ToList();
            foreach (var name in categories)
            {
                // Category names compare ignoring case, so 'building' joins an existing
                // 'Building'.
                var category = TemplateCategories.FirstOrDefault(x => string.Equals(x.Category, name, StringComparison.InvariantCultureIgnoreCase));
                if (category == null)
                {
                    category = new TemplateCategoryViewModel { Category = name };
                    TemplateCategories.Add(category);
                }

                var old = category.Previews.FirstOrDefault(x => string.Equals(x.DocumentPath, preview.DocumentPath, StringComparison.InvariantCultureIgnoreCase));
                if (old != null)
                {
                    // The preview is replaced at the same index so the gallery order stays, and a
                    // category whose choice was the old preview now points at the new one.
                    var index = category.Previews.IndexOf(old);
                    category.Previews[index] = preview;
                    if (category.Selected == old)
                    {
                        category.Selected = preview;
                    }
                }
                else
                {
                    category.Previews.Add(preview);
                }
            }
        }

        /// <summary>
        /// Makes sure a category and a template are selected once there are any.
        /// </summary>
        public void UpdateAllSomePreviews()
        {
            if (SelectedCategory == null)
            {
                // Only gaps are filled; a category or template already chosen stays.
                SelectedCategory = TemplateCategories.FirstOrDefault();
            }

            if (SelectedCategory != null && SelectedCategory.Selected == null)
            {
                SelectedCategory.Selected = SelectedCategory.Previews.FirstOrDefault();
                // Raised here because the category's choice changed without going through this
                // view model's Selected setter.
                OnPropertyChanged(() => Selected);
            }
        }

        /// <summary>
        /// Drops previews of templates no longer on disk, and categories left empty.
        /// </summary>
        public void ClearObsoletePreviews()
        {
            Action clear = () =>
            {
                // Both loops run over ToList copies, since removing from an ObservableCollection
                // while enumerating it would throw.
                foreach (var category in TemplateCategories.ToList())
                {
                    foreach (var preview in category.Previews.Where(x => !File.Exists(x.DocumentPath)).ToList())
                    {
                        category.Previews.Remove(preview);
                    }

                    if (category.Previews.Count == 0)
                    {
                        TemplateCategories.Remove(category);
                    }
                }
            };
            Atlas.Wpf.Common.Threading.Run.Dispatched(clear);
        }

        /// <summary>
        /// Fills the gallery from the previews already made.
        /// </summary>
        public virtual void UpdatePreviews()
        {
            // Previews whose documents are gone are skipped. Ones already shown are replaced by
            // document path, so repeated activation adds no duplicates.
            foreach (var preview in TemplateSettings.GetCurrent().TemplatePreviews.Where(x => File.Exists(x.DocumentPath)))
            {
                SyncOne(preview);
            }

            UpdateAllSomePreviews();
        }

        public override void NotifyActivated()
        {
            UpdatePreviews();
        }
    }

    public class TemplateCategoryViewModel : Observable
    {
        private DocumentPreviewModel selected;

        public string Category { get; set; }

        public ObservableCollection<DocumentPreviewModel> Previews { get; } = new ObservableCollection<DocumentPreviewModel>();

        public DocumentPreviewModel Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                OnPropertyChanged(() => Selected);
            }
        }
    }
}
