/*
 * Loads formula fields in the background from the add-in settings kept in app data, then fills the
 * bound collection on the dispatcher thread and lets the user add, edit, remove, import and export
 * formulas. Each successful change rewrites Globals.ThisAddIn.Main.Settings.Formulas from the
 * current collection, but the settings are written back to app data only in Ok. Every attached
 * formula's PropertyChanged feeds IsAnyFormulaSelected, which counts a formula when it is checked
 * or highlighted and which enables the remove and export commands. Editing also carries the new
 * expression into matching recent fields and into the current document's variables.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Valvobex.Atlas.DocXEngine;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.ProxyObjects.Utils;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Common.Extensions;
using Valvobex.Atlas.Wpf.Common.Threading;
using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.Models;
using Valvobex.Reporting.Common.ViewModels;
using Valvobex.Reporting.Common.ViewModels.Content;
using Valvobex.Reporting.Common.ViewModels.Formulas;
using Valvobex.Template.Editor.ControlFlow;
using Valvobex.Template.Editor.Helpers;

namespace Valvobex.Template.Editor.ViewModels.Formulas {
  public class FormulaManagerViewModel : BaseDialogViewModel {
    /// <summary>
    /// Holds the IsSelected member name, so OnFormulaIsSelectedChanged can ignore other property
    /// notifications from the formulas.
    /// </summary>
    Lazy<string> isSelectedPropertyName = new Lazy<string>(() => StaticReflection.GetMemberName<ContentFormulaField>(x => x.IsSelected));
    bool isAnyFormulaSelected;
    ObservableCollection<ContentFormulaField> formulas;
    ContentFormulaField selectedFormula;
    ICommand removeFormulaCommand;
    ICommand importFormulasCommand;
    ICommand exportFormulasCommand;
    ICommand editFormulaCommand;
    ICommand addFormulaCommand;

    public FormulaManagerViewModel() {
      // The constructor returns before loading finishes, so Formulas can stay empty until the
      // dispatched part of ReloadFormulas has run.
      Run.Background(ReloadFormulas);
    }

    void ReloadFormulas() {
      // Retrieve from settings
      AddInSettings settings = IOHelpers.GetFromAppData<AddInSettings>();
      // With nothing stored yet, default settings are used, so the dialog still opens with an
      // empty list.
      if (settings == null)
        settings = new AddInSettings();

      // The shared settings object is replaced here; every later add, edit, import or remove
      // writes its Formulas into this instance.
      Globals.ThisAddIn.Main.Settings = settings;

      ContentFieldsGroup formulaFields = ContentFieldsFactory.CreateFormulasGroup(settings.Formulas);

      // The collection is bound to the view, so attaching and choosing the first item happen on
      // the UI thread rather than the background one.
      Run.Dispatched(() => {
        foreach (ContentFormulaField field in formulaFields.Fields.OfType<ContentFormulaField>())
          AttachFormula(field);

        // With no stored formulas this is null, which keeps the edit command disabled.
        SelectedFormula = Formulas.FirstOrDefault();
      });
    }

    void AttachFormula(ContentFormulaField formula) {
      Formulas.Add(formula);
      // Every subscription made here is undone in DetachFormula, which Closing runs for each
      // formula.
      formula.PropertyChanged += OnFormulaIsSelectedChanged;
      UpdateAnyFormulaSelected();
    }

    void UpdateAnyFormulaSelected() {
      if (formulas == null)
        IsAnyFormulaSelected = false;

      // A highlighted row counts even when unchecked: with nothing checked but SelectedFormula
      // set, count is 1 and the flag becomes true.
      int count = Formulas.Where(x => x.IsSelected || SelectedFormula == x).Count();
      IsAnyFormulaSelected = count > 0;
    }

    void OnFormulaIsSelectedChanged(object sender, PropertyChangedEventArgs e) {
      // Only IsSelected changes affect the count, so other property changes return early.
      if (!string.Equals(e.PropertyName, isSelectedPropertyName.Value))
        return;

      UpdateAnyFormulaSelected();
    }

    void DetachFormula(ContentFormulaField formula) {
      formula.PropertyChanged -= OnFormulaIsSelectedChanged;

      // The Contains check makes a second detach of the same formula harmless.
      if (formulas != null && formulas.Contains(formula))
        formulas.Remove(formula);

      UpdateAnyFormulaSelected();
    }

    public bool IsAnyFormulaSelected {
      get => isAnyFormulaSelected;
      set {
        // Notifying only on a real change means the commands listening on this flag are told only
        // when it flips.
        if (isAnyFormulaSelected == value)
          return;

        isAnyFormulaSelected = value;
        OnPropertyChanged(() => IsAnyFormulaSelected);
      }
    }

    /// <summary>
    /// The collection is created on first access, so callers can read Formulas before anything has
    /// been loaded.
    /// </summary>
    public ObservableCollection<ContentFormulaField> Formulas => formulas ?? (formulas = new ObservableCollection<ContentFormulaField>());

    public ContentFormulaField SelectedFormula {
      get => selectedFormula;
      set {
        if (selectedFormula == value)
          return;

        selectedFormula = value;
        // The highlighted formula counts as chosen, so the flag is recomputed before the change is
        // announced.
        UpdateAnyFormulaSelected();
        OnPropertyChanged(() => SelectedFormula);
      }
    }

    void RemoveFormula() {
      // Checked formulas are gathered first; for example, with A and B checked and C highlighted,
      // all three are removed.
      List<ContentFormulaField> toRemove = Formulas.Where(x => x.IsSelected).ToList();
      // If the formula selected isn't going to be removed, we remove it
      if (SelectedFormula != null && !toRemove.Contains(SelectedFormula))
        toRemove.Add(SelectedFormula);

      if (toRemove.Count == 0)
        return;

      foreach (ContentFormulaField toRemoveFormula in toRemove)
        DetachFormula(toRemoveFormula);

      // The highlighted formula, if any, was always in the removal list, so the highlight is
      // cleared.
      SelectedFormula = null;

      // With an empty list, the AreAllSelected setter's loop has nothing to change, so only the
      // header flag is reset.
      if (Formulas.Count == 0) {
        // Nothing to match AreAllSelected, it's necessary to reset that
        AreAllSelected = false;
      }
      else {
        // If formulas remain but none is checked, the header flag is cleared; if some are still
        // checked, it is left as it was.
        int openCount = Formulas.Where(x => x.IsSelected).Count();
        if (openCount == 0) {
          AreAllSelected = false;
        }
      }

      // Only the in-memory settings change here; they reach app data when the dialog is confirmed.
      Globals.ThisAddIn.Main.Settings.Formulas = ToStorableFormulas();
    }

    /// <summary>
    /// The command is tied to IsAnyFormulaSelected notifications, so removal is offered only while
    /// something is checked or highlighted.
    /// </summary>
    public ICommand RemoveFormulaCommand => removeFormulaCommand
      ?? (removeFormulaCommand = new DelegateCommand(RemoveFormula, () => IsAnyFormulaSelected)
      .ListenOn(this, x => x.IsAnyFormulaSelected));

    void ImportFormulas() {
      string path = BrowseHelpers.BrowseForFile(LT.T("Formulas_DefaultFileName") + ".txt", new[] { ".txt" });
      // A cancelled browse or a path with no file ends without any notification.
      if (string.IsNullOrWhiteSpace(path) || !System.IO.File.Exists(path))
        return;

      string fileName = System.IO.Path.GetFileName(path);
      // A null result means the file could not be read as formulas; the user is told and nothing
      // changes.
      StorableFormulas formulas = IOHelpers.GetData<StorableFormulas>(path);
      if (formulas == null) {
        NotificationsViewModel.Add(string.Format(LT.T("Formulas_ImportFailed"), fileName), NotificationType.Error);
        return;
      }

      ContentFieldsGroup formulaFields = ContentFieldsFactory.CreateFormulasGroup(formulas);
      foreach (ContentFormulaField importedFormulaField in formulaFields.Fields.OfType<ContentFormulaField>()) {
        // Titles are matched ignoring case: an imported "Total" only replaces the expression of an
        // existing "TOTAL", while unmatched titles are attached as new formulas.
        var found = Formulas.Where(x => string.Equals(importedFormulaField.Title, x.Title, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
        if (found != null) {
          found.FormulaExpression = importedFormulaField.FormulaExpression;
        }
        else {
          AttachFormula(importedFormulaField);
        }
      }

      Globals.ThisAddIn.Main.Settings.Formulas = ToStorableFormulas();
      NotificationsViewModel.Add(string.Format(LT.T("Formulas_ImportSuccess"), fileName), NotificationType.Information);
    }

    public ICommand ImportFormulasCommand => importFormulasCommand ?? (importFormulasCommand = new DelegateCommand(ImportFormulas));

    void ExportFormulas() {
      string path = BrowseHelpers.SaveDialog(LT.T("Formulas_DefaultFileName") + ".txt", new[] { ".txt" });
      // A null path means the save dialog was cancelled.
      if (path == null)
        return;

      // Only checked formulas and the highlighted one are written, the same rule that enables this
      // command.
      StorableFormulas formulas = ToStorableFormulas(onlySelected: true);
      bool exported = IOHelpers.StoreData(formulas, path);
      var fileName = System.IO.Path.GetFileName(path);
      if (exported)
        NotificationsViewModel.Add(string.Format(LT.T("Formulas_ExportSuccess"), fileName), NotificationType.Information);
      else
        NotificationsViewModel.Add(string.Format(LT.T("Formulas_ExportFailed"), fileName), NotificationType.Error);
    }

    public ICommand ExportFormulasCommand => exportFormulasCommand
      ?? (exportFormulasCommand = new DelegateCommand(ExportFormulas, () => IsAnyFormulaSelected)
      .ListenOn(this, x => x.IsAnyFormulaSelected));

    void EditFormula() {
      ContentFormulaField selectedFormula = SelectedFormula;
      if (selectedFormula == null)
        return;

      // The dialog is prefilled from the highlighted formula, and the validator closes over the
      // local copy taken above.
      var newFormulaModel = new CreateFormulaViewModel {
        Title = selectedFormula.Title,
        Expression = selectedFormula.FormulaExpression,
        Precision = selectedFormula.Precision,
        Proxy = Dummy.CreateThermal(),
        DialogTitle = LT.T("Dialog_EditFormula_Title"),
        ValidateFormulaName = formulaName => {
          // Keeping the current title, in any casing, is accepted; only a changed title must be
          // unused by other formulas.
          bool isNewTitle = !string.Equals(formulaName, selectedFormula.Title, StringComparison.InvariantCultureIgnoreCase);
          if (!isNewTitle)
            return true;

          var count = Formulas.Where(x => string.Equals(x.Title, formulaName, StringComparison.InvariantCultureIgnoreCase)).Count();
          if (count > 0) {
            MessageBox.Show(LT.T("Inserting_Formulas_AlreadyExists"));
            return false;
          }

          return true;
        }
      };

      newFormulaModel.ShowDialog();
      if (!newFormulaModel.OkSelected)
        return;

      // The expression text from before the edit is kept so it can be found and replaced in
      // document variables.
      string oldExpression = selectedFormula.GetExpression();

      var newFormulaExpression = newFormulaModel.Expression;
      selectedFormula.Title = newFormulaModel.Title;
      selectedFormula.FormulaExpression = newFormulaExpression;
      selectedFormula.Precision = newFormulaModel.Precision;
      string newExpression = selectedFormula.GetExpression();

      // Update formulas in settings
      AddInSettings settings = Globals.ThisAddIn.Main.Settings;
      settings.Formulas = ToStorableFormulas();
      // Update formulas in recent fields
      if (settings.RecentThermalFields != null) {
        // Recent fields are matched by the formula class name and by the title, which by this
        // point already holds the edited title.
        string formulaFieldType = typeof(ContentFormulaField).Name;
        string typePropertyName = StaticReflection.GetMemberName<ContentFormulaField>(x => x.ContentFieldType);
        string titlePropertyName = StaticReflection.GetMemberName<ContentFormulaField>(x => x.Title);
        foreach (WithParameters recentField in settings.RecentThermalFields.RecentFields) {
          string param = recentField.GetParam(typePropertyName);
          if (string.IsNullOrWhiteSpace(param) || !string.Equals(param, formulaFieldType))
            continue;

          param = recentField.GetParam(titlePropertyName);
          if (string.IsNullOrWhiteSpace(param) || !string.Equals(param, selectedFormula.Title))
            continue;

          // Each matching recent field gets the new expression and precision as string parameters.
          string expressionPropertyName = StaticReflection.GetMemberName<ContentFormulaField>(x => x.FormulaExpression);
          recentField.SetParam(expressionPropertyName, selectedFormula.FormulaExpression);
          string precisionPropertyName = StaticReflection.GetMemberName<ContentFormulaField>(x => x.Precision);
          recentField.SetParam(precisionPropertyName, selectedFormula.Precision.ToString());
        }
      }

      // Update formulas in open documents
      DocumentViewModel currentDocument = Current.DocumentViewModel;
      {
        if (currentDocument != null) {
          // Collect variables that need to be updated
          List<DocumentVariable> ccsToUpdate = new List<DocumentVariable>();
          List<string> relatedToUpdate = new List<string>();
          foreach (DocumentVariable ccVariable in currentDocument.Variables.All()) {
            // Each occurrence of the old expression text inside a variable value is replaced with
            // the new text.
            if (ccVariable.Value.Contains(oldExpression)) {
              ccVariable.Value = ccVariable.Value.Replace(oldExpression, newExpression);
              // Related object identifiers are read from the rewritten value and collected once
              // each.
              ObjectRelatedToOther templateField = FieldFactory.CreateFromWordId(ccVariable.Value);
              if (templateField != null && !relatedToUpdate.Contains(templateField.RelatedObjectIdentifier))
                relatedToUpdate.Add(templateField.RelatedObjectIdentifier);
              ccsToUpdate.Add(ccVariable);
            }
          }

          // Skip if nothing to update
          if (ccsToUpdate.Count > 0) {
            // Sync the variable back with Word
            currentDocument.Variables.Sync();
            // Update related
            foreach (string related in relatedToUpdate) {
              // Each related object is updated once, and the filter limits the update to the
              // variables changed above.
              currentDocument.UpdateRelated(
                name: related,
                updateActions: UpdateActions.UpdateVariables,
                filter: (v) => ccsToUpdate.Contains(v));
            }
          }
        }
      }
    }

    /// <summary>
    /// Editing needs a highlighted formula; checked rows alone do not enable it.
    /// </summary>
    public ICommand EditFormulaCommand => editFormulaCommand
      ?? (editFormulaCommand = new DelegateCommand(EditFormula, () => SelectedFormula != null)
      .ListenOn(this, x => x.SelectedFormula));

    void AddFormula() {
      var newFormulaModel = new CreateFormulaViewModel {
        Proxy = Dummy.CreateThermal(),
        // Make sure the formula name is not used
        ValidateFormulaName = formulaName => {
          // New titles must differ, ignoring case, from every existing title.
          if (Formulas.Any(x => string.Equals(x.Title, formulaName, StringComparison.InvariantCultureIgnoreCase))) {
            MessageBox.Show(LT.T("Inserting_Formulas_AlreadyExists"));
            return false;
          }
          return true;
        },
      };

      newFormulaModel.ShowDialog();
      if (!newFormulaModel.OkSelected)
        return;

      // The class name stored here is the type value that EditFormula looks for when updating
      // recent fields.
      string contentFieldType = typeof(ContentFormulaField).Name;
      var newFormula = new ContentFormulaField {
        ContentFieldType = contentFieldType,
        Title = newFormulaModel.Title,
        FormulaExpression = newFormulaModel.Expression,
        Precision = newFormulaModel.Precision
      };

      AttachFormula(newFormula);
      Globals.ThisAddIn.Main.Settings.Formulas = ToStorableFormulas();
    }

    public ICommand AddFormulaCommand => addFormulaCommand ?? (addFormulaCommand = new DelegateCommand(AddFormula));

    public StorableFormulas ToStorableFormulas(bool onlySelected = false) {
      // Null entries are skipped; onlySelected narrows the list to checked or highlighted
      // formulas.
      IEnumerable<ContentField> contentFields = Formulas.Select(x => x).Where(x => x != null);
      if (onlySelected)
        contentFields = contentFields.Where(x => x.IsSelected || SelectedFormula == x);

      List<ContentField> formulasContentFields = contentFields.ToList();
      // The highlighted formula is passed along with the list.
      return StorableFormulas.Create(formulasContentFields, SelectedFormula);
    }

    /// <summary>
    /// Cancel detaches the handlers without writing to app data, though the in-memory settings
    /// object keeps any changes made while the dialog was open.
    /// </summary>
    protected override void Cancel() {
      Closing();
      base.Cancel();
    }

    protected override void Ok() {
      // Settings are stored before the formulas are detached and removed from the collection.
      StoreSettings();
      Closing();
      base.Ok();
    }

    void Closing() {
      // A copy is iterated because DetachFormula removes items from Formulas.
      foreach (ContentFormulaField formula in Formulas.ToList())
        DetachFormula(formula);
    }

    void StoreSettings() {
      IOHelpers.StoreToAppData(Globals.ThisAddIn.Main.Settings);
    }

    bool areAllSelected;

    public bool AreAllSelected {
      get => areAllSelected;
      set {
        if (areAllSelected == value)
          return;

        areAllSelected = value;

        // Select all formulas
        foreach (ContentFormulaField field in Formulas.ToList()) {
          field.IsSelected = value;
        }

        OnPropertyChanged(() => AreAllSelected);
      }
    }
  }
}
