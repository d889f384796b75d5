/*
 * Selectable models for data binding. SelectionModel holds an IsSelected flag, and
 * CollectionSelectionModel adds singular and plural titles, a field selection view model and a
 * PropertyInfo. Every setter except Property's compares the new value with the stored one and
 * raises PropertyChanged only on a real change. Repeated assignments of the same value therefore
 * do not notify bindings.
 */
using System;
using System.ComponentModel;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Template.Editor.ViewModels;
using System.Reflection;

namespace Valvobex.Template.Editor.Models
{
    public abstract class SelectionModel : Observable
    {
        #region Properties
        private bool isSelected;
        public bool IsSelected 
        { 
            get { return isSelected; }
            set
            {
                // Assigning the current value returns without raising PropertyChanged.
                if (isSelected == value)
                {
                    return;
                }

                isSelected = value;
                OnPropertyChanged(() => IsSelected);
            }
        }
        #endregion
    }

    public class CollectionSelectionModel : SelectionModel
    {
        #region Fields
        /// <summary>
        /// Titles start empty rather than null, so a binding reads an empty string before any title
        /// is set.
        /// </summary>
        private string singularTitle = string.Empty;
        private string pluralTitle = string.Empty;
        private FieldSelectionViewModel fieldModel;
        #endregion

        #region Properties
        public string SingularTitle
        {
            get
            {
                return singularTitle;
            }
            set
            {
                // string.Equals is ordinal and accepts null, so setting null over the initial
                // empty string counts as a change and notifies.
                if (string.Equals(singularTitle, value))
                {
                    return;
                }

                singularTitle = value;
                OnPropertyChanged(() => SingularTitle);
            }
        }

        public string PluralTitle
        {
            get
            {
                return pluralTitle;
            }
            set
            {
                if (string.Equals(pluralTitle, value))
                {
                    return;
                }

                pluralTitle = value;
                OnPropertyChanged(() => PluralTitle);
            }
        }

        /// <summary>
        /// The model storing the matching fields
        /// </summary>
        public FieldSelectionViewModel FieldModel 
        { 
            get { return fieldModel; }
            set
            {
                // Assigning the instance already held raises no notification.
                if (fieldModel == value)
                {
                    return;
                }
                fieldModel = value;
                OnPropertyChanged(() => FieldModel);
            }
        }

        /// <summary>
        /// Reference to the original PropertyInfo containing the list of collection items
        /// </summary>
        public PropertyInfo Property { get; set; }
        #endregion
    }
}
