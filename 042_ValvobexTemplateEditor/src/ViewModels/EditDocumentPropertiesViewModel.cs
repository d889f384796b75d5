/*
 * Backs a dialog that lists, filters, sorts, adds and removes the custom properties of the active
 * Word document. Properties is loaded once from the document and holds every row.
 * FilteredProperties is a fresh, filtered and sorted copy built on each read, so every change to
 * the list, filter or sort raises its change notification to make the view read it again. Values
 * of existing properties are written to the document as soon as they are edited. Deletions and new
 * properties reach the document only in Save, which runs when the dialog is confirmed with OK.
 */
using System;
using Valvobex.Reporting.Common.Helpers;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using Microsoft.Office.Core;

namespace Valvobex.Template.Editor.ViewModels
{
    using Atlas.Wpf.Common.Commands;
    using Atlas.Wpf.Common.Extensions;
    using Atlas.Wpf.UI.ViewModels;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Atlas.DocXEngine.Maintenance;

    /// <summary>
    /// <see cref="EditDocumentPropertiesViewModel"/>
    /// </summary>
    public class EditDocumentPropertiesViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// Starts as Ascending, the enum's default value, and each sort request flips it.
        /// </summary>
        private ListSortDirection sortDirection;

        private string filter = string.Empty;

        private ICommand sortCommand;

        /// <summary>
        /// Chooses whether rows are ordered by Name or by Content.
        /// </summary>
        private bool sortByName = true;

        /// <summary>
        /// FilteredProperties
        /// </summary>
        public ObservableCollection<DocumentPropertyModel> FilteredProperties
        {
            get
            {
                // Keeps rows whose name or value contains Filter, ignoring case. An empty Filter
                // matches every row, since IndexOf returns 0 for it. The sort key is compared with
                // the default string comparer.
                var filteredList =
                (sortDirection == ListSortDirection.Ascending
                    ? Properties
                        .Where(filteredProperties =>
                            filteredProperties.Name.IndexOf(Filter, StringComparison.OrdinalIgnoreCase) >= 0 ||
                            filteredProperties.Content.IndexOf(Filter, StringComparison.OrdinalIgnoreCase) >= 0
                        )
                        .OrderBy(c => sortByName ? c.Name : c.Content)
                        .ToList()
                    : Properties
                        .Where(filteredProperties => filteredProperties.Name.IndexOf(Filter, StringComparison.OrdinalIgnoreCase) >= 0 || filteredProperties.Content.IndexOf(Filter, StringComparison.OrdinalIgnoreCase) >= 0)
                        .OrderByDescending(c => sortByName ? c.Name : c.Content)
                        .ToList()
                );

                // The result holds the same instances as Properties, so edits made through a filtered
                // row, including a new property's name or value, update the entry in Properties.
                var temp = new ObservableCollection<DocumentPropertyModel>();
                
                filteredList.ForEach(t =>
				{
					temp.Add(t);
                });
               
				
				return temp;
            }
        }

        /// <summary>
        /// Filter
        /// </summary>
        public string Filter
        {
            get => filter;
            set
            {
                if (filter == value)
                {
                    return;
                }

                filter = value;
                // FilteredProperties is computed, so the view refreshes it only when notified
                // here.
                OnPropertyChanged(() => FilteredProperties);
                OnPropertyChanged(() => Filter);
            }
        }

        /// <summary>
        /// Properties
        /// </summary>
        public ObservableCollection<DocumentPropertyModel> Properties
        {
            get
            {
                if (properties == null)
                {
                    // This list is built on first access only, so properties added to the document
                    // later are not picked up.
                    properties = new ObservableCollection<DocumentPropertyModel>();

                    // Hook up the current document's properties
                    WordPropertiesEnumerable().ToList().ForEach(v =>
                    {
                        properties.Add(new DocumentPropertyModel { WordProperty = v });
                    });
                }

                return properties;
            }
        }

        private ObservableCollection<DocumentPropertyModel> properties;

        /// <summary>
        /// Selected
        /// </summary>
        public DocumentPropertyModel Selected
        {
            get => selected;
            set
            {
                // Rows are compared by reference, since two rows can hold the same name and value.
                if (ReferenceEquals(selected, value))
                {
                    return;
                }

                selected = value;
                OnPropertyChanged(() => Selected);
            }
        }

        private DocumentPropertyModel selected;

        private void AddProperty()
        {
            // Starts one past the row count and climbs until the name is free, ignoring case: with
            // three rows and VALVOBEX_PROP_4 taken, the new row gets VALVOBEX_PROP_5.
            var index = Properties.Count + 1;
            while (Properties.Any(p => string.Equals(p.Name, "VALVOBEX_PROP_" + index, StringComparison.OrdinalIgnoreCase)))
            {
                index++;
            }

            // WordProperty is still null here, so Name accepts the value, and setting Content
            // marks the row as modified.
            var document = new DocumentPropertyModel
            {
                Name = "VALVOBEX_PROP_" + index,
                Content = LT.T("Addin_ReportProperties_EditValueHint"),
            };
            
            Properties.Add(document);

            OnPropertyChanged(() => FilteredProperties);
        }

        private void RemoveProperty()
        {
            // The property to remove is matched by name and value rather than by reference.
            if (Selected != null &&
                Properties.Any(v => v.Content.Equals(Selected.Content) &&
                                    v.Name.Equals(Selected.Name)))
            {
                // If several rows share the selected name and value, the first of them in
                // Properties is removed.
                var selected = Properties.First(v => v.Content.Equals(Selected.Content) &&
                                                     v.Name.Equals(Selected.Name));
                if (Properties.Remove(selected))
                {
                    OnPropertyChanged(() => FilteredProperties);
                }
            }
        }

        /// <summary>
        /// OK
        /// </summary>
        protected override void Ok()
        {
            // Changes are written to the document before base.Ok runs.
            Save();
            base.Ok();
        }

        private void Save()
        {
            // Removing user document variables where deleted from the GUI
            var deleteList = WordPropertiesEnumerable().Where(x => !Properties.Any(v => v.WordProperty != null && string.Equals(v.WordProperty.Name, x.Name))).ToList();
            // A document property is deleted when no linked row carries its name any more. This
            // covers rows removed in the dialog and rows that lost their link after an error.
            foreach (Microsoft.Office.Core.DocumentProperty documentItem in deleteList)
            {
                documentItem.Delete();
            }
            Log.Debug($"EditDocumentPropertiesViewModel.Save(): Removed {deleteList.Count} document properties");

            // Only rows without a link are new. Those with a blank name are skipped and never
            // added, and each of the others is added as a string property not linked to content.
            var pList = Properties.Where(x => x.WordProperty == null).Where(x => !string.IsNullOrWhiteSpace(x.Name)).ToList();
            foreach (var property in pList)
            {
                WordProperties().Add(Name: property.Name,
                    Type: MsoDocProperties.msoPropertyTypeString,
                    LinkToContent: false,
                    Value: property.Content);

            }
            Log.Debug($"EditDocumentPropertiesViewModel.Save(): Added {pList.Count} document properties");
            // New rows count as modified because their Content was set when they were created, so
            // they are subtracted here: five modified rows with two added gives three.
            Log.Debug($"EditDocumentPropertiesViewModel.Save(): Modified {Properties.Where(x => x.IsModified).Count() - pList.Count} document variables");
        }

        private void NewGuidToClipboard()
        {
            var guid = Guid.NewGuid();

            // Guid.ToString() gives the hyphenated 36-character form, and keeping letters and
            // digits leaves its 32 hex digits.
            var filtered = new string(guid.ToString().Where(x => char.IsLetterOrDigit(x)).ToArray());

            // Set Control + V (paste)
            Clipboard.SetText(filtered, TextDataFormat.Text);
        }

        private void SetSortParameterForProperties(string propertyName)
        {
            // Any name other than "Name", compared case-sensitively, sorts by Content.
            sortByName = propertyName.Equals("Name");

            // The direction toggles on every call, even when the sort column changes.
            sortDirection = sortDirection == ListSortDirection.Ascending
                        ? ListSortDirection.Descending
                        : ListSortDirection.Ascending;

            OnPropertyChanged(() => FilteredProperties);
        }

        /// <summary>
        /// AddPropertyCommand
        /// </summary>
        public ICommand AddPropertyCommand => addPropertyCommand ?? (addPropertyCommand = new DelegateCommand(AddProperty));

        /// <summary>
        /// RemovePropertyCommand
        /// </summary>
        public ICommand RemovePropertyCommand => removePropertyCommand ?? (removePropertyCommand = DelegateCommandExtensions.ListenOn(new DelegateCommand(RemoveProperty, () => Selected != null), this, x => x.Selected));

        private ICommand addPropertyCommand;

        private ICommand removePropertyCommand;

        /// <summary>
        /// SortCommand
        /// </summary>
        public ICommand SortCommand => sortCommand ?? (sortCommand = new DelegateCommand<string>(SetSortParameterForProperties));

        private static dynamic CComVariant(dynamic o) => o;

        /// <summary>
        /// Reads the active document on each call, so it follows whichever document is active at
        /// that moment, and the Cast in WordPropertiesEnumerable walks that collection anew each
        /// time.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        private static DocumentProperties WordProperties() => (DocumentProperties)Globals.ThisAddIn.Application.Application.ActiveDocument.CustomDocumentProperties;
        private static System.Collections.Generic.IEnumerable<Microsoft.Office.Core.DocumentProperty> WordPropertiesEnumerable() => WordProperties().Cast<Microsoft.Office.Core.DocumentProperty>();
    }
}
