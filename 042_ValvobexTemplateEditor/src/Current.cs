/*
 * Static access point to the running Word host. It provides the active Word document and its VSTO
 * wrapper, the document view model marked as current, the selection, and screen-updating control.
 * It also holds process-wide state: start-state flags that build up through AddState, and a temp
 * folder path that is read once and then reused. Everything goes through Globals.ThisAddIn, so it
 * assumes the add-in has started.
 */
using Valvobex.Atlas.DocXEngine.Io;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Template.Editor.ControlFlow;
using Valvobex.Template.Editor.Extensions;
using Valvobex.Template.Editor.ViewModels;
using Microsoft.Office.Interop.Word;
using System;
using System.Linq;

namespace Valvobex.Template.Editor
{
    public class Current
    {
        /// <summary>
        /// Flag set holding every start state added so far; AddState combines new flags into it
        /// with a bitwise OR.
        /// </summary>
        static StartStates _startState;
        /// <summary>
        /// Null until TempFolder is first read, then cached for the rest of the process.
        /// </summary>
        static string _tempFolder;

        public static bool TryGetWordDocument(out Document wordDoc)
        {
            var wa = Globals.ThisAddIn.Application;
            // Checks the document count first so ActiveDocument is not read when nothing is open.
            // Any exception that reading it still raises is logged and reported as false with a
            // null document.
            if (wa.Documents.Count == 0)
            {
                wordDoc = null;
                return false;
            }

            try
            {
                wordDoc = wa.ActiveDocument;
                return true;
            }
            catch (Exception exc)
            {
                Log.Exception(exc);
                wordDoc = null;
                return false;
            }
        }

        /// <summary>
        /// The VSTO host item of the active document; false when there is no active document.
        /// </summary>
        public static bool TryGetVstoDocument(out Microsoft.Office.Tools.Word.Document vstoDoc)
        {
            Document wordDoc;
            // Only when a Word document is found is it converted to its VSTO host item. A null
            // result from GetVstoDoc also makes this return false.
            vstoDoc = TryGetWordDocument(out wordDoc) ? wordDoc.GetVstoDoc() : null;
            return vstoDoc != null;
        }

        public static DocumentViewModel DocumentViewModel
        {
            get
            {
                // Returns null both for an empty list and when no view model has IsCurrent set.
                var docVMs = Globals.ThisAddIn.Main.DocumentViewModels;
                if (docVMs.Count == 0)
                    return null;
                return docVMs.FirstOrDefault(x => x.IsCurrent);
            }
        }

        public static Selection Selection
        {
            get
            {
                return Globals.ThisAddIn.Application.Selection;
            }
        }

        public static bool ScreenUpdatesEnabled
        {
            get
            {
                return Globals.ThisAddIn.Application.ScreenUpdating;
            }
            set
            {
                // After updates are turned back on, ScreenRefresh redraws at once whatever changed
                // while they were off. Turning them off triggers no refresh.
                Globals.ThisAddIn.Application.ScreenUpdating = value;
                if (Globals.ThisAddIn.Application.ScreenUpdating)
                {
                    Globals.ThisAddIn.Application.ScreenRefresh();
                }
            }
        }

        internal static void AddState(StartStates state)
        {
            // Adds flags without clearing earlier ones. For example, adding A and then B leaves
            // A|B.
            StartState |= state;
        }

        internal static StartStates StartState
        {
            get { return _startState; }
            set
            {
                // Assigning the value it already holds returns early and changes nothing.
                if (_startState == value)
                    return;
                _startState = value;
            }
        }        

        internal static void RibbonActivate()
        {
            var ribbon = Globals.ThisAddIn.Main.Ribbon;
            // RibbonUI can be null, for example before the ribbon has loaded, so the tab is
            // activated only when it exists.
            if (ribbon.RibbonUI != null)
                ribbon.RibbonUI.ActivateTab("ValvobexTab");
        }

        public static string TempFolder
        {
            get
            {
                if (_tempFolder == null)
                    _tempFolder = IOHelpers.TempFolder;
                return _tempFolder;
            }
        }
    }
}
