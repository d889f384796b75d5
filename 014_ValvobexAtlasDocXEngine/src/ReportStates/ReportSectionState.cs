/*
 * Holds one report section: its title, its data section name, a selection flag and the groups of
 * images it contains. It is the top of the ApplyContainer chain, passing the loaded container
 * through each group to every image and file. Title is a plain property; DataSectionName and
 * IsSelected notify on change.
 */
using System.Linq.Expressions;
using Valvobex.Atlas.DocXEngine.Containers;
using System.Collections.ObjectModel;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Newtonsoft.Json;

namespace Valvobex.Atlas.DocXEngine.ReportStates
{
    public class ReportSectionState : Observable
    {
        public string Title { get; set; }

        string dataSectionName;
        public string DataSectionName
        {
            get { return dataSectionName; }
            set
            {
                // Exact comparison, so a change of case alone notifies.
                if (string.Equals(dataSectionName, value))
                    return;
                dataSectionName = value;
                OnPropertyChanged(() => DataSectionName);
            }
        }

        bool isSelected;
        public bool IsSelected {
            get { return isSelected; }
            set {
                if (isSelected == value)
                    return;
                isSelected = value;
                OnPropertyChanged(() => IsSelected);
            }
        }

        ObservableCollection<GroupState> groupStates;
        /// <summary>
        /// Created on first read, so Groups is never null.
        /// </summary>
        public ObservableCollection<GroupState> Groups => groupStates ?? (groupStates = new ObservableCollection<GroupState>());

        /// <summary>
        /// Flows Container Context down to objects after container is loaded
        /// </summary>
        /// <param name="container"></param>
        public void ApplyContainer(IPackageContainer container)
        {
            foreach (var group in Groups)
            {
                group.ApplyContainer(container);
            }
        }
    }
}
