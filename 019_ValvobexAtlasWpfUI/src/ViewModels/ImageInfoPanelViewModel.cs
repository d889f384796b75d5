/*
 * Builds the information sections for one image view model and shows them through the observable
 * Sections collection. At construction, at most one section per supporting section type is
 * created, and sections with nothing to show are released. The kept sections are ordered and
 * stored in allSections as the full list. ReplaceSections clears Sections at once and re-adds
 * items one dispatched call at a time from a background loop. A version counter lets a newer
 * replacement cancel the rest of an older one. ImageTypeFilter narrows the visible set from
 * allSections, and Release releases every section in it.
 */
namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;

    using Valvobex.Atlas.Wpf.Common.Mvvm;
    using Valvobex.Atlas.Wpf.Common.Threading;
    using Valvobex.Atlas.Wpf.UI.Interfaces;
    using Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections;

    public class ImageInfoPanelViewModel : Observable, IRelease
    {
        private ImageViewModel imageViewModel;

        /// <summary>
        /// ClearSections releases only the sections in this list; sections holds a subset of the
        /// same instances.
        /// </summary>
        private List<InfoSectionViewModel> allSections;
        private ObservableCollection<InfoSectionViewModel> sections;

        private bool showPanel = true;
        private Type imageTypeFilter;

        public ImageInfoPanelViewModel(ImageViewModel imageViewModel)
        {
            this.imageViewModel = imageViewModel;
            CreateSections();
        }

        public bool ShowPanel
        {
            get
            {
                return showPanel;
            }
            set
            {
                if (showPanel == value)
                {
                    return;
                }
                showPanel = value;
                OnPropertyChanged(() => ShowPanel);
            }
        }

        public ImageViewModel ImageViewModel
        {
            get
            {
                return imageViewModel;
            }
            private set
            {
                if (imageViewModel == value)
                {
                    return;
                }
                imageViewModel = value;
                OnPropertyChanged(() => ImageViewModel);
            }
        }

        public Type ImageTypeFilter
        {
            get
            {
                return imageTypeFilter;
            }
            set
            {
                if (imageTypeFilter == value)
                {
                    return;
                }

                // The full list is kept from construction; if it is missing, it is captured
                // before the visible collection is cleared, so it survives later filtering.
                if (allSections == null)
                {
                    allSections = Sections.ToList();
                }

                // A null filter restores the full list; otherwise only sections whose supported
                // image types accept the filter type are shown.
                if (value == null)
                {
                    ReplaceSections(allSections);
                }
                else
                {
                    ReplaceSections(GetFilteredSections(allSections, value).ToList());
                }
                imageTypeFilter = value;
                OnPropertyChanged(() => ImageTypeFilter);
            }
        }

        /// <summary>
        /// Each ReplaceSections increments this and captures the new value. For example, fill 1
        /// captures 1, and the filter then changes, so the new call captures 2 and clears. Adds
        /// still pending from fill 1 then see 2 and are skipped, so the two lists never mix.
        /// </summary>
        private int replaceVersion;

        private void ReplaceSections(List<InfoSectionViewModel> newList)
        {
            var version = ++replaceVersion;
            //remove advanced Sections
            Sections.Clear();

            //add advanced sections one by one to make the UI feel more responsive
            Run.Background(() =>
                           {
                               foreach (var section in newList)
                               {
                                   Action addAction = () =>
                                                      {
                                                          if (version == replaceVersion)
                                                          {
                                                              Sections.Add(section);
                                                          }
                                                      };
                                   Run.Dispatched(addAction);
                                   // The loop pauses at least one millisecond per post, so queuing
                                   // twenty sections takes at least twenty milliseconds.
                                   Thread.Sleep(1);
                               }
                               // Queued after this fill's last add; SectionsAdded is raised only
                               // if no newer replacement has started.
                               Run.Dispatched(() =>
                                              {
                                                  if (version == replaceVersion)
                                                  {
                                                      RaiseSectionsAdded();
                                                  }
                                              });
                           });
        }
        
        public ObservableCollection<InfoSectionViewModel> Sections
        {
            get
            {
                // Created on first access; after Release nulls it, the next access yields a new
                // empty collection.
                return sections ?? (sections = new ObservableCollection<InfoSectionViewModel>());
            }
        }

        public event EventHandler SectionsAdded;
        internal void RaiseSectionsAdded()
        {
            EventHandler handler = SectionsAdded;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void Release()
        {
            ClearSections();
            // Goes through the private setter, so PropertyChanged fires for ImageViewModel unless
            // it was already null.
            ImageViewModel = null;
        }

        private void ClearSections()
        {
            if (sections != null)
            {
                sections.Clear();
                sections = null;
            }
            if (allSections != null)
            {
                foreach (var section in allSections)
                {
                    // allSections holds every section made at construction, so all are released.
                    section.Release();
                }
                allSections.Clear();
                allSections = null;
            }

        }

        public static IEnumerable<InfoSectionViewModel> GetFilteredSections(IEnumerable<InfoSectionViewModel> allSections,
                                                                              Type imageType)
        {
            // Runs lazily through yield, so nothing is checked until the caller enumerates;
            // section types missing from SupportingViewModelTypes are left out.
            foreach (var section in allSections)
            {
                var sectionType = section.GetType();
                if (!InfoSectionFactory.SupportingViewModelTypes.ContainsKey(sectionType))
                {
                    continue;
                }

                var supportedImages = InfoSectionFactory.SupportingViewModelTypes[sectionType];
                // A section supporting type A is kept for a filter type that is A, derives from A
                // or implements A.
                if (supportedImages.Any(supportedImageType => supportedImageType.IsAssignableFrom(imageType)))
                {
                    yield return section;
                }
            }
        }

        private void CreateSections()
        {
            var sortedSections = new List<InfoSectionViewModel>();
            var imageType = ImageViewModel.Image.GetType();

            foreach (var viewModelType in InfoSectionFactory.SupportingViewModelTypes)
            {
                var sectionViewModelType = viewModelType.Key;
                var supportedImageTypes = viewModelType.Value;

                foreach (var supportedImageType in supportedImageTypes)
                {
                    if (!supportedImageType.IsAssignableFrom(imageType))
                    {
                        continue;
                    }

                    // Activator passes this panel as the only constructor argument; a result that
                    // is not an InfoSectionViewModel ends the search for that section type.
                    var sectionViewModel = Activator.CreateInstance(sectionViewModelType, this) as InfoSectionViewModel;
                    if (sectionViewModel == null)
                    {
                        break;
                    }

                    // Every path after the first matching image type breaks, so each section type
                    // yields at most one instance, and empty sections are released before reaching
                    // allSections.
                    var shouldBeShown = sectionViewModel.GetShouldBeShown();
                    if (shouldBeShown)
                    {
                        //there was some data in the section - add it and finish
                        sortedSections.Add(sectionViewModel);
                        break;
                    }
                    //there was NO data in the section - discard and finish
                    sectionViewModel.Release();
                    break;
                    
                }
            }

            // OrderBy is stable, so sections with equal SectionOrder keep the order in which
            // SupportingViewModelTypes enumerated them.
            var newList = sortedSections.OrderBy(x => x.SectionSettings.SectionOrder).ToList();

            // allSections gets its own copy, so it and the list given to ReplaceSections are
            // separate instances.
            allSections = newList.ToList();
            ReplaceSections(newList);
        }
    }
}
