/*
 * Keeps one report section's groups in step with its ReportSectionState, creating a
 * ReportGroupViewModel per GroupState. It also provides a display name and a 1-based order label.
 * ReportStateViewModel creates these objects, and ReportVM must be set before SectionState,
 * because building groups raises image events through it.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Valvobex.Atlas.DocXEngine.ReportStates;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.Common.MarkupExtensions.Localization;
namespace Valvobex.Reporting.Common.ViewModels.Report
{
    public class ReportSectionStateViewModel : Observable
    {
        private string sectionName;
        private string order;
        private ReportSectionState sectionState;
        private ReportStateViewModel reportVm;
        private ObservableCollection<ReportGroupViewModel> groupVMs;

        public string SectionName
        {
            get
            {
                // The name is computed at the first read while SectionState is set, then cached.
                // Later changes to ReportVM or the template do not alter it.
                if (sectionName == null && SectionState != null)
                {
                    if (ReportVM != null && ReportVM.ReportState != null && ReportVM.ReportState.TemplateAnalysis != null)
                    {
                        // Repeatable sections are counted by type through OfType. With zero or one
                        // of them, the name is empty. With two or more, each section shows its
                        // DataSectionName, or the localized default in parentheses when that is
                        // blank.
                        int repeatableSectionCount = ReportVM.ReportState.TemplateAnalysis.Sections
                            .OfType<Valvobex.Atlas.DocXEngine.TemplateParts.RepeatableSection>().Count();
                        if (repeatableSectionCount < 2)
                        {
                            sectionName = string.Empty;
                        }
                        else
                        {
                            sectionName = SectionState.DataSectionName;
                            if (string.IsNullOrWhiteSpace(sectionName))
                            {
                                sectionName = "(" + LocText.GetString("Wizard_DataSection_Default") + ")";
                            }
                        }
                    }
                    else
                    {
                        sectionName = string.Empty;
                    }
                }
                return sectionName;
            }
        }

        public string Order
        {
            get { return order; }
            set
            {
                if (string.Equals(order, value, StringComparison.InvariantCultureIgnoreCase))
                {
                    return;
                }

                order = value;
                OnPropertyChanged(() => Order);
            }
        }

        internal void UpdateOrder(int sectionOrder = -1)
        {
            // With no argument, the position is looked up in ReportState.Sections. A section not
            // found there gets IndexOf -1, which yields the label "0".
            if (sectionOrder == -1)
            {
                if (SectionState == null || ReportVM == null || ReportVM.ReportState == null)
                {
                    Order = string.Empty;
                    return;
                }
                sectionOrder = ReportVM.ReportState.Sections.IndexOf(SectionState);
            }
            // The label is 1-based: index 0 gives "1", index 2 gives "3".
            string s = (sectionOrder + 1).ToString();
            if (!string.Equals(s, Order))
            {
                Order = s;
            }
        }

        public ReportSectionState SectionState
        {
            get { return sectionState; }
            set
            {
                if (sectionState == value)
                {
                    return;
                }

                // Each old group is released, which raises Removed for its image VMs, before the
                // list is cleared.
                if (sectionState != null)
                {
                    sectionState.Groups.CollectionChanged -= OnSectionStateGroupsChanged;
                    foreach (var groupVM in GroupVMs)
                    {
                        groupVM.Release();
                    }
                    GroupVMs.Clear();
                }

                sectionState = value;
                if (value != null)
                {
                    // The handler is attached before the existing groups are built, and one group
                    // VM is built for each group in order.
                    value.Groups.CollectionChanged += OnSectionStateGroupsChanged;
                    foreach (var addedItem in value.Groups)
                    {
                        NewReportGroup(addedItem);
                    }
                }
                OnPropertyChanged(() => SectionState);
            }
        }

        public ReportStateViewModel ReportVM
        {
            get { return reportVm; }
            set
            {
                if (reportVm == value)
                {
                    return;
                }
                reportVm = value;
                OnPropertyChanged(() => ReportVM);
            }
        }

        internal void Release()
        {
            // SectionState is cleared while reportVm is still set, because releasing groups raises
            // image events through ReportVM. Only then is the field cleared, without a change
            // notification.
            SectionState = null;
            reportVm = null;
        }


        private void OnSectionStateGroupsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // If items are being removed, remove corresponding VMs.
            if (e.OldItems != null)
            {
                // Group VMs are matched to removed states with ==, removed from GroupVMs, and then
                // released.
                foreach (GroupState removedItem in e.OldItems)
                {
                    var removedState = removedItem;
                    var groupVM = GroupVMs
                        .Where(x => x.GroupState == removedState)
                        .FirstOrDefault();

                    if (groupVM != null)
                    {
                        GroupVMs.Remove(groupVM);
                        groupVM.Release();
                    }
                }
            }

            if (e.NewItems != null)
            {
                // New group VMs are appended to the end of GroupVMs, whatever index the group has
                // in Groups.
                foreach (GroupState addedItem in e.NewItems)
                {
                    NewReportGroup(addedItem);
                }
            }
        }

        private void NewReportGroup(GroupState groupState)
        {
            // The order matters. The VM must be in GroupVMs before UpdatePlaceholders so it can
            // find its index. Placeholders must exist before GroupState is set so that images fill
            // them instead of being appended.
            var groupVM = new ReportGroupViewModel
            {
                SectionVM = this
            };
            GroupVMs.Add(groupVM);
            groupVM.UpdatePlaceholders();
            groupVM.GroupState = groupState;
        }


        public ObservableCollection<ReportGroupViewModel> GroupVMs
        {
            get
            {
                return groupVMs ?? (groupVMs = new ObservableCollection<ReportGroupViewModel>());
            }
        }
    }
}
