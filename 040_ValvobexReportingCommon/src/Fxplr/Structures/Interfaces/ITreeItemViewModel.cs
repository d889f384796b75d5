/*
 * Combines the same view-model contracts as a list entry, and adds an expansion state, Update, and
 * AssignParent to attach the item under another tree item.
 */
using System;
using System.ComponentModel;

namespace Valvobex.Reporting.Common.Fxplr.Structures.Interfaces
{
    public interface ITreeItemViewModel : INotifyPropertyChanged,ICloneable,IWrapped,ISelectable,IHierarchical,IPreviewInfo,IIsVisible
    {
        bool IsExpanded { get; set; }
        void AssignParent(ITreeItemViewModel parent);
        void Update();
    }
}
