/*
 * Builds the list of collection-valued properties that a template can iterate over, found by
 * reflection on ProxyType, and tracks which one is chosen along with free text for an index. Each
 * option carries a nested FieldSelectionViewModel aimed at the collection's element type, so
 * choosing a collection leads on to choosing a field inside it. ProxyType has to be set before
 * Options is first read, because the list is built once and cached. Selected then defaults to the
 * first option.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Template.Editor.Models;

namespace Valvobex.Template.Editor.ViewModels
{
    internal class CollectionSelectionViewModel : SelectionDialogViewModel<CollectionSelectionModel>
    {
        private ObservableCollection<CollectionSelectionModel> options;
        private CollectionSelectionModel selected;
        private string indexText;

        public CollectionSelectionViewModel()
        {
            ProxyType = typeof(IR);
            AreAllSelected = true;
        }

        public Type ProxyType { get; set; }

        public override ObservableCollection<CollectionSelectionModel> Options
        {
            get
            {
                if (options == null)
                {
                    var allModels = new List<CollectionSelectionModel>();

                    foreach (PropertyInfo x in ProxyType.GetProperties())
                    {
                        HideInEditorAttribute hideAttribute = x.GetCustomAttribute<HideInEditorAttribute>(true);
                        if (hideAttribute != null)
                        {
                            continue;
                        }
                        // Only properties carrying a LabelAttribute with a plural label count as
                        // collections. Properties with only a singular label are left to
                        // FieldSelectionViewModel.
                        var propertyLabelAttribute = x.GetCustomAttributes(true).Where(x3 => x3 is LabelAttribute).FirstOrDefault() as LabelAttribute;
                        if (propertyLabelAttribute == null || !propertyLabelAttribute.HasPluralLabel)
                        {
                            continue;
                        }
                        // A C# indexer appears to reflection as a property named Item, so this
                        // finds the indexer and its return type, which is the element type. Types
                        // without an indexer are skipped.
                        PropertyInfo key = x.PropertyType.GetProperty("Item");
                        if (key == null)
                        {
                            continue;
                        }
                        allModels.Add(new CollectionSelectionModel
                        {
                            SingularTitle = propertyLabelAttribute.SingularLabel,
                            PluralTitle = propertyLabelAttribute.PluralLabel,
                            Property = x,
                            FieldModel = new FieldSelectionViewModel
                                             {
                                                 ProxyType = key.PropertyType
                                             }
                        });
                    }

                    // Sorted by plural title, so a proxy with Orders and Customers lists Customers
                    // first.
                    options = allModels.OrderBy(x => x.PluralTitle).ToObservable();
                }
                return options;
            }
        }

        public CollectionSelectionModel Selected
        {
            // On first read this falls back to the first option and keeps it. With no options it
            // stays null.
            get { return selected ?? (selected = Options.FirstOrDefault()); }
            set
            {
                // Null is ignored, so the view cannot clear the choice, and the same reference
                // raises no change event.
                if (selected == value || value == null)
                {
                    return;
                }
                selected = value;
                OnPropertyChanged(() => Selected);
            }
        }

        public string IndexText
        {
            get
            {
                return indexText;
            }
            set
            {
                // The comparison ignores case, so changing "a" to "A" counts as no change and the
                // old text stays. Null becomes an empty string, but assigning null while the field
                // is still null returns here, and the field stays null.
                if (string.Equals(indexText, value, StringComparison.InvariantCultureIgnoreCase))
                {
                    return;
                }
                if (value == null)
                {
                    indexText = string.Empty;
                }
                else
                {
                    indexText = value;
                }
                OnPropertyChanged(() => IndexText);
            }
        }

        public override bool AreAllSelected { get; set; }
    }
}
