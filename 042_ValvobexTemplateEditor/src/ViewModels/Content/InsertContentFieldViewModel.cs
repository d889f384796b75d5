/*
 * Holds a dialog's choice of one content-field group for a proxy type, with the first group
 * selected at the start; its setters raise property-change notifications only when the value
 * actually changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Reporting.Common.ViewModels.Content;

namespace Valvobex.Template.Editor.ViewModels.Content
{
    /// <summary>
    /// Picks one field out of groups of content fields for a proxy object type.
    /// </summary>
    public class InsertContentFieldViewModel : BaseDialogViewModel
    {
        private ContentFieldsGroup selectedGroup;
        /// <summary>
        /// Starts true; the table insert turns it off before showing the dialog, because table rows
        /// get their labels anyway.
        /// </summary>
        private bool isInsertingLabelApplicable = true;

        public InsertContentFieldViewModel(Type proxyType, object proxy, params ContentFieldsGroup[] groups)
        {
            ProxyType = proxyType;
            Proxy = proxy;
            // A null groups argument gives an empty collection, so Groups is never null.
            Groups = new ObservableCollection<ContentFieldsGroup>(groups ?? new ContentFieldsGroup[0]);
            // Null when there are no groups, so readers of SelectedGroup must check for null.
            selectedGroup = Groups.FirstOrDefault();
        }

        public Type ProxyType { get; private set; }
        public object Proxy { get; private set; }
        public ObservableCollection<ContentFieldsGroup> Groups { get; private set; }

        public ContentFieldsGroup SelectedGroup
        {
            get { return selectedGroup; }
            set
            {
                // Returning on an equal value keeps a binding from being notified when nothing
                // changed.
                if (selectedGroup == value)
                    return;
                selectedGroup = value;
                OnPropertyChanged(() => SelectedGroup);
            }
        }

        /// <summary>
        /// Whether the dialog offers to insert the field's label with it.
        /// </summary>
        public bool IsInsertingLabelApplicable
        {
            get { return isInsertingLabelApplicable; }
            set
            {
                if (isInsertingLabelApplicable == value)
                    return;
                isInsertingLabelApplicable = value;
                OnPropertyChanged(() => IsInsertingLabelApplicable);
            }
        }
    }
}
