// Stand-in for Word itself, the host program, as the add-in reaches it through Application: the open
// in-memory documents, the active one with its window, the selection in it, and the application events,
// which Word raises when a document is opened or becomes active (Open, Activate). New documents are blank;
// opening files, templates, command bars and quitting need Word and throw NotSupportedException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public class InMemoryApplication : Application
    {
        private readonly InMemoryDocuments documents;
        private readonly InMemorySelection selection;
        private InMemoryDocument active;

        public InMemoryApplication()
        {
            documents = new InMemoryDocuments(this);
            selection = new InMemorySelection(this);
            ScreenUpdating = true;
        }

        public Application Application { get { return this; } }
        public Documents Documents { get { return documents; } }
        public Document ActiveDocument { get { return active ?? throw NoDocument(); } }
        public Window ActiveWindow { get { return ActiveDocument.ActiveWindow; } }
        public Selection Selection { get { return selection; } }
        public bool ScreenUpdating { get; set; }
        public string Version { get { return "16.0"; } }
        public CommandBars CommandBars { get { throw InMemoryDocument.NotHere(); } }

        internal InMemoryDocument Active { get { return active; } }

        public void ScreenRefresh()
        {
        }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            throw InMemoryDocument.NotHere();
        }

        /// <summary>
        /// Word opens the document: it joins the open documents and becomes the active one.
        /// </summary>
        public void Open(InMemoryDocument document)
        {
            documents.Items.Add(document);
            DocumentOpen?.Invoke(document);
            Activate(document);
        }

        /// <summary>
        /// The document's window becomes the active one, with the cursor at its start.
        /// </summary>
        public void Activate(InMemoryDocument document)
        {
            active = document;
            Select(document.NewRange(0, 0));
            DocumentChange?.Invoke();
            WindowActivate?.Invoke(document, document.ActiveWindow);
        }

        /// <summary>
        /// The user selects the range in the active document.
        /// </summary>
        public void Select(Range range)
        {
            selection.Kept = active.NewRange(range.Start, range.End);
        }

        public event ApplicationEvents4_WindowActivateEventHandler WindowActivate;
        public event ApplicationEvents4_WindowDeactivateEventHandler WindowDeactivate;
        public event ApplicationEvents4_WindowBeforeRightClickEventHandler WindowBeforeRightClick;
        public event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
        public event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
        public event ApplicationEvents4_DocumentChangeEventHandler DocumentChange;

        internal static COMException NoDocument()
        {
            return new COMException("This command is not available because no document is open.");
        }
    }

    public class InMemoryDocuments : Documents
    {
        private readonly InMemoryApplication application;

        internal InMemoryDocuments(InMemoryApplication application)
        {
            this.application = application;
            Items = new List<InMemoryDocument>();
        }

        internal List<InMemoryDocument> Items { get; private set; }

        public int Count { get { return Items.Count; } }

        /// <summary>
        /// A new blank document (no template can be read here) that becomes the active one.
        /// </summary>
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            if (Template != null && !(Template is Missing))
                throw InMemoryDocument.NotHere();
            var document = new InMemoryDocument("Document" + (Items.Count + 1));
            Items.Add(document);
            application.Activate(document);
            return document;
        }

        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair,
            ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            throw InMemoryDocument.NotHere();
        }

        public IEnumerator GetEnumerator()
        {
            return Items.ToList().GetEnumerator();
        }
    }

    public class InMemoryWindow : Window
    {
        internal InMemoryWindow(Document document)
        {
            Document = document;
        }

        public Document Document { get; private set; }
    }

    /// <summary>
    /// The selection of the active document: a range that moves with the text edited before it.
    /// </summary>
    public class InMemorySelection : Selection
    {
        private readonly InMemoryApplication application;

        internal InMemorySelection(InMemoryApplication application)
        {
            this.application = application;
        }

        internal InMemoryRange Kept { get; set; }

        public Range Range
        {
            get
            {
                if (application.Active == null)
                    throw InMemoryApplication.NoDocument();
                return application.Active.NewRange(Kept.Start, Kept.End);
            }
        }

        public InlineShapes InlineShapes { get { return Range.InlineShapes; } }

        public void Copy() { throw InMemoryDocument.NotHere(); }
        public void Paste() { throw InMemoryDocument.NotHere(); }
        public void PasteAndFormat(WdRecoveryType Type) { throw InMemoryDocument.NotHere(); }
        public int HomeKey(ref object unit, ref object extend) { throw InMemoryDocument.NotHere(); }
        public int EndKey(ref object unit, ref object extend) { throw InMemoryDocument.NotHere(); }
        public int MoveRight(ref object Unit, ref object Count, ref object Extend) { throw InMemoryDocument.NotHere(); }
        public void InsertRowsBelow(ref object NumRows) { throw InMemoryDocument.NotHere(); }
    }
}
