/*
 * Runs the add-in's control flow for Word. The constructor sets up resources and culture and hooks
 * startup and shutdown. Word event handlers gate cut, copy and paste through CanCutCopy and
 * CanPaste, and record ClipboardInfo on cut or copy so that UpdatePastedCCsIds can re-tag pasted
 * content controls after a paste. OnDocumentChanged keeps DocumentViewModels in step with Word's
 * open documents and swaps the ribbon and task pane through UpdateUiWithDoc or UpdateUiNoDoc.
 * License state is loaded lazily: reading IsLicensed triggers CheckLicense, which runs the check
 * in the background and publishes the result on the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Valvobex.AddIn.UI.Views;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Atlas.Wpf;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.Common.Threading;
using Valvobex.LicenseCheck;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.Models;
using Valvobex.Reporting.Common.UI.Views;
using Valvobex.Reporting.Common.ViewModels;
using Valvobex.Template.Editor.Extensions;
using Valvobex.Template.Editor.Helpers;
using Valvobex.Template.Editor.Models;
using Valvobex.Template.Editor.ViewModels;
using Valvobex.Template.Editor.ViewModels.Formulas;
using Word = Microsoft.Office.Interop.Word;
using Office = Microsoft.Office.Core;

namespace Valvobex.Template.Editor.ControlFlow
{
	public partial class Main : Observable
	{
        /// <summary>
        /// Starts as Valid and is overwritten by the background check in CheckLicense; the
        /// dispatched completion reads it back to set IsLicensed and IsDemoMode.
        /// </summary>
        Valvobex.LicenseCheck.Checker.LicenseResult wizardLicense = Valvobex.LicenseCheck.Checker.LicenseResult.Valid;
        ThisAddIn addIn;
        /// <summary>
        /// Set when the first check starts; after that, non-forced checks return early unless
        /// Checker reports a check in progress.
        /// </summary>
        bool wasLicenseChecked;
        /// <summary>
        /// True from the start of a background check until its dispatched completion runs.
        /// </summary>
        bool isLocalLicenseCheckInProgress;
        bool isBusy;
        bool isDemoMode;
        /// <summary>
        /// Null means the license has never been evaluated; the IsLicensed getter uses this to
        /// trigger the first check.
        /// </summary>
        bool? isLicensed;
        bool isValidatingLicense;
        bool isDocumentPresent;

        bool showTooltips = true;
        List<DocumentViewModel> docVms;
        XMLRibbon ribbon;
        AddInSettings addInSettings;

        #region Constructors

        /// <summary>
        /// Reading Settings.Language here goes through the lazy Settings getter, so constructing
        /// Main loads the stored settings. In preview generation the UI fallback and the startup
        /// and shutdown handlers are skipped, but the update setup at the end still runs.
        /// </summary>
        public Main(ThisAddIn addIn)
        {
            this.addIn = addIn;
            Valvobex.Atlas.DocXEngine.Io.IOHelpers.AppName = IOHelpers.ValvobexWordAddInStr;
            ResourcesProvider.Assembly = typeof(SelectFilesControl).Assembly;
            LanguageManager.AddResourceAssembly(typeof(Atlas.Localization.AtlasLocalization).Assembly);
            LanguageManager.Culture = new CultureInfo(Settings.Language);

            if (!StartupFlow.IsGeneratingPreview)
            {
                // When UI assemblies need loading, they are loaded from the assemblies that
                // contain these two view types.
                UIAssemblies.FallBackAction = () =>
                {
                    UIAssemblies.LoadFromTypes(
                        typeof(AboutView),
                        typeof(AddSectionView)
                    );
                };

                addIn.AddInStartup += OnAddInStartup;
                addIn.AddInShutdown += OnAddInShutdown;
            }

            StartupFlow.SetupForUpdateSoftware();
        }

        #endregion Constructors

        #region Properties

        public ThisAddIn AddIn { get { return addIn; } }

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                // Returning on an equal value keeps PropertyChanged from firing when nothing
                // changed; the other boolean setters below use the same guard.
                if (isBusy == value)
                    return;

                isBusy = value;
                OnPropertyChanged(() => IsBusy);
            }
        }
        public bool IsDemoMode
        {
            get { return isDemoMode; }
            set
            {
                if (isDemoMode == value)
                    return;

                isDemoMode = value;
                OnPropertyChanged(() => IsDemoMode);
            }
        }
        public bool IsLicensed
        {
            get
            {
                // The first read stores false before calling CheckLicense, so a read from inside
                // the check does not start it again. On a first non-forced check, CheckLicense
                // sets IsLicensed to true synchronously, so this first read returns true before
                // the background result arrives. That result can then set it to false.
                if (!isLicensed.HasValue)
                {
                    isLicensed = false;
                    CheckLicense();
                }
                return isLicensed.Value;
            }
            set
            {
                // While the value is still null, the setter always assigns and notifies, even for
                // false.
                if (isLicensed.HasValue && isLicensed.Value == value)
                    return;

                isLicensed = value;
                OnPropertyChanged(() => IsLicensed);
            }
        }
        public bool IsValidatingLicense
        {
            get { return isValidatingLicense; }
            set
            {
                if (isValidatingLicense == value)
                    return;

                isValidatingLicense = value;
                OnPropertyChanged(() => IsValidatingLicense);
            }
        }
        public bool IsDocumentPresent
        {
            get { return isDocumentPresent; }
            set
            {
                if (isDocumentPresent == value)
                    return;

                isDocumentPresent = value;
                OnPropertyChanged(() => IsDocumentPresent);
            }
        }
        public bool ShowTooltips
        {
            get { return showTooltips; }
            set
            {
                if (showTooltips == value)
                    return;

                showTooltips = value;
                OnPropertyChanged(() => ShowTooltips);
            }
        }
        public List<DocumentViewModel> DocumentViewModels
        {
            get
            {
                // The list is created on first access, so callers never get null.
                if (docVms == null)
                    docVms = new List<DocumentViewModel>();

                return docVms;
            }
        }
        public ClipboardFieldsModel ClipboardInfo { get; set; }
        internal string BeforePasteDocumentId { get; set; }
        public XMLRibbon Ribbon
        {
            get
            {
                if (ribbon == null)
                    ribbon = new XMLRibbon();

                return ribbon;
            }
        }
        public AddInSettings Settings
        {
            get
            {
                // Loaded once from app data on first access; if nothing is stored, a default
                // AddInSettings is used. The internal setter replaces the instance without saving
                // it; saving happens at shutdown.
                if (addInSettings == null)
                {
                    addInSettings = IOHelpers.GetFromAppData<AddInSettings>();
                    if (addInSettings == null)
                        addInSettings = new AddInSettings();
                }
                return addInSettings;
            }
            internal set
            {
                addInSettings = value;
            }
        }

        public TemplateSettings TemplateSettings
        {
            get
            {
                // Not cached: each read calls GetCurrent again.
                return TemplateSettings.GetCurrent();
            }
        }

        #endregion Properties

        #region Events

        #region Application Events

        // Important for developing and debugging! Status - there will be false exceptions (AccessViolationException, COMException, etc.).
        // Can be disabled when the module is stable.
        private void OnCurrentDispatcherUnhandledExceptionFilter(object sender, System.Windows.Threading.DispatcherUnhandledExceptionFilterEventArgs e)
        {
            // RequestCatch = false keeps the dispatcher from catching this exception, so it keeps
            // propagating; this handler only logs it.
            e.RequestCatch = false;
            var ex = e.Exception;
            Log.Exception(ex);
        }
        private void OnCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = (Exception)e.ExceptionObject;
            Log.Exception(ex);
        }

        #endregion Application Events

        #region Add In Events

        private void OnAddInShutdown(object sender, EventArgs e)
        {
            // Shutdown order: background STA dispatchers are stopped first, then each document
            // view model gets Closing and Closed, the list is cleared, orphaned task panes are
            // removed, and finally the settings are saved with the shutdown time.
            StaDispatcher.ForceShutdownAll();

            //App disposing stuff
            DocumentViewModels.ForEach(x =>
            {
                x.Closing();
                x.Closed();
            });

            DocumentViewModels.Clear();
            TaskPaneManager.RemoveOrphaned();

            // Store this for the next addin iteration
            Settings.LastShutdownTimeUtc = DateTime.UtcNow;
            IOHelpers.StoreToAppData<AddInSettings>(Settings);
        }

        #endregion Add In Events

        #region Word Events

        private void OnWindowActivated(Word.Document doc, Word.Window window)
        {
            // StartState collects flags. Only when exactly RibbonLoaded, AddInStarted and
            // WindowActivated are all set is it reset to None. For example, if just RibbonLoaded
            // and WindowActivated are set, it is left unchanged.
            Current.AddState(StartStates.WindowActivated);
            if (Current.StartState == (StartStates.RibbonLoaded | StartStates.AddInStarted | StartStates.WindowActivated))
            {
                Current.StartState = StartStates.None;
            }
        }

        private void OnAppWindowDeactivated(Word.Document doc, Word.Window window)
        {
        }

        /// <summary>
        /// Keeps the "Text" context menu's control with Id 22 in step with CanPaste on each right
        /// click. When paste is allowed and the control is missing, it is added as a temporary
        /// button before position 3; when paste is not allowed and the control is present, it is
        /// deleted.
        /// </summary>
        private void OnWindowBeforeRightClicked(Word.Selection selection, ref bool cancel)
        {
            Word.Document doc = Globals.ThisAddIn.Application.ActiveDocument;
            if (doc == null)
            {
                return;
            }

            bool isPasteEnabled = CanPaste(doc);

            Office.CommandBar cbrText = Globals.ThisAddIn.Application.CommandBars["Text"];
            Office.CommandBarControl paste = cbrText.Controls.OfType<Office.CommandBarControl>().Where(x => x.Id == 22).FirstOrDefault();

            // Add
            if (paste == null)
            {
                if (isPasteEnabled)
                {
                    object missing = Type.Missing;
                    cbrText.Controls.Add(Office.MsoControlType.msoControlButton, 22, missing, 3, true);
                }
            }
            // Remove
            else if (paste != null && !isPasteEnabled)
            {
                paste.Delete(true);
            }
        }

        private void OnDocumentOpened(Word.Document wordDoc)
        {
            var vm = wordDoc.GetVm();
            Log.Debug("OnDocumentOpened: " + vm.DocId);
            // Opening is called on the view model that GetVm returns for the opened document.
            vm.Opening();
        }

        private void OnDocumentBeforeClosed(Word.Document doc, ref bool cancel)
        {
        }

        internal void OnDocumentBeforeCut(Word.Document doc, ref bool cancel)
        {
            // Despite its name, vm holds the document id string, which is what
            // ClipboardFieldsModel.Create receives.
            var vm = doc.GetId();
            Log.Debug("OnDocumentBeforeCut: " + vm);

            string reason = string.Empty;
            // A refused cut shows the reason and cancels Word's cut. An allowed cut replaces
            // ClipboardInfo, marked as cut, and makes the ribbon re-query Paste.
            bool isAllowed = CanCutCopy(doc, ref reason);
            if (!isAllowed)
            {
                MsgUI.Notification(reason);
                cancel = true;
                return;
            }

            ClipboardInfo = ClipboardFieldsModel.Create(vm, wasCut: true);
            InvalidatePaste();
        }
        internal void OnDocumentBeforeCopy(Word.Document doc, ref bool cancel)
        {
            // Same flow as OnDocumentBeforeCut, except the clipboard model is marked as not cut.
            var vm = doc.GetId();
            Log.Debug("OnDocumentBeforeCopy: " + vm);

            string reason = string.Empty;
            bool isAllowed = CanCutCopy(doc, ref reason);
            if (!isAllowed)
            {
                MsgUI.Notification(reason);
                cancel = true;
                return;
            }

            ClipboardInfo = ClipboardFieldsModel.Create(vm, wasCut: false);
            InvalidatePaste();
        }
        internal bool CanCutCopy(Word.Document doc)
        {
            // Convenience overload that drops the refusal reason.
            string reason = string.Empty;
            return CanCutCopy(doc, ref reason);
        }
        //Data cannot be pasted into non-data parts
        //Summary cannot be pasted into data parts
        //Content cannot cross between template parts
        //Cannot paste mix of data and non-data
        internal bool CanCutCopy(Word.Document doc, ref string reason)
        {
            var docVm = doc.GetVm();
            // Refuses only when all of these hold: the document's CopyPasteSelectedControls is
            // non-null and empty, the document is the current one, and the selection holds a
            // picture inline shape that lies within a content control. For example, selecting just
            // a picture wrapped in a content control gives the "copy the content control instead"
            // reason. Every other case returns true with an empty reason.
            if (docVm.CopyPasteSelectedControls != null && docVm.CopyPasteSelectedControls.Count == 0 && Current.DocumentViewModel == docVm)
            {
                var c = new List<Word.ContentControl>();
                foreach (var ishape in Current.Selection.InlineShapes.OfType<Word.InlineShape>().Where(x => x.Type == Word.WdInlineShapeType.wdInlineShapePicture))
                {
                    // Only the first content control found in the picture's start–end range is
                    // taken; one is enough to refuse.
                    var ccaux = WordControlHelpers.GetInRange(docVm.DocId, ishape.Range.Start, ishape.Range.End).FirstOrDefault();
                    if (ccaux != null)
                    {
                        c.Add(ccaux);
                    }
                }
                if (c.Count > 0)
                {
                    reason = LT.T("Editing_CopyContentControlInsteadOfPicture");
                    return false;
                }
            }
            return true;
        }
        internal bool CanPaste(Word.Document doc)
        {
            string reason = string.Empty;
            // Refusal reasons are only logged here; callers of this overload get just the boolean.
            bool result = CanPaste(doc, ref reason);
            if (!string.IsNullOrWhiteSpace(reason))
            {
                Log.Debug("Cannot paste: " + reason);
            }
            return result;
        }
        internal bool CanPaste(Word.Document doc, ref string reason)
        {
            // default values
            reason = string.Empty;
            bool isNotAllowed = false;

            // With no recorded clipboard data, paste is allowed without further checks.
            if (ClipboardInfo == null) // default when no ClipboardInfo
            {
                return true;
            }

            var docId = doc.GetId();
            var docVm = DocumentViewModel.WithId(docId);
            // A document with no tracked view model is refused with an empty reason, so
            // OnDocumentBeforePaste cancels it without a notification.
            if (docVm == null)
            {
                return false;
            }

            // Copied ids that the target document treats as template-part borders block the paste
            // before any field checks run.
            if (ClipboardInfo.OtherIds.Any(x => docVm.SectionsVm.IsBorder(x)))
            {
                reason = LT.T("Editing_CannotPasteTemplatePartsBorders");
                isNotAllowed = true;
            }

            // Field checks are skipped in reporting mode. Variables are split by whether their
            // value contains "SUMMARY". If all of them do, the paste is refused only into a
            // Repeatable section. If none do, it is refused into a selected section that is not
            // Repeatable. Any mix is always refused: with 3 variables of which 1 is summary,
            // data.Count is 1, which is neither 3 nor 0, so the mix branch applies.
            if (!isNotAllowed && ClipboardInfo.FieldVariables.Count > 0 && !docVm.IsInReportingMode)
            {
                var data = ClipboardInfo.FieldVariables.Where(x => x.Value.Contains("SUMMARY")).ToList();
                if (data.Count == ClipboardInfo.FieldVariables.Count)
                {
                    if (docVm.SectionsVm.SelectedSection != null && docVm.SectionsVm.SelectedSection.Type == DefinedSections.Repeatable)
                    {
                        reason = LT.T("Editing_CannotPasteSummaryIntoDataTemplatePart");
                        isNotAllowed = true;
                    }
                }
                else if (data.Count == 0)
                {
                    if (docVm.SectionsVm.SelectedSection != null && docVm.SectionsVm.SelectedSection.Type != DefinedSections.Repeatable)
                    {
                        reason = LT.T("Editing_CannotPasteDataIntoNonData");
                        isNotAllowed = true;
                    }
                }
                else
                {
                    reason = LT.T("Editing_CannotPasteMixDataNonData");
                    isNotAllowed = true;
                }
            }

            return !isNotAllowed;
        }

        /// <summary>
        /// Manual activation for pastecut
        /// </summary>
        internal void InvalidatePaste()
        {
            // Invalidating the built-in "Paste" control makes the ribbon query its state again
            // after ClipboardInfo changes.
            Ribbon.RibbonUI.InvalidateControlMso("Paste");
        }

        internal void OnDocumentBeforePaste(Word.Document doc, ref bool cancel)
        {
            var docId = doc.GetId();
            var docVm = DocumentViewModel.WithId(docId);

            Log.Debug("OnDocumentBeforePaste: " + docId);
            string reason = string.Empty;
            bool isAllowed = CanPaste(doc, ref reason);
            // A notification is shown only for a non-empty reason. An allowed paste records the
            // target document id, and any refusal cancels Word's paste.
            if (!isAllowed && !string.IsNullOrWhiteSpace(reason))
            {
                MsgUI.Notification(reason);
            }
            else if (isAllowed)
            {
                BeforePasteDocumentId = docVm.DocId;
            }
            if(!isAllowed)
            {
                cancel = true;
            }
        }
        internal void OnDocumentAfterPaste(Word.Document document)
        {
            var vm = document.GetVm();
            Log.Debug("OnDocumentAfterPaste: " + vm.DocId);
            // Pasted controls are re-tagged only when the paste came from data recorded by this
            // add-in's cut or copy.
            if (ClipboardInfo != null)
            {
                UpdatePastedCCsIds(vm, ClipboardInfo);
            }
        }
        /// <summary>
        /// This process assumes previous document part transfers and conversions validity. Importantly:
        /// 1- Content controls tags/id's happen to exist already in templatevm, or are transferred to the vm
        /// 2- Content controls that don't map to id's available in the vm are removed
        /// </summary>
        /// <param name="docVm"></param>
        /// <param name="clipModel"></param>
        internal void UpdatePastedCCsIds(DocumentViewModel docVm, ClipboardFieldsModel clipModel)
        {
            // first we generate all new sets of pasted data content control 'magic guid', so we can apply them when required in the next loop
            var unvisitedMasters = new Dictionary<string, List<DocumentVariable>>();
            // Groups the clipboard variables under their parent's unique id, or under their own id
            // when they have no parent, so a master and its dependents share one group.
            foreach (var docVar in clipModel.FieldVariables)
            {
                string oldId = docVar.Value.FindRelatedObjectUniqueId();
                if (string.IsNullOrWhiteSpace(oldId))
                {
                    oldId = docVar.Value.FindObjectUniqueId();
                }

                List<DocumentVariable> docvar = null;
                if (!unvisitedMasters.TryGetValue(oldId, out docvar))
                {
                    docvar = new List<DocumentVariable>();
                    unvisitedMasters[oldId] = docvar;
                }
                docvar.Add(docVar);
            }

            // pasted master controls will keep track of parent control, so they won't be ambiguous on copy/paste across docs (ie new fields with same names)
            var ccs = docVm.Document.ContentControls.OfType<Word.ContentControl>().ToList(); // slow for big docs, convert to dictionary to speed up for many entries
            // This snapshot of tags and ranges is taken before any re-tagging; later distance
            // lookups use these original tags and positions.
            var ccsValue = ccs.Select(x => Tuple.Create(x.Tag, x.Range.Start, x.Range.End)).ToList();

            var ccsToDelete = new List<Word.ContentControl>();
            var docVarsToAdd = new List<DocumentVariable>();
            foreach (var unvisitedMaster in unvisitedMasters)
            {
                var oldMasterUniqueId = unvisitedMaster.Key;
                var docVars = unvisitedMaster.Value;
                // One new guid per group; it becomes the shared identity when the group's master
                // was pasted too.
                var newGuid = Atlas.DocXEngine.Helpers.IdHelpers.GenerateNewGuid();

                // when the master was pasted too, all its entries share the new pasted guid; otherwise they attach to the closest existing control of the same type
                var firstNonParentEntry = docVars.FirstOrDefault(x => x.Value.FindObjectUniqueId() == oldMasterUniqueId);
                foreach (var entry in docVars)
                {
                    var masterUniqueId = entry.Value.FindObjectUniqueId();
                    if (string.IsNullOrWhiteSpace(masterUniqueId))
                    {
                        // Entries with no unique id of their own are skipped and left untouched.
                        continue;
                    }

                    // Matches the pasted control by its tag equal to the variable name; if no
                    // control matches, the entry is skipped and nothing is added or deleted for
                    // it.
                    var cc = ccs.LastOrDefault(x => x.Tag == entry.Name);
                    if (cc == null)
                    {
                        continue;
                    }

                    var newUniqueId = string.Empty;
                    if (firstNonParentEntry != null)
                    {
                        newUniqueId = newGuid;
                    }
                    else
                    {
                        var entryType = entry.Value.FindRelatedObjectType();
                        // Without a pasted master, the parent is found among the other content
                        // controls, ranked by distance from this control. The first one whose
                        // document variable has the same object type as this entry's related type
                        // gives its unique id. If none match, newUniqueId stays empty and the
                        // control is deleted below.
                        var ccvalues = ccsValue.Where(x => x.Item1 != cc.Tag).Select(x => Tuple.Create(x.Item1, DistanceHelpers.FindDistance(cc.Range.Start, cc.Range.End, x.Item2, x.Item3))).ToList();
                        var ordered = ccvalues.OrderBy(x => x.Item2).ToList(); // closest cc first
                        foreach (var matching in ordered)
                        {
                            var candidateEntry = docVm.Variables.Get(matching.Item1);
                            if (candidateEntry != null)
                            {
                                var candidateType = candidateEntry.Value.FindObjectType();
                                if (candidateType == entryType)
                                {
                                    newUniqueId = candidateEntry.Value.FindObjectUniqueId();
                                    break;// good location already found (closest to point of interest)
                                }
                            }
                        }
                    }

                    // For example, pasting master M (own id A) with child C (own id B, parent A)
                    // gives group A = [M, C] and new guid G. M gets a word id with G and no
                    // parent, and C gets a fresh guid with parent G. If only C is pasted, C's
                    // parent becomes the nearest same-type existing control, if one is found.
                    if (string.IsNullOrWhiteSpace(newUniqueId))
                    {
                        ccsToDelete.Add(cc);
                    }
                    else
                    {
                        // update cc tag with new unique id
                        var newValue = oldMasterUniqueId == masterUniqueId ? newUniqueId : Atlas.DocXEngine.Helpers.IdHelpers.GenerateNewGuid(); // when parent is variable, any token will pick it up. Each new pasted thing gets a new unique guid
                        var newWordId = oldMasterUniqueId == masterUniqueId ? Atlas.DocXEngine.Helpers.IdHelpers.CreateNewWordId(entry.Value, newUniqueId, null) // all with same parent or no parent at all
                                                                            : Atlas.DocXEngine.Helpers.IdHelpers.CreateNewWordId(entry.Value, newValue, newUniqueId); // each with one parent
                        var newKey = Atlas.DocXEngine.Helpers.IdHelpers.GenerateNewReferenceId(); // won't clash with gui or w14 namespace
                        // The control's tag and the new document variable share the new key, which
                        // links the re-tagged control to its id data.
                        cc.Tag = newKey;
                        var newVariable = docVm.Variables.Add(newKey, newWordId);
                        docVarsToAdd.Add(newVariable);
                    }
                }
            }
            Log.Debug($"UpdatePastedCCsIDs: Created {docVarsToAdd.Count} document variables");
            // Controls that could not be assigned a parent are deleted after the loop, so deleting
            // them does not disturb the enumeration above, and the user is told how many were
            // removed.
            if (ccsToDelete.Count > 0)
            {
                foreach (var ccDel in ccsToDelete)
                {
                    ccDel.Delete(true);
                }
                MsgUI.Notification(string.Format(LT.T("Editing_RemovedXPastedObjectsWithoutAssignment"), ccsToDelete.Count));
            }
        }

        private void OnDocumentChanged()
        {
            // Every view model is first marked not current. View models whose document is no
            // longer open get Closed and are dropped. Orphaned panes are cleaned up only if
            // something was dropped. Then the active document's view model is made current and its
            // UI is shown, or the no-document ribbon is used.
            DocumentViewModels.ForEach(x => x.IsCurrent = false);
            var documentIds = this.AddIn.Application.Documents.Cast<Word.Document>().Select(x => x.GetId()).ToList();
            // close documents we may not have open anymore
            var notExistent = DocumentViewModels.Where(x => !documentIds.Contains(x.DocId)).ToList();
            if (notExistent.Count > 0)
            {
                foreach (var vm in notExistent)
                {
                    vm.Closed();
                    DocumentViewModels.Remove(vm);
                }
                TaskPaneManager.RemoveOrphaned();
            }
            // display doc we are on now
            Word.Document doc = null;
            if (Current.TryGetWordDocument(out doc))
            {
                DocumentViewModel vm = doc.GetVm();
                vm.IsCurrent = true;
                vm.Opening();
                UpdateUiWithDoc(vm);
            }
            else
            {
                UpdateUiNoDoc();
            }
        }
        /// <summary>
        /// Returns -1 when the "Standard" bar or its combo box with Id 128 is missing, or when
        /// reading it throws. It returns 0 when the combo has no accessible children, and otherwise
        /// its ListCount. Callers can therefore tell "unknown" (-1) apart from an empty list (0).
        /// </summary>
        internal int GetUndoCount()
        {
            var commandBars = Globals.ThisAddIn.Application.CommandBars.OfType<Microsoft.Office.Core.CommandBar>();
            var standardBar = commandBars.FirstOrDefault(x => x.Name == "Standard");
            if (standardBar == default(Microsoft.Office.Core.CommandBar))
            {
                return -1;
            }

            try
            {
                var undoCombo = standardBar.Controls.OfType<Microsoft.Office.Core.CommandBarComboBox>().FirstOrDefault(x => x.Id == 128);
                if (undoCombo == default(Microsoft.Office.Core.CommandBarComboBox))
                {
                    return -1;
                }
                var childs = undoCombo.accChildCount;
                if (childs == 0)
                {
                    return 0;
                }
                return undoCombo.ListCount;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                return -1;
            }
        }
        private void CreateDocumentVms()
        {
            Word.Application app = Globals.ThisAddIn.Application;
            // GetVm is called for every open document, but a task pane is created only for the
            // active one.
            foreach (Word.Document doc in app.Documents.Cast<Word.Document>())
            {
                var vm = doc.GetVm();
                if (doc == app.ActiveDocument)
                {
                    TaskPaneManager.CreateIfRequired(vm);
                }
            }
        }

        #endregion Word Events

        #endregion Events

        #region Methods
        public void UpdateUiWithDoc(DocumentViewModel vm)
        {
            // The ribbon is always switched to the document's ribbon view model. The task pane and
            // ribbon activation apply only outside reporting mode, where missing sections are
            // rebuilt first so that the pane binds to a filled SectionsVm.
            TaskPaneManager.RemoveOrphaned();
            Ribbon.RibbonViewModel = vm.RibbonVm;

            Ribbon.UpdateGui();

            if (!vm.IsInReportingMode)
            {
                if (vm.SectionsVm.Sections.Count == 0)
                {
                    vm.SectionsVm.RecreateSections();
                }

                var tp = TaskPaneManager.CreateIfRequired(vm);
                if (tp != null)
                {
                    tp.UpdateDataContext(vm.SectionsVm);
                    tp.Show();
                }
                Current.RibbonActivate();
            }
        }

        public void UpdateUiNoDoc()
        {
            TaskPaneManager.RemoveOrphaned();
            // A fresh NoDocRibbonViewModel replaces whatever ribbon state the last document had.
            Ribbon.RibbonViewModel = new NoDocRibbonViewModel();
        }

        public void CreateNewTemplate()
        {
            object missing = Type.Missing;
            // Passing true as the second argument of Documents.Add creates a new template rather
            // than a plain document, and the last true makes it visible. It is then filled with
            // all sections and put into template mode before the UI is updated.
            Word.Document doc = this.AddIn.Application.Documents.Add(ref missing, true, ref missing, true);
            DocumentViewModel vm = doc.GetVm();
            vm.InsertAllSections();
            vm.IsInReportingMode = false;
            vm.UpdateCanInsertContent();
            UpdateUiWithDoc(vm);
        }

        public void CreateReport()
        {
            // Starts the external wizard executable named by StateWizardViewModel.WizardExeName;
            // no document state is passed to it.
            Atlas.DocXEngine.Helpers.Executer.Run(StateWizardViewModel.WizardExeName);
        }
        public void ShowFormulaManager()
        {
            try
            {
                // Any failure while building or showing the dialog is logged and not rethrown, so
                // a ribbon click cannot bring down the add-in.
                FormulaManagerViewModel formulaManager = new FormulaManagerViewModel();
                formulaManager.ResolveDialog<FormulaManagerViewModel>();
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
        }

        public void ValidateLicense()
        {
            // Forces a fresh check even after an earlier one. A success notification appears only
            // for Valid; a Demo result still updates the flags but shows no message.
            CheckLicense(true, license =>
            {
                if (license == Checker.LicenseResult.Valid)
                {
                    NotificationsViewModel.Add(LT.T("Common_LicenseValidation_Success"), default(NotificationType), null, 5);
                }
            });
        }

        public static void ShowLicenseInfo()
        {
            Checker.ShowLicenseViewer();
        }

        public static void About()
        {
            try
            {
                AboutViewModel about = new AboutViewModel()
                {
                    Title = LT.T("Dialog_About_WordAddIn"),
                    ProductName = IOHelpers.AppName
                };
                about.ResolveDialog<AboutViewModel>();
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
        }

        public static void ValvobexSupportCenter()
        {
            View<ValvobexSupportCenterView>.Modal();
        }

        public static void ValvobexStore()
        {
            // Opens the fixed store address with the shell's default handler.
            Process.Start("http://support.example/store");
        }

        internal static void CheckForUpdate()
        {
            Log.Debug("Checking for update");
            try
            {
                SoftwareUpdateViewModel update = new SoftwareUpdateViewModel()
                {
                    Title = LT.T("Common_CheckForUpdate_Title")
                };
                update.ResolveDialog<SoftwareUpdateViewModel>();
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
        }

        internal void OnlineDocumentation()
        {
            try
            {
                Process.Start(DocumentationHelpers.OnlineDocumentationPath());
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "OnlineDocumentation");
            }
        }

        internal void OfflineDocumentation()
        {
            try
            {
                string path = DocumentationHelpers.OfflineDocumentationPath();
                // An empty path from DocumentationHelpers means there is no offline copy, so
                // nothing is launched.
                if (!string.IsNullOrEmpty(path))
                {
                    Process.Start(path);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex, "OfflineDocumentation");
            }
        }

        internal void SelectLanguage()
        {
            try
            {
                LanguageViewModel language = new LanguageViewModel();
                language.ResolveDialog<LanguageViewModel>();
                // The culture is applied only in the constructor from Settings.Language, so a new
                // selection takes effect after a restart; the notification says so.
                if (language.OkSelected)
                {
                    NotificationsViewModel.Add(LT.T("Common_RestartToApplySettings"), default(NotificationType), null, 5);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }
        }

        private void CheckLicense(bool forceCheck = false, Action<Checker.LicenseResult> whenDone = null)
        {
            // Only one check runs at a time: IsValidatingLicense stays true until the dispatched
            // completion clears it.
            if (IsValidatingLicense)
            {
                return;
            }

            IsValidatingLicense = true;
            Ribbon.UpdateGui();

            bool licenseCurrentlyBeingChecked = false;
            // After the first check, a non-forced call continues only if Checker reports a check
            // already in progress. In that case the state is set to unlicensed and non-demo while
            // it waits. Otherwise the validating flag is reset and the call returns.
            if (!forceCheck && wasLicenseChecked)
            {
                if (isLocalLicenseCheckInProgress)
                {
                    IsValidatingLicense = false;
                    Ribbon.UpdateGui();
                    return;
                }
                licenseCurrentlyBeingChecked = Checker.IsLicenseCheckInProgress();
                if (!licenseCurrentlyBeingChecked)
                {
                    IsValidatingLicense = false;
                    Ribbon.UpdateGui();
                    return;
                }
            }

            if (licenseCurrentlyBeingChecked)
            {
                IsLicensed = false;
                IsDemoMode = false;
            }

            isLocalLicenseCheckInProgress = true;
            wasLicenseChecked = true;
            // The first non-forced check sets the state to licensed before any result arrives. A
            // forced check leaves the current flags as they are until the result comes in.
            if (!forceCheck && !licenseCurrentlyBeingChecked)
            {
                IsLicensed = true;
                IsDemoMode = false;
            }
            Run.Background(() =>
            {
                // Runs on a background thread. The callback passed to GetLicense switches to
                // unlicensed, non-demo and refreshes the ribbon.
                wizardLicense = Checker.GetLicense(Int32.MaxValue, () =>
                {
                    IsLicensed = false;
                    IsDemoMode = false;
                    Ribbon.UpdateGui();
                });
                Run.Dispatched(() =>
                {
                    // Demo gives licensed and demo mode, Valid gives licensed only, and any other
                    // result gives unlicensed. whenDone then runs on the dispatcher after the
                    // in-progress flags have been cleared.
                    IsDemoMode = wizardLicense == Checker.LicenseResult.Demo;
                    IsLicensed = wizardLicense == Checker.LicenseResult.Demo || wizardLicense == Checker.LicenseResult.Valid;
                    IsValidatingLicense = false;
                    Ribbon.UpdateGui();


                    isLocalLicenseCheckInProgress = false;
                    if (whenDone != null)
                    {
                        whenDone(wizardLicense);
                    }
                });
            });
        }

        #endregion Methods
    }
}
