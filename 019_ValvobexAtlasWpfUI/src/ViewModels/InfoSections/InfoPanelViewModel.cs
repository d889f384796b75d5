using System;
using System.Linq;
using System.Windows;
using Valvobex.Atlas.Wpf.Common.Commands;
using System.Windows.Controls;
using Valvobex.Atlas.Wpf.UI.Controls.InfoSections;
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Atlas.Wpf.UI.ViewModels.InfoSections
{
    /// <summary>
    /// Says which section changed and which setting, so listeners can copy or save it.
    /// </summary>
    public class SettingChangedEventArgs : EventArgs
    {
        public InfoSectionViewModel SourceInfoSection { get; set; }

        public String PropertyName { get; set; }
    }

    /// <summary>
    /// Per-section layout state: position, expanded state and the width of the left column.
    /// </summary>
    public class InfoSectionSettings : Observable
    {
        private int sectionOrder;
        public int SectionOrder
        {
            get
            {
                return sectionOrder;
            }
            set
            {
                if (sectionOrder == value)
                    return;

                sectionOrder = value;
                OnPropertyChanged(() => SectionOrder);
            }
        }

        /// <summary>
        /// Sections start expanded unless a stored setting says otherwise.
        /// </summary>
        private Boolean isExpanded = true;
        public Boolean IsExpanded
        {
            get
            {
                return isExpanded;
            }
            set
            {
                if (isExpanded == value)
                    return;

                isExpanded = value;
                OnPropertyChanged(() => IsExpanded);
            }
        }

        private GridLength leftColumnWidth;
        public GridLength LeftColumnWidth
        {
            get
            {
                return leftColumnWidth;
            }
            set
            {
                if (leftColumnWidth == value)
                    return;

                leftColumnWidth = value;
                OnPropertyChanged(() => LeftColumnWidth);
            }
        }
    }

    /// <summary>
    /// Base marker; the derived attributes say which image view model kinds a section applies to.
    /// </summary>
    public class ValidForAttribute : Attribute { }
    /// <summary>
    /// ValidForAttribute for a InfoSectionViewModel deriving from an ImageBaseViewModel.
    /// </summary>
    public class ValidForImageBaseAttribute : ValidForAttribute { }

    /// <summary>
    /// ValidForAttribute for a InfoSectionViewModel deriving from an ThermalImageFileViewModel.
    /// </summary>
    public class ValidForThermalImageFileAttribute : ValidForAttribute { }

    /// <summary>
    /// ValidForAttribute for a InfoSectionViewModel deriving from a (Fusion)ThermalImageViewModel.
    /// </summary>
    public class ValidForThermalImageAttribute : ValidForAttribute { }

    /// <summary>
    /// ValidForAttribute for a InfoSectionViewModel deriving from a VisualImageFileViewModel.
    /// </summary>
    public class ValidForVisualImageFileAttribute : ValidForAttribute { }

    /// <summary>
    /// ValidForAttribute for a InfoSectionViewModel deriving from a VisualImageViewModel.
    /// </summary>
    public class ValidForVisualImageAttribute : ValidForAttribute { }
}
