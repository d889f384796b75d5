/*
 * Extension methods on an open Word document that read and write its document variables and custom
 * properties, give it a stable identifier, refresh its fields and export copies of it. All
 * variable access goes through the store returned by CachedVariables. GetId reads the
 * VALVOBEX_DOCUMENT_ID variable and, when it is blank, creates and stores a new GUID, so any
 * method that calls GetId can write to the document on first use. GetVm, IsSectionPresent and
 * ToXPS all build on that identifier. Custom properties are always written as strings and are
 * parsed back into the requested type when read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;

using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;

using Valvobex.Atlas.DocXEngine;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Reporting.Common.Extensions;

using Valvobex.Template.Editor.Helpers;
using Valvobex.Template.Editor.ViewModels;

namespace Valvobex.Template.Editor.Extensions
{
    public static partial class WordDocumentExtensions
    {
        /// <summary>
        /// Closes the document through the _Document interface. Missing is passed for the
        /// original-format and routing arguments so Word uses its defaults, and changes are
        /// discarded unless saveChanges is true.
        /// </summary>
        public static void CloseEx(this Document doc, bool saveChanges = false)
        {
            object missing = System.Reflection.Missing.Value;
            object objSaveChanges = saveChanges; //options
            object orgFormat = missing;
            object routeDocument = missing;
            (doc as _Document).Close(ref objSaveChanges, ref orgFormat, ref routeDocument);
        }

        /// <summary>
        /// Returns the variable store for this document; every variable read, write and delete in
        /// this class goes through it.
        /// </summary>
        public static DocumentVariableStore CachedVariables(this Document document)
        {
            return DocumentVariableStore.ForDocument(document);
        }

        /// <summary>
        /// Refreshes fields in every story of the document. StoryRanges yields only the first range
        /// of each story type, so for stories other than the main text (headers, footers, text
        /// boxes and the like) the loop follows NextStoryRange to reach the linked ranges, such as
        /// the headers of later sections.
        /// </summary>
        public static void UpdateAllFields(this Document document)
        {
            foreach (Range storyRange in document.StoryRanges.Cast<Range>())
            {
                Range range = storyRange;
                range.Fields.Update();
                if (range.StoryType != WdStoryType.wdMainTextStory)
                {
                    while (range.NextStoryRange != null)
                    {
                        range = range.NextStoryRange;
                        range.Fields.Update();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the identifier kept in the VALVOBEX_DOCUMENT_ID variable. A missing variable
        /// comes back as an empty string, and an empty or whitespace value makes CreateNewId store
        /// a fresh GUID, so the result is not blank and the document is changed on that call.
        /// </summary>
        public static string GetId(this Document document)
        {
            var id = document.FindDocumentVariable("VALVOBEX_DOCUMENT_ID");
            if (string.IsNullOrWhiteSpace(id))
                id = document.CreateNewId();

            return id;
        }

        /// <summary>
        /// Non-cost method of retrieving the VM for the given VSTO document (i.e., open document).
        /// This method will find the VM if it is already open or initialize a vm from other available information.
        /// </summary>
        public static DocumentViewModel GetVm(this Document document)
        {
            // The lookup is by identifier, so GetId may assign one first if the document has none.
            var id = document.GetId();

            // Uses an existing view model when WithId finds one for this id; on null it builds one
            // through the document's VSTO wrapper, passing the same id so both agree.
            var vm = DocumentViewModel.WithId(id);
            if (vm != null)
                return vm;

            return document.GetVstoDoc().GetVm(id);
        }

        /// <summary>
        /// Create a new ID for this document (Word document management class).
        /// This will always assign a new ID and replace a prior id.
        /// </summary>
        /// <param name="document">The Word document (not nec. this document management class)</param>
        public static string CreateNewId(this Document document)
        {
            var id = Guid.NewGuid().ToString();
            // Setting the variable replaces any earlier value, so GetId returns this id from now
            // on.
            document.SetDocumentVariable("VALVOBEX_DOCUMENT_ID", id);
            Log.Debug($"Created new document ID: {id}");
            return id;
        }

        public static void FixRedundantPageBreaks(this Document document)
        {
        }

        /// <summary>
        /// Returns the named variable's value, or an empty string when the store has none, so a
        /// missing variable and one stored empty look the same to callers.
        /// </summary>
        public static string FindDocumentVariable(this Document document, string name)
        {
            var variable = document.CachedVariables().Get(name);
            if (variable != null)
                return variable.Value;

            return string.Empty;
        }

        /// <summary>
        /// Collects variables whose value contains valuePart, keyed by name, using case-sensitive
        /// ordinal string.Contains. An empty valuePart matches every variable, entries with blank
        /// names are dropped, and if a name repeats the last entry wins.
        /// </summary>
        public static Dictionary<string, string> SearchDocumentVariables(this Document doc, string valuePart)
        {
            var dic = new Dictionary<string, string>();
            var list = doc.CachedVariables().All().Where(x => x.Value.Contains(valuePart)).ToList();

            foreach (var x in list)
            {
                if (x.Name != null && !string.IsNullOrWhiteSpace(x.Name))
                    dic[x.Name] = x.Value;
            }

            return dic;
        }

        /// <summary>
        /// Same as SearchDocumentVariables but filters on the name; a null, empty or whitespace
        /// namePart skips filtering and returns every variable with a non-blank name.
        /// </summary>
        public static Dictionary<string, string> FindDocumentVariables(this Document doc, string namePart)
        {
            var dic = new Dictionary<string, string>();
            var variables = doc.CachedVariables().All();

            if (!string.IsNullOrWhiteSpace(namePart))
                variables = variables.Where(x => x.Name.Contains(namePart));

            var list = variables.ToList();

            foreach (var x in list)
            {
                if (x.Name != null && !string.IsNullOrWhiteSpace(x.Name))
                    dic[x.Name] = x.Value;
            }

            return dic;
        }

        /// <summary>
        /// Writes through the store and returns true whatever Set does.
        /// </summary>
        internal static bool SetDocumentVariable(this Document doc, string name, string value)
        {
            doc.CachedVariables().Set(name, value);
            return true;
        }

        internal static void RemoveDocumentVariable(this Document doc, string name)
        {
            doc.CachedVariables().Delete(name);
        }

        /// <summary>
        /// Looks up a custom property by exact, case-sensitive name and converts its text to T. The
        /// int, double, DateTime and bool cases use TryParse; any other T gets the raw string cast
        /// to T. A missing collection, missing property or failed parse gives NoValue, so a
        /// property holding "abc" read as int gives NoValue, not 0.
        /// </summary>
        public static DocumentProperty<T> FindDocumentProperty<T>(this Document doc, string name)
        {
            var documentProperties = (DocumentProperties)doc.CustomDocumentProperties;
            if (documentProperties == null)
                return DocumentProperty<T>.NoValue();

            var prop = documentProperties.Cast<DocumentProperty>()
                .Where(x => x.Name != null && !string.IsNullOrWhiteSpace(x.Name))
                .Where(x => string.Equals(x.Name, name))
                .FirstOrDefault();

            if (prop == null)
                return DocumentProperty<T>.NoValue();

            // Every value is turned into text first, matching SetDocumentProperty, which stores
            // each value as a string property.
            var val = prop.Value.ToString();

            object converted = null;
            if (typeof(T) == typeof(int)) //All values are saved as strings, so we need to convert from string to the given type.
            {
                int i = 0;
                if (int.TryParse(val, out i))
                    converted = i;
            }
            else if (typeof(T) == typeof(double))
            {
                double d = 0.0;
                // The TryParse overloads used here follow the current culture, e.g. for decimal
                // separators and date order.
                if (double.TryParse(val, out d))
                    converted = d;
            }
            else if (typeof(T) == typeof(DateTime))
            {
                DateTime dt = DateTime.Now;
                if (DateTime.TryParse(val, out dt))
                    converted = dt;
            }
            else if (typeof(T) == typeof(bool))
            {
                bool b = false;
                if (bool.TryParse(val, out b))
                    converted = b;
            }
            else
            {
                converted = val;
            }

            // A failed parse leaves converted null, which becomes NoValue rather than the type's
            // default value.
            if (converted == null)
                return DocumentProperty<T>.NoValue();

            return new DocumentProperty<T>() { HasValue = true, Value = (T)converted };
        }

        /// <summary>
        /// Writes value as a string custom property, replacing any existing one with the same name.
        /// Returns false only when the document has no custom properties collection.
        /// </summary>
        internal static bool SetDocumentProperty<T>(this Document doc, string name, T value)
        {
            var documentProperties = (DocumentProperties)doc.CustomDocumentProperties;
            if (documentProperties == null)
                return false;

            var prop = documentProperties.Cast<DocumentProperty>()
                .Where(x => x.Name != null && !string.IsNullOrWhiteSpace(x.Name))
                .Where(x => string.Equals(x.Name, name))
                .FirstOrDefault();

            if (prop != null)
                prop.Delete(); //We must delete the custom document property if it is found.

            // The value is stored through ToString, so FindDocumentProperty must parse it back
            // into the caller's type.
            documentProperties.Add(name, false, MsoDocProperties.msoPropertyTypeString, value.ToString());
            return true;
        }

        /// <summary>
        /// Checks that both the start and end markers of a section exist. FindSectionBorders
        /// supplies the start tag as Item1 and the end tag as Item2, and each is looked up with
        /// WordControlHelpers.GetFirst under this document's id; if either is missing the result is
        /// false. Only presence is checked, not order.
        /// </summary>
        public static bool IsSectionPresent(this Document doc, DefinedSections sectionType, string sectionName = null)
        {
            var id = doc.GetId();

            var borders = TemplateAnalysis.FindSectionBorders(sectionType, sectionName);

            var startTag = WordControlHelpers.GetFirst(id, borders.Item1);
            if (startTag == null)
                return false;

            var stopTag = WordControlHelpers.GetFirst(id, borders.Item2);
            if (stopTag == null)
                return false;

            return true;
        }

        /// <param name="path">If path is null, a default filename and path will be created for the user.</param>
        public static string SaveCopy(this Document document, string path = null)
        {
            // Saves a copy through IPersistFile.Save with fRemember false, so the open document
            // keeps its own path and name. Returns the copy's path, or null after any failure,
            // which is logged. GetRandomFileName returns something like "abc12def.xyz", so the
            // default path ends in "abc12def.xyz.docx" in the temp folder.
            try
            {
                if (path == null) //Create a filename for the user if not given.
                    path = Current.TempFolder + @"\" + System.IO.Path.GetRandomFileName() + ".docx";

                // If the document does not expose IPersistFile, file is null and the resulting
                // exception is caught below, giving null.
                var file = document as IPersistFile;
                file.Save(path, false);
                return path;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                return null;
            }
        }

        /// <summary>
        /// Exports the document as XPS through SaveAs2 and returns the path, or an empty string on
        /// failure (SaveCopy returns null instead). The default name is the document id, a dot, the
        /// current time in ToSearchFormat and ".xps" in the temp folder; calling GetId here may
        /// store a new id in the document.
        /// </summary>
        public static string ToXPS(this Document document, string path = null)
        {
            try
            {
                if (path == null) //Create a filename for the user if not given.
                {
                    var id = document.GetId();
                    path = Current.TempFolder + @"\" + id + "." + DateTime.Now.ToSearchFormat() + ".xps";
                }
                var omitted = System.Reflection.Missing.Value;
                // Of the optional arguments, the two explicit false values are AddToRecentFiles
                // and ReadOnlyRecommended; all others are Missing, so Word uses its defaults.
                document.SaveAs2(path, WdSaveFormat.wdFormatXPS, omitted, omitted, false, omitted,
                    false, omitted, omitted, omitted, omitted, omitted, omitted, omitted, omitted, omitted, omitted);
                return path;
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                return string.Empty;
            }
        }
    }
}
