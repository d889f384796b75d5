/*
 * Editor view models that let the report wizard open, step through and save thermal images. The
 * abstract base takes distance and temperature units from the wizard generator's extraction
 * parameters. It also reapplies stored XML changes to a loaded thermal image.
 * ExplorerEditorViewModel counts and steps through the supported image files listed in the
 * wizard's explorer, and finds its position from the path it last loaded.
 * ReportPreviewEditorViewModel walks the report's sections, groups and images, keeps the wizard's
 * selected image, group and section in step, and skips images that fail to load. Both subclasses
 * subscribe to property-change events in their constructors and detach them in Cleanup.
 */
using Valvobex.Atlas.DocXEngine;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Interfaces;
using Valvobex.Reporting.Common.Fxplr;
using Valvobex.Reporting.Common.Fxplr.Io;
using Valvobex.Reporting.Common.Fxplr.Structures.Interfaces;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.ViewModels.Formulas;
using Valvobex.Reporting.Common.ViewModels.Report;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valvobex.Reporting.Common.ViewModels.Editing
{
    /// <summary>
    /// Base editor view model used within the report wizard.
    /// </summary>
    public abstract class WizardEditorViewModel : ClientEditorViewModel
    {
        /// <summary>
        /// The owning wizard view model.
        /// </summary>
        protected StateWizardViewModel wizardVM;

        /// <summary>
        /// Initializes a new instance of <see cref="WizardEditorViewModel"/>.
        /// </summary>
        public WizardEditorViewModel(StateWizardViewModel wizardVM)
        {
            // Most members below use this field without a null check, so they must not be called
            // after Cleanup has cleared it.
            this.wizardVM = wizardVM;
        }

        /// <summary>
        /// Provides the distance unit taken from the wizard's extraction parameters.
        /// </summary>
        public override Valvobex.Atlas.Image.DistanceUnit? OverrideDistanceUnit()
        {
            // The override below ignores its argument, so null is passed here and the unit does
            // not depend on which image is loaded.
            var parameters = GetExtractionParameters(null);
            return parameters.DistanceUnit;
        }

        /// <summary>
        /// Provides the temperature unit taken from the wizard's extraction parameters.
        /// </summary>
        public override Valvobex.Atlas.Image.TemperatureUnit? OverrideTemperatureUnit()
        {
            var parameters = GetExtractionParameters(null);
            return parameters.TemperatureUnit;
        }

        /// <summary>
        /// Gets the extraction parameters of the wizard's generator.
        /// </summary>
        protected override Valvobex.Atlas.DocXEngine.Extraction.StateExtractionParameters GetExtractionParameters(Valvobex.Atlas.DocXEngine.Helpers.GroupAndImageState groupAndImage = null)
        {
            // groupAndImage is not read, so every image edited in the wizard shares the
            // generator's one set of parameters.
            return wizardVM.Generator.GetExtractionParams();
        }

        /// <summary>
        /// Applies stored changes from the container to the loaded image.
        /// </summary>
        protected override void ApplyToImage(Valvobex.Atlas.DocXEngine.Containers.IPackageContainer container, Valvobex.Atlas.DocXEngine.ReportStates.FileState fileState, Valvobex.Atlas.Image.ImageBase imageBase)
        {
            // Only containers that track merges can supply stored changes. With any other
            // container, or with a non-thermal image, the image stays as it was loaded.
            var mergesContainer = container as Valvobex.Atlas.DocXEngine.Containers.IPackageContainerWithMerges;
            if (mergesContainer == null)
                return;

            var thermalImage = imageBase as Valvobex.Atlas.Image.ThermalImage;
            if (thermalImage == null)
                return;

            // Stored XML is applied only when HasMerges, called with false, reports no merges for
            // this file id. A null XML means there are no saved edits to apply.
            if (!mergesContainer.HasMerges(fileState.Id, false))
            {
                System.Xml.Linq.XElement changes = mergesContainer.GetXml(fileState.Id);
                if (changes != null)
                {
                    Valvobex.Atlas.Wpf.UI.Helpers.AtlasInternalHelpers.ApplyImageChanges(thermalImage, changes);
                }
            }
        }

        /// <summary>
        /// Clears the resources used by viewmodel.
        /// </summary>
        public override void Cleanup()
        {
            // The base cleanup runs while wizardVM is still set, and only then is the reference
            // dropped.
            base.Cleanup();
            wizardVM = null;
        }
    }

    /// <summary>
    /// Editor view model for image explorer.
    /// </summary>
    public class ExplorerEditorViewModel : WizardEditorViewModel
    {
        /// <summary>
        /// Full path of the image last loaded through LoadImageFromIOObject. It fixes the position
        /// among the explorer entries, using a case-insensitive comparison, and it is the default
        /// target for Save.
        /// </summary>
        private string lastLoadedImagePath;

        /// <summary>
        /// Names of the SelectFilesViewModel properties, resolved from expressions on first use, so
        /// the event handler compares against the real property names.
        /// </summary>
        private Lazy<string> populatingEntriesPropertyName;
        private Lazy<string> listSelectedPropertyName;

        /// <summary>
        /// Initializes a new instance of <see cref="ExplorerEditorViewModel"/>.
        /// </summary>
        public ExplorerEditorViewModel(StateWizardViewModel wizardVM)
            : base(wizardVM)
        {
            populatingEntriesPropertyName = new Lazy<string>(() =>
            {
                return Valvobex.Atlas.DocXEngine.Helpers.StaticReflection
                    .GetMemberName<SelectFilesViewModel>(x => x.IsPopulatingEntries);
            });

            listSelectedPropertyName = new Lazy<string>(() =>
            {
                return Valvobex.Atlas.DocXEngine.Helpers.StaticReflection
                    .GetMemberName<SelectFilesViewModel>(x => x.ListSelected);
            });

            // initialize data
            //
            UpdateItemCount();

            // track events
            //
            if (wizardVM != null && wizardVM.ExplorerVM != null)
            {
                // Cleanup removes this subscription. Until then the explorer holds a reference to
                // this editor and keeps triggering recounts.
                wizardVM.ExplorerVM.PropertyChanged += OnExplorerVMPropertyChanged;
            }
        }

        private void OnExplorerVMPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A change in entry population triggers a recount, and a change in the selected list
            // triggers a new position. All other property changes are ignored.
            if (e.PropertyName == populatingEntriesPropertyName.Value)
            {
                UpdateItemCount();
            }
            else if (e.PropertyName == listSelectedPropertyName.Value)
            {
                UpdateItemIndex();
            }
        }

        /// <summary>
        /// Clears the resources used by viewmodel.
        /// </summary>
        public override void Cleanup()
        {
            // untrack events
            //
            if (wizardVM != null)
            {
                // The handler must be removed while wizardVM is still set. Clearing it here makes
                // the base class's own clearing a no-op.
                if (wizardVM.ExplorerVM != null)
                {
                    wizardVM.ExplorerVM.PropertyChanged -= OnExplorerVMPropertyChanged;
                }
                wizardVM = null;
            }

            base.Cleanup();
        }

        /// <summary>
        /// Returns, in explorer order, the entries that wrap an IFile whose extension is an image
        /// or sequence type. ToList takes a snapshot before filtering. With no wizard or explorer
        /// the list is empty, which gives a count of 0.
        /// </summary>
        private List<IListItemViewModel> GetSupportedItemsList()
        {
            List<IListItemViewModel> list = new List<IListItemViewModel>();
            if (wizardVM == null || wizardVM.ExplorerVM == null)
            {
                return list;
            }

            string[] supported = BrowseHelpers.GetImagesAndSequencesExtensions();

            var listItems = wizardVM.ExplorerVM.ListEntries.ToList();
            foreach (IListItemViewModel listItem in listItems)
            {
                IFile listFile = listItem.Wrapped as IFile;
                if (listFile == null)
                    continue;

                // Path.GetExtension keeps the dot, so "C:\x\IMG.JPG" becomes ".jpg" before the
                // lookup. A path with no extension gives an empty string, which is rejected unless
                // it appears in the supported list.
                string extension = System.IO.Path.GetExtension(listFile.FullPath).ToLowerInvariant();
                if (!supported.Contains(extension))
                    continue;

                list.Add(listItem);
            }
            return list;
        }

        private IListItemViewModel GetCurrent(List<IListItemViewModel> list)
        {
            // The cast holds because GetSupportedItemsList keeps only IFile entries. The result is
            // null if nothing has been loaded yet or if the loaded file is no longer listed.
            var currentVM = list.Where(x => string.Equals(((IFile)x.Wrapped).FullPath, lastLoadedImagePath, StringComparison.InvariantCultureIgnoreCase))
                                .FirstOrDefault();
            return currentVM;
        }

        /// <summary>
        /// Performs the necessary updates when ItemCount changes.
        /// </summary>
        protected override void UpdateItemCount()
        {
            // The count covers only supported image and sequence files, not every explorer entry.
            ItemCount = GetSupportedItemsList().Count;
        }

        /// <summary>
        /// Performs the necessary updates when ItemIndex changes.
        /// </summary>
        protected override void UpdateItemIndex()
        {
            var list = GetSupportedItemsList();
            var currentVM = GetCurrent(list);
            if (currentVM == null)
                return;

            // ItemIndex is one-based: the first supported file gives 1. If the current file is not
            // found, the earlier ItemIndex is left unchanged.
            ItemIndex = list.IndexOf(currentVM) + 1;
        }

        internal void LoadImageFromIOObject(IIOObject ioObj)
        {
            // The path is recorded after the load and before UpdateItemIndex, because GetCurrent
            // finds the position from it.
            var path = ioObj.FullPath;
            LoadImageFromFile(path);
            lastLoadedImagePath = path;
            UpdateItemIndex();
        }

        private void PreviousNext(int sign)
        {
            var list = GetSupportedItemsList();
            var currentVM = GetCurrent(list);
            if (currentVM == null)
                return;

            // There is no wrap-around. With 5 items and the current one at index 0, sign -1 gives
            // -1, and ElementAtOrDefault returns null. The same happens past index 4.
            int index = list.IndexOf(currentVM) + sign;
            var target = list.ElementAtOrDefault(index);
            if (target == null)
            {
                return; // nothing to select
            }

            // Loading goes through LoadImageFromIOObject so that lastLoadedImagePath and ItemIndex
            // follow the new image.
            LoadImageFromIOObject(target.Wrapped as IIOObject);
        }

        /// <summary>
        /// Advances to next image.
        /// </summary>
        protected override void Next()
        {
            PreviousNext(1);
        }

        /// <summary>
        /// Goes to previous image.
        /// </summary>
        protected override void Previous()
        {
            PreviousNext(-1);
        }

        /// <summary>
        /// Applies edits in specific manner.
        /// </summary>
        /// <param name="filePath">Target file path, for example: VALVOBEX0663.jpg</param>
        /// <param name="saveAs">Specifies whether saving as a new file or overwriting existing one or not.</param>
        /// <returns>Returns True if changes were successfully saved, False otherwise.</returns>
        protected override bool Save(string filePath = null, bool saveAs = false)
        {
            // With no explicit path, the save overwrites the file last loaded. If nothing has been
            // loaded yet, that path is still null when it reaches CommonSave.
            if (string.IsNullOrWhiteSpace(filePath))
                filePath = lastLoadedImagePath;

            return CommonSave(filePath, saveAs);
        }
    }

    /// <summary>
    /// Editor view model for report preview editing.
    /// </summary>
    public class ReportPreviewEditorViewModel : WizardEditorViewModel
    {
        /// <summary>
        /// The report whose ImageChanged event is subscribed. It is swapped whenever the wizard
        /// raises a change for its ReportViewModel property.
        /// </summary>
        private ReportStateViewModel reportViewModel;

        /// <summary>
        /// The image currently shown. LoadFromImageViewModel uses it to skip reloading the same
        /// image, and ProvideDisplayFileName and Save read from it.
        /// </summary>
        private ReportImageViewModel lastImageViewModel;

        /// <summary>
        /// The image where a Next or Previous chain began. It is set only while Retry runs, so
        /// nested calls share one start point and stop once they come back round to it.
        /// </summary>
        private ReportImageViewModel retryStartImageVM;

        private System.Lazy<string> reportViewModelPropertyName;
        private System.Lazy<string> selectedImageViewModelPropertyName;

        /// <summary>
        /// Initializes type instance.
        /// </summary>
        public ReportPreviewEditorViewModel(StateWizardViewModel wizardVM)
            : base(wizardVM)
        {
            // Property names compared in OnWizardPropertyChanged, resolved lazily from expressions
            // on StateWizardViewModel.
            reportViewModelPropertyName = new Lazy<string>(() =>
            {
                return Valvobex.Atlas.DocXEngine.Helpers.StaticReflection
                    .GetMemberName<StateWizardViewModel>(x => x.ReportViewModel);
            });

            selectedImageViewModelPropertyName = new Lazy<string>(() =>
            {
                return Valvobex.Atlas.DocXEngine.Helpers.StaticReflection
                    .GetMemberName<StateWizardViewModel>(x => x.SelectedImageVM);
            });

            // do not allow crop while in wizard
            IsCropEnabled = false;

            // do not allow show previous/next when in wizard
            IsPreviewsSwitchingEnabled = false;

            // update report vm reference
            UpdateReportViewModel();

            // track events
            wizardVM.PropertyChanged += OnWizardPropertyChanged;
        }

        private void OnWizardPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == reportViewModelPropertyName.Value)
            {
                UpdateReportViewModel();
            }
        }

        /// <summary>
        /// Clears the resources used by viewmodel.
        /// </summary>
        public override void Cleanup()
        {
            // The order matters. Report and wizard handlers are detached first.
            // LoadFromImageViewModel(null) then writes the wizard's selection, so it must run
            // before base.Cleanup sets wizardVM to null.
            UpdateReportViewModel(true);

            wizardVM.PropertyChanged -= OnWizardPropertyChanged;

            LoadFromImageViewModel(null);

            base.Cleanup();
        }

        private void UpdateReportViewModel(bool unloading = false)
        {
            // The old handler is removed before the reference changes, so a report never carries
            // two subscriptions from this editor.
            if (reportViewModel != null)
            {
                reportViewModel.ImageChanged -= OnReportViewModelImageChanged;
            }

            // When unloading, the reference is dropped instead of refreshed, and the counts are
            // left as they are.
            if (!unloading)
                reportViewModel = wizardVM.ReportViewModel;

            if (unloading)
                reportViewModel = null;

            if (reportViewModel != null)
            {
                reportViewModel.ImageChanged += OnReportViewModelImageChanged;
            }

            if (!unloading)
            {
                // Count and position are recomputed from the new report each time the report is
                // swapped.
                UpdateItemCount();
                UpdateItemIndex();
            }
        }

        private void OnReportViewModelImageChanged(object sender, ImageChangedEventArgs e)
        {
            // The count is adjusted by one per added or removed image instead of recounting. Other
            // change kinds leave it alone, and ItemIndex is not recomputed here.
            if (e.Change == ImageChanges.Added)
            {
                ItemCount += 1;
            }
            else if (e.Change == ImageChanges.Removed)
            {
                ItemCount -= 1;
            }
        }

        private void OnReportSectionsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateItemCount();
            UpdateItemIndex();
        }

        /// <summary>
        /// Performs the necessary updates when ItemIndex changes.
        /// </summary>
        protected override void UpdateItemIndex()
        {
            // Gives the one-based position in the flattened order of sections, groups and images.
            // Example: the first section has groups of 2 and 3 images, and the selected image is
            // the third in the second group, so the counter reaches 2+3 = 5. The result is -1 if
            // nothing is selected or the image is not in the report.
            var imageVM = wizardVM.SelectedImageVM;
            if (imageVM == null)
            {
                ItemIndex = -1;
                return;
            }

            var counter = 0;
            foreach (var sectionVM in wizardVM.ReportViewModel.SectionVMs)
            {
                foreach (var groupVM in sectionVM.GroupVMs)
                {
                    foreach (var imageItemVM in groupVM.ImageVMs)
                    {
                        counter++;

                        if (imageItemVM == imageVM)
                        {
                            ItemIndex = counter;
                            return;
                        }
                    }
                }
            }

            ItemIndex = -1;
        }

        /// <summary>
        /// Performs the necessary updates when ItemCount changes.
        /// </summary>
        protected override void UpdateItemCount()
        {
            // -1 means there is no report. It is kept apart from 0, which means a report with no
            // images.
            if (wizardVM == null || wizardVM.ReportViewModel == null)
            {
                ItemCount = -1;
                return;
            }

            // Same traversal as UpdateItemIndex, so the count and the position agree on the order.
            var counter = 0;
            foreach (var section in wizardVM.ReportViewModel.SectionVMs)
            {
                foreach (var group in section.GroupVMs)
                {
                    foreach (var item in group.ImageVMs)
                    {
                        counter++;
                    }
                }
            }

            ItemCount = counter;
        }

        internal bool LoadFromImageViewModel(ReportImageViewModel imageViewModel)
        {
            // Null clears the wizard's selection and the shown image. Cleanup relies on this path.
            if (imageViewModel == null)
            {
                wizardVM.SelectedImageVM = null;
                wizardVM.SelectedGroupVM = null;
                wizardVM.SelectedReportSectionVM = null;
                lastImageViewModel = imageViewModel;

                EditedImage = null;
            }
            else
            {
                // Selecting the image already shown returns true at once, without reloading and
                // without checking EditedImage.
                if (imageViewModel == lastImageViewModel)
                    return true;

                // Selection and lastImageViewModel are set before loading, so they point at this
                // image even when the load fails. Next and Previous rely on this to carry on from
                // the failed image.
                wizardVM.SelectedImageVM = imageViewModel;
                wizardVM.SelectedGroupVM = imageViewModel.GroupVM;
                wizardVM.SelectedReportSectionVM = imageViewModel.GroupVM.SectionVM;
                lastImageViewModel = imageViewModel;

                if (imageViewModel.HasImage)
                {
                    // Asks the parent container to provide the full file at its DiskPath, because
                    // the image is loaded from that path. An ImageType of "PHOTO" is passed on as
                    // a flag to the loader.
                    var fullImageFile = imageViewModel.ImageState.Full;
                    fullImageFile.ParentContainer.EnsureOnDisk(fullImageFile);

                    // load from file
                    this.LoadImageFromFile(fullImageFile.DiskPath, imageViewModel.ImageState.ImageType == "PHOTO", image =>
                    {
                        // apply edits, if any
                        this.ApplyToImage(fullImageFile.ParentContainer, fullImageFile, image);
                    });
                }
                else
                {
                    EditedImage = null;
                }

                // update index to reflect count change
                UpdateItemIndex();
            }

            // Success is read from EditedImage right after the load call. A false result makes
            // Next and Previous try the adjacent image.
            return (EditedImage != null);
        }

        /// <summary>
        /// Provides display file name.
        /// </summary>
        protected override string ProvideDisplayFileName(string loadedImageFullPath)
        {
            if (lastImageViewModel != null && lastImageViewModel.ImageState != null)
            {
                // The name comes from the image state's proxy file name when one exists, rather
                // than from the disk path. Otherwise the base naming is used.
                IImageFileInfo proxy = lastImageViewModel.ImageState.GetProxy() as IImageFileInfo;
                if (proxy != null)
                {
                    return proxy.FileName;
                }
            }

            return base.ProvideDisplayFileName(loadedImageFullPath);
        }

        /// <summary>
        /// Advances to next image.
        /// </summary>
        protected override void Next()
        {
            // Moves to the next image in the group. At the end of a group it moves to the first
            // image of the next group, and after the last group of the last section it wraps to
            // the first section.
            var groupVM = wizardVM.SelectedGroupVM;
            if (groupVM == null)
                return; // should not happen

            var index = groupVM.ImageVMs.IndexOf(wizardVM.SelectedImageVM);
            if (index == -1)
                return; // should not happen

            // In the outermost call the start is the current selection. Inside a retry chain the
            // start of the chain is kept.
            var startImageVM = retryStartImageVM ?? wizardVM.SelectedImageVM;

            if (index < groupVM.ImageVMs.Count - 1)
            {
                var nextImageVM = groupVM.ImageVMs.ElementAt(index + 1);
                var loaded = LoadFromImageViewModel(nextImageVM);
                // This recursion skips entries that fail to load. It stops on coming back to the
                // image it started from.
                if (!loaded)
                    Retry(Next, startImageVM, nextImageVM);   // try again with next image
            }
            else if (index == groupVM.ImageVMs.Count - 1)
            {
                ReportGroupViewModel nextGroupVM;
                var groupIndex = groupVM.SectionVM.GroupVMs.IndexOf(groupVM);
                if (groupIndex == groupVM.SectionVM.GroupVMs.Count - 1)
                {
                    var sectionIndex = groupVM.SectionVM.ReportVM.SectionVMs.IndexOf(groupVM.SectionVM);
                    if (sectionIndex == groupVM.SectionVM.ReportVM.SectionVMs.Count - 1)
                    {
                        // Sets the index to -1 so that the +1 below lands on 0. Example: with 3
                        // sections and the current one at index 2, the next is index 0.
                        sectionIndex = -1;
                    }
                    var nextSectionVM = groupVM.SectionVM.ReportVM.SectionVMs.ElementAtOrDefault(sectionIndex + 1);
                    if (nextSectionVM == null)
                        return; // should not happen

                    nextGroupVM = nextSectionVM.GroupVMs.FirstOrDefault();
                }
                else
                {
                    nextGroupVM = groupVM.SectionVM.GroupVMs.ElementAtOrDefault(groupIndex + 1);
                }

                if (nextGroupVM == null)
                    return; // should not happen

                // An empty next group ends navigation here instead of skipping on to a later
                // group.
                var nextImageVM = nextGroupVM.ImageVMs.FirstOrDefault();
                if (nextImageVM == null)
                    return; // should not happen

                var loaded = LoadFromImageViewModel(nextImageVM);
                if (!loaded)
                    Retry(Next, startImageVM, nextImageVM);  // try again with next image
            }
        }

        /// <summary>
        /// Stops once the image that just failed is the start image, meaning navigation has gone
        /// all the way round. Example: with images A, B, C and start A, B fails, so Next runs from
        /// B. Then C fails, so Next wraps to A. If A also fails, Retry(Next, A, A) returns.
        /// </summary>
        private void Retry(Action step, ReportImageViewModel startImageVM, ReportImageViewModel triedImageVM)
        {
            if (triedImageVM == startImageVM)
                return;

            // Only the call that set the start clears it. The finally block resets it even when
            // the step throws.
            var outermost = retryStartImageVM == null;
            retryStartImageVM = startImageVM;
            try
            {
                step();
            }
            finally
            {
                if (outermost)
                    retryStartImageVM = null;
            }
        }

        /// <summary>
        /// Goes to the previous image.
        /// </summary>
        protected override void Previous()
        {
            // Mirrors Next, moving to the last image of the previous group. It wraps from the
            // first section to the last only when there is more than one section, otherwise it
            // stops at the first image.
            var groupVM = wizardVM.SelectedGroupVM;
            if (groupVM == null)
                return; // should not happen

            var index = groupVM.ImageVMs.IndexOf(wizardVM.SelectedImageVM);
            if (index == -1)
                return; // should not happen

            var startImageVM = retryStartImageVM ?? wizardVM.SelectedImageVM;

            if (index > 0)
            {
                var prevImageVM = groupVM.ImageVMs.ElementAt(index - 1);
                var loaded = LoadFromImageViewModel(prevImageVM);
                if (!loaded)
                    Retry(Previous, startImageVM, prevImageVM);   // try again with previous image
            }
            else if (index == 0)
            {
                ReportGroupViewModel prevGroupVM;
                var groupIndex = groupVM.SectionVM.GroupVMs.IndexOf(groupVM);
                if (groupIndex == 0)
                {
                    var sectionIndex = groupVM.SectionVM.ReportVM.SectionVMs.IndexOf(groupVM.SectionVM);
                    if (sectionIndex == 0 && groupVM.SectionVM.ReportVM.SectionVMs.Count > 1)
                    {
                        // wrap around to the last section
                        sectionIndex = groupVM.SectionVM.ReportVM.SectionVMs.Count;
                    }
                    else if (sectionIndex == 0)
                        return; // cannot go further

                    var prevSectionVM = groupVM.SectionVM.ReportVM.SectionVMs.ElementAtOrDefault(sectionIndex - 1);
                    if (prevSectionVM == null)
                        return; // should not happen

                    // The last group and then its last image are taken, so stepping backwards
                    // lands at the end of the previous group.
                    prevGroupVM = prevSectionVM.GroupVMs.LastOrDefault();
                }
                else
                {
                    prevGroupVM = groupVM.SectionVM.GroupVMs.ElementAtOrDefault(groupIndex - 1);
                }
                if (prevGroupVM == null)
                    return; // should not happen

                var prevImageVM = prevGroupVM.ImageVMs.LastOrDefault();
                if (prevImageVM == null)
                    return; // should not happen

                var loaded = LoadFromImageViewModel(prevImageVM);
                if (!loaded)
                    Retry(Previous, startImageVM, prevImageVM);  // try again with previous image
            }
        }

        /// <summary>
        /// Applies edits in specific manner.
        /// </summary>
        /// <param name="filePath">Target file path, for example: VALVOBEX0663.jpg</param>
        /// <param name="saveAs">Specifies whether saving as a new file or overwriting existing one or not.</param>
        /// <returns>Returns True if changes were successfully saved, False otherwise.</returns>
        protected override bool Save(string filePath = null, bool saveAs = false)
        {
            // With no explicit path, the save targets the full image file's disk path of the image
            // shown. If that is unavailable too, saving reports false.
            if (string.IsNullOrWhiteSpace(filePath) &&
                lastImageViewModel != null &&
                lastImageViewModel.ImageState != null &&
                lastImageViewModel.ImageState.Full != null &&
                !string.IsNullOrWhiteSpace(lastImageViewModel.ImageState.Full.DiskPath))
            {
                filePath = lastImageViewModel.ImageState.Full.DiskPath;
            }

            if (string.IsNullOrWhiteSpace(filePath))
                return false;

            bool saved = CommonSave(filePath, saveAs);
            if (!saved)
                return false;

            // update report string representation
            if (!saveAs)
            {
                // Only an overwrite refreshes the report state for this image id. Save As leaves
                // the report pointing at the original file.
                UpdateImageInReport(reportViewModel.ReportState, lastImageViewModel.ImageState.Id);
            }

            return true;
        }
    }
}
