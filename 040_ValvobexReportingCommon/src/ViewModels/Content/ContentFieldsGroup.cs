/*
 * Observable view-model holding a titled, ordered collection of content fields and the one
 * currently selected. It also holds the proxy type those fields read from and an optional
 * identifier.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Reporting.Common.ViewModels.Content
{
    public class ContentFieldsGroup : Observable
    {
        private string title;

        #region Title

        public string Title
        {
            get
            {
                return title;
            }

            set
            {
                // Uses ordinal comparison and raises no notification when the title is unchanged.
                if (string.Equals(title, value))
                {
                    return;
                }

                title = value;
                OnPropertyChanged(() => Title);
            }
        }

        #endregion

        public string Identifier { get; set; }

        public Type ProxyType { get; set; }

        #region Fields

        private ObservableCollection<ContentField> fields;

        public ObservableCollection<ContentField> Fields
        {
            get
            {
                // Created on first access, so Fields never returns null and callers can add to it
                // right away. There is no setter, so the collection instance stays the same.
                return fields ?? (fields = new ObservableCollection<ContentField>());
            }
        }

        #endregion

        #region SelectedField

        private ContentField selectedField;

        public ContentField SelectedField
        {
            get
            {
                return selectedField;
            }

            set
            {
                // Compares by reference, so assigning a different but equal field object still
                // raises a change.
                if (ReferenceEquals(selectedField, value))
                {
                    return;
                }

                selectedField = value;
                OnPropertyChanged(() => SelectedField);
            }
        }

        #endregion


    }
}
