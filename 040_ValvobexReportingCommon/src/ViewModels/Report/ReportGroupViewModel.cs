/*
 * Keeps one report group's images in step with its GroupState, pairing each ImageState with a
 * ReportImageViewModel in ImageVMs. Empty placeholder VMs come from the template analysis through
 * UpdatePlaceholders, and NewImageVM fills them before it appends anything. UpdatePlaceholders
 * must run before GroupState is set, or every image is appended as a non-template VM. Each image
 * VM added or removed is reported through SectionVM.ReportVM.RaiseImageChanged, so SectionVM and
 * its ReportVM must be set before images arrive or leave.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Reporting.Common.ViewModels.Report
{
    public class ReportGroupViewModel : Observable
    {
        private GroupState groupState;
        private string order;
        private ReportSectionStateViewModel sectionVM;
        /// <summary>
        /// Created lazily by ImageVMs, so the property is never null.
        /// </summary>
        private ObservableCollection<ReportImageViewModel> images;
        private bool isSelected;

        public GroupState GroupState
        {
            get { return groupState; }
            set
            {
                if (groupState == value)
                {
                    return;
                }

                // The old state's handler is detached first, so changes to a state that is no
                // longer shown cannot touch this group's VMs.
                if (groupState != null)
                {
                    groupState.Images.CollectionChanged -= OnGroupStateImagesChanged;
                    // Template placeholders stay in ImageVMs, linked to this group, and NewImageVM
                    // may then fill them with the new state's images; other VMs are removed.
                    ReleaseImageVMs();
                }
                groupState = value;
                if (value != null)
                {
                    value.Images.CollectionChanged += OnGroupStateImagesChanged;
                    // NewImageVM raises Added for each image, so every VM built here, filled
                    // placeholder or appended one, is reported once.
                    foreach (var imageState in value.Images)
                    {
                        NewImageVM(imageState);
                    }
                }
                OnPropertyChanged(() => GroupState);
            }
        }

        public string Order
        {
            get { return order; }
            set
            {
                // The comparison ignores case, so changing "a" to "A" keeps the old value and
                // raises no notification.
                if (string.Equals(order, value, StringComparison.InvariantCultureIgnoreCase))
                {
                    return;
                }

                order = value;
                OnPropertyChanged(() => Order);
            }
        }

        private void OnGroupStateImagesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A reset carries no item lists, so all VMs are released and rebuilt from the state.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Removed is raised only for VMs that hold an image. It is raised before
                // ReleaseImageVMs because after that every ImageState is null and filled slots can
                // no longer be told apart. ToList snapshots the VMs first.
                foreach (var imageVM in ImageVMs.Where(x => x.ImageState != null).ToList())
                {
                    SectionVM.ReportVM.RaiseImageChanged(imageVM, ImageChanges.Removed);
                }
                ReleaseImageVMs();
                foreach (var imageState in GroupState.Images)
                {
                    NewImageVM(imageState);
                }
                return;
            }

            // If items are being removed, remove corresponding VMs.
            if (e.OldItems != null)
            {
                // The cast requires OldItems to hold ImageState objects. A Replace event fills
                // both OldItems and NewItems, so the old VM goes here and the new image is added
                // below.
                foreach (ImageState removedItem in e.OldItems)
                {
                    var removedState = removedItem;
                    var imageVM = ImageVMs
                        .Where(x => x.ImageState == removedState)
                        .FirstOrDefault();

                    if (imageVM != null)
                    {
                        // Removed is raised before Remove and Release, so handlers still see the
                        // VM with its ImageState and GroupVM. Unlike ReleaseImageVMs, this drops
                        // the VM even when it was a template placeholder.
                        SectionVM.ReportVM.RaiseImageChanged(imageVM, ImageChanges.Removed);
                        ImageVMs.Remove(imageVM);
                        imageVM.Release();
                    }
                }
            }
            
            if (e.NewItems != null)
            {
                foreach (ImageState added in e.NewItems)
                {
                    // A new image fills the first free template placeholder of its type, or is
                    // appended.
                    NewImageVM(added);
                }
            }
        }

        /// <summary>
        /// The owning section. It supplies this group's index for UpdatePlaceholders and the
        /// ReportVM through which image changes are raised.
        /// </summary>
        public ReportSectionStateViewModel SectionVM
        {
            get { return sectionVM; }
            set
            {
                if(sectionVM == value)
                {
                    return;
                }
                sectionVM = value;
                OnPropertyChanged(() => SectionVM);
            }        
        }

        /// <summary>
        /// Replaces the list of image view model placeholders with with new placeholders,
        /// based on a corresponding report section & group index in the report.
        /// </summary>
        internal void UpdatePlaceholders()
        {
            // The index is this VM's position in SectionVM.GroupVMs, so the group must already be
            // added there. If it is not found (-1), no placeholders are created.
            int groupIndex = SectionVM.GroupVMs.IndexOf(this);
            if (groupIndex < 0)
            {
                return;
            }
            if (SectionVM == null || SectionVM.SectionState == null || SectionVM.ReportVM == null || SectionVM.ReportVM.ReportState == null)
            {
                return;
            }

            // Get placeholders from data tags in the template section
            string sectionName = SectionVM.SectionState.DataSectionName;
            var rs = SectionVM.ReportVM.ReportState;
            if(rs.TemplateAnalysis == null)
            {
                return;
            }
            // Picks the first repeatable template section whose Name equals DataSectionName,
            // compared ordinally and with case.
            var matchingSection = rs.TemplateAnalysis.Sections
                .Where(x => x.SectionType == DefinedSections.Repeatable)
                .OfType<RepeatableSection>()
                .Where(x => string.Equals(sectionName, x.Name))
                .FirstOrDefault();

            if (matchingSection == null)
            {
                return;
            }

            // Groups are matched by position: the group VM at index 2 uses template group 2, and
            // if the template section has only two groups, no placeholders are made.
            var matchingGroup = matchingSection.Groups.ElementAtOrDefault(groupIndex);

            if (matchingGroup == null)
            {
                return;
            }

            var placeholders = matchingGroup.GetAllFields().OfType<ImageField>().ToList();
            if (placeholders.Count == 0)
            {
                return;
            }
            // One empty VM per image field, appended after any existing VMs. Each has no
            // ImageState, so HasImage is false, and its PlaceholderType is later matched against
            // ImageState.ImageType.
            foreach (var x in placeholders)
            {
                var vm = new ReportImageViewModel
                {
                    GroupVM = this,
                    IsInTemplate = true,
                    PlaceholderType = x.ObjectType
                };
                ImageVMs.Add(vm);
            }
        }


        internal void Release()
        {
            // Removed is raised for every VM, placeholders included. ImageVMs is then cleared
            // before GroupState is set to null, so the setter's ReleaseImageVMs finds nothing.
            // sectionVM is cleared through the field, so no SectionVM change is announced.
            foreach (var vm in ImageVMs)
            {
                SectionVM.ReportVM.RaiseImageChanged(vm, ImageChanges.Removed);
            }            
            ImageVMs.Clear();
            GroupState = null;
            sectionVM = null;
            
        }


        public ObservableCollection<ReportImageViewModel> ImageVMs
        {
            get
            {
                return images ?? (images = new ObservableCollection<ReportImageViewModel>());
            }
        }

        /// <summary>
        /// Adds a view model at the end of the list, or replaces the empty placeholder at the specified position.
        /// </summary>
        /// <param name="imageState"></param>
        /// <param name="targetIndex"></param>
        private void NewImageVM(ImageState imageState, int targetIndex = -1)
        {
            // The calls shown pass no targetIndex, so a free slot is always searched for by type.
            // For example, with placeholders of types "A" and "B", a "B" image fills the second
            // one, and a second "B" image finds no free slot and is appended with IsInTemplate
            // false.
            ReportImageViewModel imageVM = null;
            if (targetIndex == -1)
            {
                imageVM = ImageVMs.Where(x => x.ImageState == null && x.PlaceholderType == imageState.ImageType && x.IsInTemplate)
                    .FirstOrDefault();
            }
            else
            {
                // ElementAtOrDefault gives null past the end, which falls through to appending. A
                // VM at a valid index is overwritten whether or not it already holds an image.
                imageVM = ImageVMs.ElementAtOrDefault(targetIndex);
            }
            if (imageVM == null)
            {
                imageVM = new ReportImageViewModel
                {
                    GroupVM = this,
                    IsInTemplate = false
                };
                ImageVMs.Add(imageVM);
            }
            imageVM.ImageState = imageState;
            SectionVM.ReportVM.RaiseImageChanged(imageVM, ImageChanges.Added);
        }

        private void ReleaseImageVMs()
        {
            // The loop walks a ToList snapshot because items are removed during it. Release clears
            // GroupVM, so surviving placeholders are linked back to this group.
            foreach (var imageVM in ImageVMs.ToList())
            {
                imageVM.Release();
                if (imageVM.IsInTemplate)
                {
                    imageVM.GroupVM = this;
                }
                else
                {
                    ImageVMs.Remove(imageVM);
                }
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected == value)
                {
                    return;
                }
                isSelected = value;
                // The selection is pushed to the current GroupState only when it changes here; it
                // is not read back from a newly assigned state.
                if (groupState != null)
                {
                    groupState.IsSelected = isSelected;
                }
                OnPropertyChanged(() => IsSelected);
            }
        }
    }
}
