/*
 * Combines the notifying, cloneable, wrapped, selectable, hierarchical, previewable and visibility
 * contracts for a list entry, and adds Update.
 */
using System;
using System.ComponentModel;

namespace Valvobex.Reporting.Common.Fxplr.Structures.Interfaces
{
    public interface IListItemViewModel : INotifyPropertyChanged,ICloneable,IWrapped,ISelectable,IHierarchical,IPreviewInfo,IIsVisible
    {
        void Update();
    }
}
