/*
 * Edits the Word document's custom properties as an in-memory list of label and content pairs
 * shown in a dialog. The list is read from the document the first time Options is accessed, and
 * the add, move and select-all commands change only that list. Ok takes a snapshot of the
 * document's properties, creates properties for new labels, rewrites those whose text changed, and
 * refreshes the document's fields. The dialog is then closed through the base class even if
 * writing failed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Valvobex.Atlas.DocXEngine;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Common.Extensions;
using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.ViewModels;
using Valvobex.Template.Editor.Extensions;
using Microsoft.Office.Tools.Word;

namespace Valvobex.Template.Editor.ViewModels
{
    public class ReportPropertiesViewModel : BaseDialogViewModel, IReportPropertiesViewModel
    {
        #region Fields

        /// <summary>
        /// Word document whose CustomDocumentProperties are read and written; nothing is read from
        /// it until Options is first accessed.
        /// </summary>
        private readonly Microsoft.Office.Tools.Word.Document document;

        /// <summary>
        /// Backing list for Options; null until the first read, then filled once from the document
        /// and kept for the dialog's lifetime.
        /// </summary>
        private ObservableCollection<UserProperty> options;
        private bool areAllSelected;

        private ICommand addPropertyCommand;
        private ICommand addDefaultCommand;
        private UserProperty selected;
        private ICommand moveUpCommand;
        private ICommand moveDownCommand;

        #endregion

        #region Initialize

        public ReportPropertiesViewModel(Microsoft.Office.Tools.Word.Document document)
        {
            this.document = document;
        }

        #endregion

        #region Commands

        public void AddProperty()
        {
            // New entries go to the top, already ticked, with localized placeholder text; the
            // label is not checked against existing ones, so when two entries share a new label Ok
            // writes only the first.
            Options.Insert(0, new UserProperty
            {
                Label = LT.T("Inserting_ReportProperties_NewPropertyName"),
                Content = LT.T("Inserting_ReportProperties_NewPropertyValue"),
                IsSelected = true
            });
        }

        public void AddDefault()
        {
            // Each pair holds a localized label and its starting content; the inspection date is
            // today's date in the current culture's short format, and every other default starts
            // as a dash.
            var items = new[]
            {
                Tuple.Create(LT.T("Inserting_ReportProperties_Default_Customer"), "-"),
                Tuple.Create(LT.T("Inserting_ReportProperties_Default_ContactPerson"), "-"),
                Tuple.Create(LT.T("Inserting_ReportProperties_Default_Phone"), "-"),
                Tuple.Create(LT.T("Inserting_ReportProperties_Default_Email"), "-"),

                Tuple.Create(LT.T("Inserting_ReportProperties_Default_Thermographer"), "-"),
                Tuple.Create(LT.T("Inserting_ReportProperties_Default_InspectionDate"), DateTime.Now.ToShortDateString()),

                Tuple.Create(LT.T("Inserting_ReportProperties_Default_Author"), "-"),
                Tuple.Create(LT.T("Inserting_ReportProperties_Default_Title"), "-"),
                Tuple.Create(LT.T("Inserting_ReportProperties_Default_Subject"), "-"),
            };

            // Defaults are appended only for labels not yet in the list, so a second run adds
            // nothing; for example, if a Customer entry already exists, the other eight are added
            // below the existing items.
            items
                .Where(x => !Options.Any(o => o.Label == x.Item1))
                .ToList()
                .ForEach(x => Options.Add(new UserProperty { Label = x.Item1, Content = x.Item2 }));
        }


        #endregion

        #region Methods

        private Microsoft.Office.Core.DocumentProperties WordProperties()
        {
            // Shared by the enumeration helper and by Ok, which creates properties through the
            // returned collection.
            return document.CustomDocumentProperties as Microsoft.Office.Core.DocumentProperties;
        }

        private IEnumerable<Microsoft.Office.Core.DocumentProperty> WordPropertiesEnumerable()
        {
            return WordProperties().Cast<Microsoft.Office.Core.DocumentProperty>();
        }

        #endregion

        #region Properties

        public ObservableCollection<UserProperty> Options
        {
            get
            {
                if (options == null)
                {
                    // Each property value is turned into text with ToString, so non-string
                    // properties are shown, and later compared, as strings.
                    options = WordPropertiesEnumerable().Select(x =>
                        new UserProperty
                        {
                            Label = x.Name,
                            Content = x.Value.ToString(),
                        })
                        .ToObservable();
                }

                return options;
            }
        }

        public bool AreAllSelected
        {
            get { return areAllSelected; }
            set
            {
                if (areAllSelected == value)
                {
                    return;
                }

                areAllSelected = value;
                // Pushes the value onto every item currently in the list; items added later and
                // single checkbox changes do not flow back into this flag.
                Options.ToList().ForEach(x => x.IsSelected = value);
                OnPropertyChanged(() => AreAllSelected);
            }
        }

        public ICommand AddPropertyCommand
        {
            get { return addPropertyCommand ?? (addPropertyCommand = new DelegateCommand(AddProperty)); }
        }

        public ICommand AddDefaultCommand
        {
            get { return addDefaultCommand ?? (addDefaultCommand = new DelegateCommand(AddDefault)); }
        }

        #endregion

        #region Overrides of BaseDialogViewModel


        protected override void Ok()
        {
            try
            {
                // Passed as the link source argument of DocumentProperties.Add, which is left
                // unset.
                var missing = System.Type.Missing;

                // Cached for finding the additions and updates
                var cachedProperties = WordPropertiesEnumerable().ToList();

                // Settings properties
                var wordProperties = WordProperties();

                // Removing properties without label
                var emptyLabeledProperties = Options.Where(x => string.IsNullOrWhiteSpace(x.Label)).ToList();
                // Entries with blank labels are taken out of the list itself before anything is
                // written, so they also vanish from the dialog's data.
                foreach (var prop in emptyLabeledProperties)
                {
                    Options.Remove(prop);
                }

                // Adding properties
                var addedProperties =
                    Options
                    .Where(x => !string.IsNullOrWhiteSpace(x.Label) && !string.IsNullOrWhiteSpace(x.Content))
                    .Where(o => !cachedProperties.Any(p => p.Name == o.Label))
                    .GroupBy(o => o.Label)
                    .Select(group => group.First())
                    .ToList();

                // Only entries with both a label and content, whose label is not already in the
                // document, are created, as string properties not linked to content; if two
                // entries share a new label, the first one in list order is written.
                foreach (var prop in addedProperties)
                {
                    wordProperties.Add(prop.Label, false, Microsoft.Office.Core.MsoDocProperties.msoPropertyTypeString, prop.Content, missing);
                }

                // Collects entries whose label exists in the snapshot but whose text differs;
                // entries with no match by label, and snapshot properties with no entry in the
                // list, are left as they are.
                var changedPropertyUpdates = new List<Tuple<UserProperty, Microsoft.Office.Core.DocumentProperty>>();

                // Updating properies
                foreach (var propModel in Options.Where(x => !addedProperties.Contains(x)))
                {
                    // Saving some time, as the document properties can't be compared by equality
                    // checking if they are the same is done by checking their values
                    var propWord = cachedProperties.Where(x => x.Name == propModel.Label).FirstOrDefault();
                    // Example: the document holds Author with the text "-" and the list holds
                    // Author with "A1", so the pair is queued; an Author still holding "-" would
                    // be skipped.
                    if (propWord != null && !string.Equals(propWord.Value.ToString(), propModel.Content))
                    {
                        changedPropertyUpdates.Add(Tuple.Create(propModel, propWord));
                    }
                }

                foreach (var pair in changedPropertyUpdates)
                {
                    // Updating goes through removing and adding the property again, apparently
                    // That's why I only do that for changed properties
                    pair.Item2.Delete();
                    // Re-added as a plain string property, so a property that had another type in
                    // the document becomes a string.
                    wordProperties.Add(pair.Item1.Label, false, Microsoft.Office.Core.MsoDocProperties.msoPropertyTypeString, pair.Item1.Content, missing);
                }

                // Refreshes the document's fields only after every addition and rewrite has been
                // made.
                document.UpdateAllFields();
            }
            catch (Exception ex)
            {
                // Failures are only logged; base.Ok still runs, so the dialog closes even if some
                // properties were not written.
                Log.Exception(ex);
            }

            base.Ok();
        }

        /// <summary>
        /// Returns the same list instance as Options, not a copy.
        /// </summary>
        public IList<UserProperty> ReportProperties
        {
            get { return Options; }
        }

        public UserProperty Selected
        {
            get { return selected; }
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

        private void MoveUp()
        {
            // IndexOf returns -1 when Selected is null or not in the list, and the check below
            // stops that case as well as the first item.
            var index = Options.IndexOf(Selected);
            if (index <= 0)
            {
                return;
            }

            Options.Move(index, index - 1);
        }

        public ICommand MoveUpCommand
        {
            get
            {
                // Enabled only when there is a selection that is not already the first item;
                // ListenOn ties the check to changes of Selected.
                return moveUpCommand ??
                       (moveUpCommand = new DelegateCommand(MoveUp,
                           () => Selected != null && Options.First() != Selected)
                           .ListenOn(this, x => x.Selected));
            }
        }

        private void MoveDown()
        {
            var index = Options.IndexOf(Selected);
            // Stops when the selection is already the last item.
            if (index == Options.Count - 1)
            {
                return;
            }

            Options.Move(index, index + 1);
        }

        public ICommand MoveDownCommand
        {
            get
            {
                // Enabled only when there is a selection that is not already the last item,
                // re-checked through ListenOn when Selected changes.
                return moveDownCommand ??
                       (moveDownCommand = new DelegateCommand(MoveDown,
                           () => Selected != null && Options.Last() != Selected)
                           .ListenOn(this, x => x.Selected));
            }
        }

        #endregion
    }
}
