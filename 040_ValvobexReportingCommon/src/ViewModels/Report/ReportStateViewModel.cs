/*
 * Serves as the root of the report view-model tree, keeping one ReportSectionStateViewModel per
 * section of the ReportState and renumbering their order labels. The ImageChanged event is raised
 * by group VMs whenever an image VM is added or removed anywhere below. Replacing or releasing
 * ReportState releases every section, which releases their groups and images.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Reporting.Common.ViewModels.Report;

namespace Valvobex.Reporting.Common.ViewModels.Report
{
    public class ReportStateViewModel : Observable
    {
        private ReportState reportState;
        private ObservableCollection<ReportSectionStateViewModel> sectionVMs;

        public ReportState ReportState
        {
            get { return reportState; }
            set
            {
                if (reportState == value)
                {
                    return;
                }

                if (reportState != null)
                {
                    // The old report's handler is detached and its section VMs are released before
                    // the list is cleared.
                    reportState.Sections.CollectionChanged -= OnReportSectionsChanged;
                    foreach (var sectionVM in SectionVMs)
                    {
                        sectionVM.Release();
                    }
                    SectionVMs.Clear();
                }
                reportState = value;
                if (value != null)
                {
                    value.Sections.CollectionChanged += OnReportSectionsChanged;
                    foreach (var addedItem in value.Sections)
                    {
                        NewReportSection(addedItem);
                    }
                }
                OnPropertyChanged(() => ReportState);
            }
        }

        private void OnReportSectionsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // If items are being removed, remove corresponding VMs.
            if (e.OldItems != null)
            {
                foreach (ReportSectionState removedItem in e.OldItems)
                {
                    var removedState = removedItem;
                    var sectionVM = SectionVMs
                        .Where(x => x.SectionState == removedState)
                        .FirstOrDefault();

                    if (sectionVM != null)
                    {
                        SectionVMs.Remove(sectionVM);
                        sectionVM.Release();
                    }
                }
                // After removals every remaining section is renumbered by position. For example,
                // removing the second of three sections relabels the rest "1" and "2".
                for(int i = 0; i < SectionVMs.Count; i++)
                {
                    SectionVMs[i].UpdateOrder(i);
                }
            }

            if (e.NewItems != null)
            {
                foreach (ReportSectionState addedItem in e.NewItems)
                {
                    // The VM is inserted at the section's own index in ReportState.Sections. If
                    // IndexOf returns -1, NewReportSection appends it instead.
                    int index = ReportState.Sections.IndexOf(addedItem);

                    NewReportSection(addedItem, index);
                }
            }
        }


        internal void Release()
        {
            ReportState = null;
        }


        /// <summary>
        /// Call to format a new VM for a model that was added to the report,
        /// and add the VM to the appropriate collection.
        /// </summary>
        /// <param name="addedItem"></param>
        /// <param name="index"></param>
        private void NewReportSection(ReportSectionState addedItem, int index = -1)
        {
            // ReportVM is assigned before SectionState in the initializer, because setting
            // SectionState builds groups and placeholders that need ReportVM.
            var sectionVM = new ReportSectionStateViewModel
            {
                ReportVM = this,
                SectionState = addedItem
            };
            // The initial build passes -1 and appends in order. Only the new VM is then numbered,
            // by looking up its own position.
            if (index == -1)
            {
                SectionVMs.Add(sectionVM);
            }
            else
            {
                SectionVMs.Insert(index, sectionVM);
                for (int i = 0; i < SectionVMs.Count; i++)
                {
                    SectionVMs[i].UpdateOrder(i);
                }
            }
            // After an insert the other sections are renumbered as well, so every section's label
            // is current.
            sectionVM.UpdateOrder();
            // groupVM automatically inserted with sectionState in sectionState setter
        }

        /// <summary>
        /// Created lazily, so it is never null.
        /// </summary>
        public ObservableCollection<ReportSectionStateViewModel> SectionVMs
        {
            get
            {
                return sectionVMs ?? (sectionVMs = new ObservableCollection<ReportSectionStateViewModel>());
            }
        }

        public event EventHandler<ImageChangedEventArgs> ImageChanged;
        internal void RaiseImageChanged(ReportImageViewModel imageVM, ImageChanges change)
        {
            // The handler is copied to a local before the null check. With no subscribers nothing
            // is raised.
            var handler = ImageChanged;
            if (handler != null)
            {
                handler(this, new ImageChangedEventArgs
                {
                    Change = change,
                    ImageViewModel = imageVM
                });
            }
        }
    }
}
