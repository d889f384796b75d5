/*
 * Lets the user view, filter, sort, add and remove the variables stored in the active Word
 * document, and keeps all edits in an in-memory list until the dialog is confirmed. Variables is
 * loaded once from the document's variable store. FilteredVariables is a view over it that is
 * rebuilt on every read, and each edit, filter change or sort raises a change on FilteredVariables
 * so the bound list reads it again. Ok runs Save, which compares the edited list with the store,
 * deletes names no longer present and adds new ones, then hands on to the base dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Common.Extensions;
using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Template.Editor.Extensions;
using Valvobex.Template.Editor.Helpers;

namespace Valvobex.Template.Editor.ViewModels
{
    public class EditDocumentVariablesViewModel : BaseDialogViewModel
    {
        private ListSortDirection sortDirection;
        private ICommand sortCommand;
        private ICommand newGuidToClipboardCommand;
        private ICommand addVariableCommand;
        private ICommand removeVariableCommand;
        private DocumentVariable selected;
        private ObservableCollection<DocumentVariable> variables;
        private ObservableCollection<DocumentVariable> filteredVariables;

        public ObservableCollection<DocumentVariable> FilteredVariables
        {
            get
            {
                // Recomputed on every read. It keeps entries whose name or value contains Filter,
                // ignoring case, then sorts them by name or by value. An empty filter matches
                // every entry, since IndexOf of an empty string returns 0. The direction starts as
                // ascending, because that is the enum's zero value.
                var result = sortDirection == ListSortDirection.Ascending
                    ? Variables.Where(filteredVariable => filteredVariable.Name.IndexOf(Filter, StringComparison.OrdinalIgnoreCase) >= 0 || filteredVariable.Value.IndexOf(Filter, StringComparison.OrdinalIgnoreCase) >= 0).OrderBy(c => sortByName ? c.Name : c.Value).ToList()
                    : Variables.Where(filteredVariable => filteredVariable.Name.IndexOf(Filter, StringComparison.OrdinalIgnoreCase) >= 0 || filteredVariable.Value.IndexOf(Filter, StringComparison.OrdinalIgnoreCase) >= 0).OrderByDescending(c => sortByName ? c.Name : c.Value).ToList();

                if (filteredVariables == null)
                {
                    filteredVariables = new ObservableCollection<DocumentVariable>();
                }
                else
                {
                    // The same collection instance is cleared and refilled instead of being
                    // replaced, so a binding that already holds it sees the new contents.
                    filteredVariables.Clear();
                }
                result.ForEach(t => filteredVariables.Add(t));

                return filteredVariables;
            }
            set
            {
                filteredVariables = value;
                OnPropertyChanged(() => FilteredVariables);
            }
        }

        public ObservableCollection<DocumentVariable> Variables
        {
            get
            {
                if (variables == null)
                {
                    // Loaded once from the active document. Later adds and removes change this
                    // list only; the document is written in Save.
                    variables = WordVariablesEnumerable().ToObservable();
                }
                return variables;
            }
        }

        private string filter = string.Empty;

        public string Filter
        {
            get { return filter; }
            set
            {
                if (filter == value)
                {
                    return;
                }
                filter = value;

                // The filtered list depends on Filter, so its change is raised here as well, which
                // makes the view rebuild it.
                OnPropertyChanged(() => FilteredVariables);
                OnPropertyChanged(() => Filter);
            }
        }

        public ICommand AddVariableCommand
        {
            get
            {
                return addVariableCommand ?? (addVariableCommand = new DelegateCommand(AddVariable));
            }
        }

        public ICommand RemoveVariableCommand
        {
            get
            {
                // This command can run only while a variable is selected.
                return removeVariableCommand ?? (removeVariableCommand = new DelegateCommand(RemoveVariable, () => Selected != null).ListenOn(this, x => x.Selected));
            }
        }

        public ICommand NewGuidToClipboardCommand
        {
            get
            {
                return newGuidToClipboardCommand ?? (newGuidToClipboardCommand = new DelegateCommand(NewGuidToClipboard));
            }
        }

        public DocumentVariable Selected
        {
            get
            {
                return selected;
            }
            set
            {
                if (selected == value)
                {
                    return;
                }
                selected = value;
                OnPropertyChanged(() => Selected);
            }
        }

        private void AddVariable()
        {
            // The number starts at the current count plus one and is raised until the name is not
            // taken yet, so a new variable never repeats an existing name.
            var index = Variables.Count + 1;
            // For example, with three variables and VALVOBEX_VAR_4 already present, index goes
            // from 4 to 5 and the new name is VALVOBEX_VAR_5.
            while (Variables.Any(v => string.Equals(v.Name, "VALVOBEX_VAR_" + index, StringComparison.OrdinalIgnoreCase)))
            {
                index++;
            }

            var variable = new DocumentVariable
                {
                    Name = "VALVOBEX_VAR_" + index,
                    Value = "[edit the value]"
                };
            Variables.Add(variable);
            OnPropertyChanged(() => FilteredVariables);
        }

        private void RemoveVariable()
        {
            DocumentVariable variable;
            // Matches on name and value together. If two entries share both, the first match is
            // removed.
            if (Selected != null && Variables.Any(v => v.Value.Equals(Selected.Value) && v.Name.Equals(Selected.Name)))
            {
                variable = Variables.First(v => v.Value.Equals(Selected.Value) && v.Name.Equals(Selected.Name));
                // The change is raised only if Remove actually found and removed the entry.
                if (Variables.Remove(variable))
                {
                    OnPropertyChanged(() => FilteredVariables);
                }
            }
        }

        protected override void Ok()
        {
            // Edits reach the document along this path, and they are written before the base
            // dialog handling runs.
            Save();
            base.Ok();
        }

        private void Save()
        {
            // Fetched again from whichever document is active at this moment.
            DocumentVariableStore variableStore = WordVariables();

            // Names are compared exactly here, case included, and any store entry whose name is
            // gone from the edited list is deleted. A renamed variable is therefore deleted under
            // its old name here and added under its new name below.
            List<DocumentVariable> removedVariables = WordVariablesEnumerable().Where(x => !Variables.Any(v => string.Equals(v.Name, x.Name))).ToList();
            foreach (DocumentVariable variable in removedVariables)
            {
                variableStore.Delete(variable.Name);
            }
            Log.Message("EditDocumentVariablesViewModel.Save(): Removed " + removedVariables.Count + " document variables");

            // A name counts as new when the store returns null for it. Blank or whitespace names
            // are not written.
            List<DocumentVariable> addedVariables = Variables.Where(x => variableStore.Get(x.Name) == null).Where(x => !string.IsNullOrWhiteSpace(x.Name)).ToList();
            foreach (DocumentVariable variable in addedVariables)
            {
                variableStore.Add(variable.Name, variable.Value);
            }
            Log.Message("EditDocumentVariablesViewModel.Save(): Added " + addedVariables.Count + " document variables");

            // This only logs a count: the entries flagged IsModified minus those just added. For
            // example, 5 flagged entries of which 2 are new gives 3.
            Log.Message("EditDocumentVariablesViewModel.Save(): Modified " + (Variables.Where(x => x.IsModified).Count() - addedVariables.Count) + " document variables");
        }

        private void NewGuidToClipboard()
        {
            Guid guid = Guid.NewGuid();
            // Only letters and digits are kept, so the hyphens are dropped and the 32 hex
            // characters remain.
            string guidText = new string(guid.ToString().Where(x => char.IsLetterOrDigit(x)).ToArray());
            Clipboard.SetText(guidText, TextDataFormat.Text);
        }

        private bool sortByName = true;

        private void SetSortParametersForVariables(string propertyName)
        {
            // Any column other than "Name" sorts by value.
            sortByName = propertyName.Equals("Name");
            // The direction flips on each call, whatever the column. Starting from ascending, the
            // first sort request, even one on Value, gives descending.
            sortDirection = sortDirection == ListSortDirection.Ascending
                                ? ListSortDirection.Descending
                                : ListSortDirection.Ascending;
            OnPropertyChanged(() => FilteredVariables);
        }

        public ICommand SortCommand
        {
            get
            {
                return sortCommand ?? (sortCommand = new DelegateCommand<string>(SetSortParametersForVariables));
            }
        }

        private static object CComVariant(object o)
        {
            return o;
        }

        private static DocumentVariableStore WordVariables()
        {
            // Reads the document that is active at call time, through the add-in's Word
            // application.
            return Globals.ThisAddIn.Application.Application.ActiveDocument.CachedVariables();
        }

        private static IEnumerable<DocumentVariable> WordVariablesEnumerable()
        {
            return WordVariables().All();
        }
    }
}
