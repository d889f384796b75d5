/*
 * Holds one Word document with its id and exposes per-document view models and state flags to the
 * add-in's views. The container, section list and ribbon view models are created on first access,
 * each given this instance, and then reused. WithId lets code that holds only an id reach them
 * through the add-in's main object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Template.Editor.Extensions;
using Valvobex.Template.Editor.Helpers;
using Document = Microsoft.Office.Tools.Word.Document;
using Word = Microsoft.Office.Interop.Word;

namespace Valvobex.Template.Editor.ViewModels
{
    /// <summary>
    /// One open Word document as the add-in sees it: its id, variables, template parts, ribbon state
    /// and the report package kept inside it.
    /// </summary>
    public partial class DocumentViewModel : Observable
    {
        /// <summary>
        /// Null until the matching property is first read, and never reset afterwards.
        /// </summary>
        private WordPackageContainer container;
        private SectionsViewModel sectionsVm;
        private RibbonViewModel ribbonVm;
        private bool isCurrent;
        private bool isBusy;
        private bool isInReportingMode;
        private bool canInsertContent;

        public DocumentViewModel(Document document, string docId)
        {
            Document = document;
            DocId = docId;
            // Starts empty, so callers can add to it without a null check; the public setter can
            // still replace it.
            CopyPasteSelectedControls = new List<string>();
        }

        /// <summary>
        /// The open document's view model with this id, or null.
        /// </summary>
        public static DocumentViewModel WithId(string docId)
        {
            // If either the add-in or its main object is absent, the method returns null instead
            // of throwing.
            var main = Globals.ThisAddIn == null ? null : Globals.ThisAddIn.Main;
            if (main == null)
                return null;
            // When several entries share an id, the first in DocumentViewModels wins; no match
            // gives null.
            return main.DocumentViewModels.FirstOrDefault(x => x.DocId == docId);
        }

        public Document Document { get; private set; }
        public string DocId { get; private set; }

        public DocumentVariableStore Variables
        {
            // Not kept here: every read calls the CachedVariables extension on Document again.
            get { return Document.CachedVariables(); }
        }

        public WordPackageContainer Container
        {
            get { return container ?? (container = new WordPackageContainer(this)); }
        }

        public SectionsViewModel SectionsVm
        {
            get { return sectionsVm ?? (sectionsVm = new SectionsViewModel(this)); }
        }

        public RibbonViewModel RibbonVm
        {
            get { return ribbonVm ?? (ribbonVm = new RibbonViewModel(this)); }
        }

        public List<string> CopyPasteSelectedControls { get; set; }

        public bool IsCurrent
        {
            get { return isCurrent; }
            set
            {
                // Returning early on an equal value keeps bound views from refreshing for nothing;
                // the other three flags work the same way.
                if (isCurrent == value)
                    return;
                isCurrent = value;
                OnPropertyChanged(() => IsCurrent);
            }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                if (isBusy == value)
                    return;
                isBusy = value;
                OnPropertyChanged(() => IsBusy);
            }
        }

        public bool IsInReportingMode
        {
            get { return isInReportingMode; }
            set
            {
                if (isInReportingMode == value)
                    return;
                isInReportingMode = value;
                OnPropertyChanged(() => IsInReportingMode);
            }
        }

        public bool CanInsertContent
        {
            get { return canInsertContent; }
            set
            {
                if (canInsertContent == value)
                    return;
                canInsertContent = value;
                OnPropertyChanged(() => CanInsertContent);
            }
        }
    }
}
