using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Valvobex.Atlas.DocXEngine;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.ViewModels.Content;
using Valvobex.Template.Editor.Extensions;
using Valvobex.Template.Editor.Helpers;
using Valvobex.Template.Editor.ViewModels.Content;
using Microsoft.Office.Tools.Word;
using Word = Microsoft.Office.Interop.Word;

namespace Valvobex.Template.Editor.ViewModels
{
    /// <summary>
    /// What the ribbon commands do to the document: template parts, fields, tables and pictures are
    /// content controls whose tag is a reference id, and the field each stands for is the document
    /// variable of that name.
    /// </summary>
    public partial class DocumentViewModel
    {
        private bool isDataSectionSelected;
        private bool isValvobexPictureSelected;
        private bool isProfileSelected;

        public bool IsDataSectionSelected
        {
            get { return isDataSectionSelected; }
            set
            {
                if (isDataSectionSelected == value)
                    return;
                isDataSectionSelected = value;
                OnPropertyChanged(() => IsDataSectionSelected);
            }
        }

        public bool IsValvobexPictureSelected
        {
            get { return isValvobexPictureSelected; }
            set
            {
                if (isValvobexPictureSelected == value)
                    return;
                isValvobexPictureSelected = value;
                OnPropertyChanged(() => IsValvobexPictureSelected);
            }
        }

        public bool IsProfileSelected
        {
            get { return isProfileSelected; }
            set
            {
                if (isProfileSelected == value)
                    return;
                isProfileSelected = value;
                OnPropertyChanged(() => IsProfileSelected);
            }
        }

        private AddInSettings Settings
        {
            get { return Globals.ThisAddIn.Main.Settings; }
        }

        #region Lifecycle

        /// <summary>
        /// The document became current: section bookmarks become borders, a document without
        /// template parts is a report, and the parts and the selection state are read.
        /// </summary>
        public void Opening()
        {
            Document.ReplaceSectionBookmarks();
            IsInReportingMode = !Document.IsVALVOBEXTemplate();
            SectionsVm.RecreateSections();
            UpdateCanInsertContent();
        }

        public void Closing()
        {
            IsCurrent = false;
        }

        public void Closed()
        {
            TaskPaneManager.Remove(DocId);
            ControlStore.Clear(DocId);
        }

        /// <summary>
        /// Adds the first, a data and the last part at the end of the document.
        /// </summary>
        public void InsertAllSections()
        {
            var doc = Document.InnerObject;
            foreach (var type in new[] { DefinedSections.Starting, DefinedSections.Repeatable, DefinedSections.Ending })
            {
                if (doc.IsSectionPresent(type))
                    continue;
                var borders = TemplateAnalysis.FindSectionBorders(type);
                foreach (var border in new[] { borders.Item1, borders.Item2 })
                {
                    ControlStore.Add(DocId, EndOfDocument().CreateSectionBorder(border, type));
                    doc.Content.InsertAfter("\r");
                }
            }
            SectionsVm.RecreateSections();
        }

        /// <summary>
        /// Reads where the selection is: content goes into an unprotected document; the selection may
        /// lie in a data part and on a picture of the add-in (a profile or another).
        /// </summary>
        public void UpdateCanInsertContent()
        {
            CanInsertContent = Document.InnerObject.ProtectionType == Word.WdProtectionType.wdNoProtection;

            var selection = IsCurrent ? Current.Selection : null;
            var range = selection == null ? null : selection.Range;
            IsDataSectionSelected = range != null && SectionsVm.Sections
                .Where(x => x.Type == DefinedSections.Repeatable)
                .Select(x => x.GetRangeTuple())
                .Any(x => x != null && x.Contains(range));

            var field = GetSelectedPictureField();
            IsValvobexPictureSelected = field != null;
            IsProfileSelected = field is ProfileField;
        }

        /// <summary>
        /// Reads the selection again instead of the flag kept by UpdateCanInsertContent.
        /// </summary>
        public bool IsValvobexPictureSelectedSlow()
        {
            return GetSelectedPictureField() != null;
        }

        /// <summary>
        /// Refreshes the text of the controls related to the named object whose variables pass the
        /// filter: each shows its field's title again.
        /// </summary>
        public void UpdateRelated(string name, UpdateActions updateActions = UpdateActions.UpdateAll, Func<DocumentVariable, bool> filter = null)
        {
            foreach (var variable in Variables.All().Where(x => x.Value.FindRelatedObjectUniqueId() == name))
            {
                if (filter != null && !filter(variable))
                    continue;
                var field = FieldFactory.CreateFromWordId(variable.Value);
                if (field == null)
                    continue;
                foreach (var control in ControlStore.GetMany(DocId, variable.Name).Entries)
                    SetText(control, DisplayText(field));
            }
        }

        #endregion

        #region Inserts

        public void InsertThermalImage()
        {
            InsertPicture(IRField.WordId, null);
        }

        public void InsertDigitalImage()
        {
            InsertPicture(DCField.WordId, null);
        }

        /// <summary>
        /// A profile belongs to a thermal image, which the user picks.
        /// </summary>
        public void InsertProfileImage()
        {
            var irId = ChooseThermalImage();
            if (irId == null)
                return;
            InsertPicture(ProfileField.WordId, irId);
        }

        /// <summary>
        /// Inserts a text field of a thermal image: the recent field at the index, or the one the
        /// user picks; the field becomes the most recent one.
        /// </summary>
        public void InsertCustomField(int? recentIndex)
        {
            var recentFields = Settings.RecentThermalFields.RecentFields;
            ContentField contentField = null;
            if (recentIndex.HasValue)
            {
                if (recentIndex.Value < 0 || recentIndex.Value >= recentFields.Count)
                    return;
                contentField = ContentFieldsFactory.Create(recentFields[recentIndex.Value]);
            }
            else
            {
                var groups = ThermalContentFieldProvider.CreateAll().ToList();
                groups.Add(ContentFieldsFactory.CreateFormulasGroup(Settings.Formulas));
                var vm = new InsertContentFieldViewModel(typeof(IR), null, groups.ToArray());
                vm.ResolveDialog();
                if (!vm.OkSelected || vm.SelectedGroup == null)
                    return;
                contentField = vm.SelectedGroup.SelectedField;
            }
            if (contentField == null)
                return;

            var irId = ChooseThermalImage();
            if (irId == null)
                return;

            InsertTextField(Current.Selection.Range, contentField, irId);

            var stored = ContentFieldsFactory.Clone(contentField);
            recentFields.RemoveAll(x => x.Parameters.Count == stored.Parameters.Count && !x.Parameters.Except(stored.Parameters).Any());
            recentFields.Insert(0, stored);
        }

        /// <summary>
        /// Inserts a table of label and value rows for a thermal image: the predefined table with the
        /// identifier, the formulas table, or the one the user picks when the identifier is null.
        /// </summary>
        public void InsertCustomTable(string identifier)
        {
            ContentFieldsGroup table;
            if (identifier == ContentTablesFactory.FormulasIdentifier)
            {
                table = ContentTablesFactory.CreateFormulasTable(Settings.Formulas);
            }
            else
            {
                var tables = ContentTablesFactory.CreatePredefined(typeof(IR));
                if (identifier == null)
                {
                    var vm = new InsertContentFieldViewModel(typeof(IR), null, tables.Cast<ContentFieldsGroup>().ToArray());
                    vm.IsInsertingLabelApplicable = false;
                    vm.ResolveDialog();
                    if (!vm.OkSelected)
                        return;
                    table = vm.SelectedGroup;
                }
                else
                {
                    table = tables.FirstOrDefault(x => x.Identifier == identifier);
                }
            }
            if (table == null || table.Fields.Count == 0)
                return;

            var irId = ChooseThermalImage();
            if (irId == null)
                return;

            var wordTable = AddTable(table.Fields.Count, 2);
            for (var i = 0; i < table.Fields.Count; i++)
            {
                wordTable.Cell(i + 1, 1).Range.Text = table.Fields[i].Title;
                InsertTextField(wordTable.Cell(i + 1, 2).Range, table.Fields[i], irId);
            }
            Settings.LastTableButtonId = identifier;
        }

        public void InsertEmptyTable()
        {
            AddTable(2, 2);
        }

        /// <summary>
        /// The summary field lists the report's images; it belongs in the first or the last part.
        /// </summary>
        public void InsertSummary()
        {
            var wordId = IdHelpers.CreateWordId(SummaryField.WordId, IdHelpers.GenerateNewGuid());
            AddFieldControl(Current.Selection.Range, Word.WdContentControlType.wdContentControlRichText, wordId, LT.T("Data_Title_Summary"));
        }

        public void InsertReportProperties()
        {
            new ReportPropertiesViewModel(Document).ResolveDialog();
        }

        #endregion

        #region Images

        public void EditImage(PictureContentControl control)
        {
            ReplaceImage(control);
        }

        /// <summary>
        /// Shows the image the user picks in the picture control (the selected one when none is given).
        /// </summary>
        public void ReplaceImage(PictureContentControl control)
        {
            control = control ?? GetSelectedPictureControl();
            if (control == null)
                return;
            var path = BrowseHelpers.BrowseForImage();
            if (string.IsNullOrWhiteSpace(path))
                return;
            control.Image = Image.FromFile(path);
        }

        /// <summary>
        /// Removes the picture control with its content and its field variable.
        /// </summary>
        public void DeleteImage(PictureContentControl control)
        {
            control = control ?? GetSelectedPictureControl();
            if (control == null)
                return;
            var wordControl = control.InnerObject;
            var tag = wordControl.Tag;
            wordControl.UnLock();
            ControlStore.Remove(DocId, wordControl);
            wordControl.Delete(true);
            if (!string.IsNullOrEmpty(tag) && WordControlHelpers.GetFirst(DocId, tag) == null)
                Variables.Delete(tag);
            UpdateCanInsertContent();
        }

        /// <summary>
        /// Gives the selected picture (or every picture of the add-in when not only the selected one)
        /// the height its image's aspect ratio asks for at its width.
        /// </summary>
        public void UpdateResize(bool selectedOnly)
        {
            var controls = selectedOnly
                ? new[] { GetSelectedPictureControl() }.Where(x => x != null)
                : Document.Controls.OfType<PictureContentControl>().Where(x => GetField(x.InnerObject) != null);
            foreach (var control in controls.Where(x => x.Image != null && x.Image.Width > 0))
            {
                var size = control.GetSize();
                control.SetSize(Tuple.Create(size.Item1, size.Item1 * control.Image.Height / control.Image.Width));
            }
        }

        public void UpdatePageNumbers()
        {
            Document.InnerObject.Fields.Update();
        }

        public void OpenProfileSettings()
        {
            new ProfileSettingsViewModel().ResolveDialog();
        }

        #endregion

        #region Export and settings

        public void ExportReportToPDF()
        {
            var path = BrowseHelpers.SaveDialog(System.IO.Path.ChangeExtension(Document.Name, ".pdf"), new[] { ".pdf" });
            if (string.IsNullOrWhiteSpace(path))
                return;
            var missing = System.Reflection.Missing.Value;
            Document.InnerObject.SaveAs2(path, Word.WdSaveFormat.wdFormatPDF, missing, missing, false, missing,
                false, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing);
        }

        /// <summary>
        /// Saves a copy without the add-in's content controls (their content stays) and variables.
        /// </summary>
        public void ExportReportToFlatDocx()
        {
            var path = BrowseHelpers.SaveDialog(System.IO.Path.ChangeExtension(Document.Name, ".docx"), new[] { ".docx" });
            if (string.IsNullOrWhiteSpace(path))
                return;
            Document.InnerObject.SaveCopy(path);

            object fileName = path;
            object visible = false;
            var missing = Type.Missing;
            var copy = Globals.ThisAddIn.Application.Documents.Open(ref fileName, ref missing, ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing, ref missing, ref visible, ref missing, ref missing, ref missing, ref missing);
            foreach (var control in copy.ContentControls.Cast<Word.ContentControl>().ToList())
            {
                control.UnLock();
                control.Delete(false);
            }
            foreach (var variable in copy.Variables.Cast<Word.Variable>().ToList())
                variable.Delete();
            copy.SaveCopy(path);
            copy.CloseEx();
        }

        public void ChangeUnits()
        {
            new UnitsViewModel(this).ResolveDialog();
        }

        public void SelectTemplateCategories()
        {
            new TemplateCategoryViewModel(this).ResolveDialog();
        }

        /// <summary>
        /// Starts a new document from the template the user picks.
        /// </summary>
        public void ChooseExistingTemplate()
        {
            var path = BrowseHelpers.BrowseForTemplate();
            if (string.IsNullOrWhiteSpace(path))
                return;
            object template = path;
            var missing = Type.Missing;
            var doc = Globals.ThisAddIn.Application.Documents.Add(ref template, false, ref missing, true);
            Globals.ThisAddIn.Main.UpdateUiWithDoc(doc.GetVm());
        }

        /// <summary>
        /// Deletes the reference variables whose content control is no longer in the document.
        /// </summary>
        public void CleanUp()
        {
            var prefix = IdHelpers.CreateWordId(FieldFactory.ReferenceWordId);
            var tags = new HashSet<string>(Document.InnerObject.ContentControls.Cast<Word.ContentControl>().Select(x => x.Tag).Where(x => x != null));
            var orphans = Variables.All().Where(x => x.Name.StartsWith(prefix) && !tags.Contains(x.Name)).ToList();
            foreach (var variable in orphans)
                Variables.Delete(variable.Name);
            Log.Message("CleanUp: removed " + orphans.Count + " document variables");
        }

        #endregion

        #region Helpers

        private Field GetField(Word.ContentControl control)
        {
            return FieldFactory.CreateFromWordId(control.GetId(), Document.InnerObject.FindDocumentVariable);
        }

        private PictureContentControl GetSelectedPictureControl()
        {
            if (!IsCurrent || Current.Selection == null)
                return null;
            return WordControlHelpers.GetInRange(Current.Selection.Range)
                .Where(x => x.Type == Word.WdContentControlType.wdContentControlPicture && IsPictureField(GetField(x)))
                .Select(x => x.Get())
                .OfType<PictureContentControl>()
                .FirstOrDefault();
        }

        private Field GetSelectedPictureField()
        {
            var control = GetSelectedPictureControl();
            return control == null ? null : GetField(control.InnerObject);
        }

        private static bool IsPictureField(Field field)
        {
            return field is IRField || field is DCField || field is ProfileField;
        }

        /// <summary>
        /// The unique id of the thermal image a field belongs to: the only one of the document, or
        /// the one the user picks; null when there is none or nothing was picked.
        /// </summary>
        private string ChooseThermalImage()
        {
            var images = Document.GetControlVariables(IRField.WordId).ToList();
            if (images.Count == 0)
            {
                MsgUI.Notification(LT.T("Inserting_NoIRToReference"), autoCloseSeconds: 5);
                return null;
            }
            if (images.Count == 1)
                return images[0].Value.FindObjectUniqueId();

            var vm = new ChooseReferenceViewModel { ReferenceType = IRField.WordId };
            vm.ResolveDialog();
            if (!vm.OkSelected || vm.Selected == null)
                return null;
            return vm.Selected.Value.FindObjectUniqueId();
        }

        private void InsertPicture(string fieldType, string relatedId)
        {
            var wordId = IdHelpers.CreateWordId(fieldType, IdHelpers.GenerateNewGuid());
            if (relatedId != null)
                wordId += "_" + IRField.WordId + "_" + relatedId;
            AddFieldControl(Current.Selection.Range, Word.WdContentControlType.wdContentControlPicture, wordId, fieldType);
            UpdateCanInsertContent();
        }

        /// <summary>
        /// A text field of a thermal image: VALVOBEX_FIELD|VALUE_id_IR_imageId_expression_title.
        /// </summary>
        private void InsertTextField(Word.Range range, ContentField contentField, string irId)
        {
            var wordId = IdHelpers.CreateWordId(TextField.WordId + "|" + TextField.ValueId, IdHelpers.GenerateNewGuid())
                + "_" + IRField.WordId + "_" + irId
                + "_" + FieldFactory.EncodePart(contentField.GetExpression())
                + "_" + FieldFactory.EncodePart(contentField.Title);
            AddFieldControl(range, Word.WdContentControlType.wdContentControlText, wordId, contentField.Title);
        }

        /// <summary>
        /// Puts a locked content control tagged with a new reference id over the range; the variable
        /// of that id holds the field's word id.
        /// </summary>
        private Word.ContentControl AddFieldControl(Word.Range range, Word.WdContentControlType type, string wordId, string text)
        {
            object target = range;
            var control = Document.InnerObject.ContentControls.Add(type, ref target);
            var refId = IdHelpers.GenerateNewReferenceId();
            control.Tag = refId;
            control.Title = text;
            if (type != Word.WdContentControlType.wdContentControlPicture)
                control.Range.Text = text;
            control.Lock(contentOnly: true);
            Variables.Add(refId, wordId);
            ControlStore.Add(DocId, control);
            return control;
        }

        private static void SetText(Word.ContentControl control, string text)
        {
            control.UnLock(contentOnly: true);
            control.Range.Text = text;
            control.Lock(contentOnly: true);
        }

        private static string DisplayText(Field field)
        {
            var textField = field as TextField;
            return string.IsNullOrEmpty(field.Title) && textField != null ? textField.Variable : field.Title;
        }

        private Word.Table AddTable(int rows, int columns)
        {
            var missing = Type.Missing;
            var table = Document.InnerObject.Content.Tables.Add(Current.Selection.Range, rows, columns, ref missing, ref missing);
            return table.Style();
        }

        private Word.Range EndOfDocument()
        {
            object end = Document.InnerObject.Content.End - 1;
            return Document.InnerObject.Range(ref end, ref end);
        }

        #endregion
    }
}
