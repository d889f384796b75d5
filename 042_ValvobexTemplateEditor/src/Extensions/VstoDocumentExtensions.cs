/*
 * Extension methods over VSTO Word documents. They link each document to its DocumentViewModel,
 * which GetVm creates and registers on first use, and expose its full path, identifier, cached
 * variables and section checks. They turn section bookmarks into section borders through the
 * current selection, and list the document variables that stand for a field of a given object type
 * with a matching content control. Most methods pass the work on to InnerObject or to helper
 * classes.
 */
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Template.Editor.Helpers;
using Valvobex.Template.Editor.Models;
using Valvobex.Template.Editor.ViewModels;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Word;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using Document = Microsoft.Office.Tools.Word.Document;
using Bookmark = Microsoft.Office.Interop.Word.Bookmark;
using ContentControl = Microsoft.Office.Interop.Word.ContentControl;
using Field = Valvobex.Atlas.DocXEngine.TemplateParts.Field;

namespace Valvobex.Template.Editor.Extensions
{
    public static class VstoDocumentExtensions
    {
        public static void UpdateAllFields(this Document document)
        {
            document.InnerObject.UpdateAllFields();
        }
        public static string GetFullPath(this Document document)
        {
            try
            {
                // A path is returned only when a file exists there; a document that has never been
                // saved gives null.
                string fullPath = document.InnerObject.FullName;
                if (File.Exists(fullPath))
                    return fullPath;
            }
            catch (COMException)
            {
                //document not saved yet
                return null;
            }
            catch (Exception exception)
            {
                // Any other exception is logged and also gives null.
                Log.Exception(exception, "GetFullPath");
            }
            return null;
        }

        public static DocumentViewModel GetVm(this Document document, string docId = null)
        {
            var main = Globals.ThisAddIn.Main;
            // Without an explicit docId, the document's own identifier is used for the lookup.
            if (string.IsNullOrEmpty(docId))
                docId = document.GetId();

            var docVm = DocumentViewModel.WithId(docId);
            if(docVm == null)
            {
                Log.Debug("Creating DocumentViewModel for: " + document.Name + ", ID: " + docId);
                // When no view model has this ID, a new one is built and added to the add-in's
                // DocumentViewModels list.
                docVm = new DocumentViewModel(document, docId);
                main.DocumentViewModels.Add(docVm);
            }
            return docVm;
        }

        public static DocumentVariableStore CachedVariables(this Document document)
        {
            return DocumentVariableStore.ForDocument(document);
        }

        public static string GetId(this Document document)
        {
            return document.InnerObject.GetId();
        }


        public static void ReplaceSectionBookmarks(this Document doc)
        {
            string[] bookmarksIdentifiers = TemplateAnalysis.GetAllSectionIdentifiers();
            // ToList takes a copy of the matching bookmarks before any are deleted, so deleting
            // them does not affect the loop below.
            var bookmarks = doc.Bookmarks.Cast<Bookmark>().Where(x => bookmarksIdentifiers.Contains(x.Name)).ToList();
            if (!bookmarks.Any())
                return;

            try
            {
                // Protection is removed with an empty password before editing. If that fails, the
                // error is logged and the replacement is still tried.
                if (doc.ProtectionType != WdProtectionType.wdNoProtection)
                {
                    object pwd = string.Empty;
                    doc.Unprotect(ref pwd);
                }
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
            var docId = doc.GetId();
            foreach (var bm in bookmarks)
            {
                try
                {
                    // The name is copied first because the bookmark is deleted before the border
                    // is created.
                    string name = (string)bm.Name.Clone();
                    // Selecting the bookmark makes its range the current selection; after the
                    // bookmark is removed, the border is created around that selection under the
                    // same name.
                    bm.Select();
                    bm.Delete();
                    Current.Selection.Range.CreateSectionBorder(name);
                }
                catch (Exception e)
                {
                    // A failure on one bookmark is logged and the loop goes on to the next.
                    Log.Exception(e);
                }
            }
        }

        public static bool IsVALVOBEXTemplate(this Document doc)
        {
            // A document counts as this add-in's template when it contains a Repeatable section.
            return doc.IsSectionPresent(DefinedSections.Repeatable);
        }

        public static bool IsSectionPresent(this Document doc, DefinedSections sectionType, string sectionName = null)
        {
            return doc.InnerObject.IsSectionPresent(sectionType, sectionName);
        }

        public static IEnumerable<DocumentVariable> GetControlVariables(this Document doc, string controlType)
        {
            // Calling GetVm may create and register a view model as a side effect. Results are
            // produced lazily as the caller enumerates them.
            var vm = GetVm(doc);
            foreach (var variable in vm.Variables.All())
            {
                // Variables whose value does not parse to a field, or that have no content control
                // in the document, are skipped.
                Field field = FieldFactory.CreateFromWordId(variable.Value);
                if (field == null)
                    continue;
                ContentControl control = WordControlHelpers.GetFirst(vm.DocId ,variable.Name);
                if (control == null)
                    continue;

                if (field.ObjectType == controlType)
                    yield return variable;
            }
        }

        static bool CheckIfRelationAllowed(dynamic selectionVM, string referenceType)
        {
            // A null view model allows the relation; only a BaseDialogViewModel paired with the
            // PHOTO type is refused.
            if (selectionVM == null)
                return true;

            if (selectionVM is Atlas.Wpf.UI.ViewModels.BaseDialogViewModel && referenceType == "PHOTO")
            {
                return false;
            }
            return true;
        }
    }
}
