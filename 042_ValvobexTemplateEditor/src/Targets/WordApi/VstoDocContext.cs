/*
 * Adapts a VSTO-hosted Word document to the engine's document-context interface. Variable and
 * property calls pass straight to extension methods on the underlying interop document, and
 * content-control queries wrap Word's controls in VstoContentControl objects. RemoveSectionBorders
 * strips the bookmarks and controls that mark default sections. Load returns the same instance,
 * and Release clears the document, after which any method that reaches it throws. The remove and
 * reset lists are created on first access, kept for the life of the context and shared with
 * callers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Valvobex.Atlas.DocXEngine;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using Valvobex.Reporting.Common;
using Valvobex.Template.Editor.Extensions;
using Valvobex.Template.Editor.Helpers;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Word;
using Document = Microsoft.Office.Tools.Word.Document;
using ContentControl = Microsoft.Office.Interop.Word.ContentControl;
using Bookmark = Microsoft.Office.Interop.Word.Bookmark;
using Field = Microsoft.Office.Interop.Word.Field;
using Valvobex.Atlas.DocXEngine.Targets;

namespace Valvobex.Template.Editor.Targets.WordApi
{
    public partial class VstoDocContext : IDocContext
    {
        private Document doc = null;

        /// <summary>
        /// Created lazily by ContentControlsToRemove; stays null until its first read.
        /// </summary>
        private List<ContentControlCache> contentControlsToRemove = null;

        public VstoDocContext(Document doc)
        {
            this.doc = doc;
        }

        public IDocContext Load()
        {
            return this;
        }

        public void Commit()
        {
            var current = doc;
        }

        public void Release()
        {
            doc = null;
        }

        public Document Document { get { return doc; } }

        public void FixRedundantPageBreaks()
        {
            doc.InnerObject.FixRedundantPageBreaks();
        }

        /// <summary>
        /// Matching is by substring, so any bookmark name or control tag that contains a default
        /// section name is removed, not only exact matches.
        /// </summary>
        public void RemoveSectionBorders()
        {
            var defaultSections = Constants.DefaultSectionNames;

            // Bookmarks are collected first and deleted after the loop so that Word's collection
            // is not changed while it is being enumerated; the controls below follow the same
            // pattern.
            var listOfBookmarksToDelete = new List<Bookmark>();
            foreach (Bookmark bookmark in doc.Bookmarks.Cast<Bookmark>())
            {
                if (defaultSections.Any(x => bookmark.Name.Contains(x)))
                    listOfBookmarksToDelete.Add(bookmark);
            }
            foreach (var bk in listOfBookmarksToDelete)
                bk.Delete();

            var listOfWordSectionsToDelete = new List<ContentControl>();
            foreach (ContentControl cc in doc.ContentControls.Cast<ContentControl>())
            {
                // Content controls with a null Tag are skipped.
                if (cc.Tag != null && defaultSections.Any(x => cc.Tag.Contains(x)))
                    listOfWordSectionsToDelete.Add(cc);
            }
            // Passing false removes only the control itself and keeps the text and elements inside
            // it in the document.
            foreach (var cc in listOfWordSectionsToDelete)
                cc.Delete(false);
        }

        /// <summary>
        /// Built with yield, so the document is read only when the result is enumerated, and each
        /// enumeration creates fresh wrappers.
        /// </summary>
        public IEnumerable<IContentControl> GetAllContentControlsQuery()
        {
            foreach (var cctmp in doc.InnerObject.ContentControls.OfType<Microsoft.Office.Interop.Word.ContentControl>())
                yield return new VstoContentControl(cctmp);
        }

        /// <summary>
        /// Word can report the same control more than once for a tag. A control is kept only if its
        /// ID, its range and its object all differ from those already kept, and the survivors are
        /// returned in document order by range start.
        /// </summary>
        public IEnumerable<IContentControl> GetContentControlsById(string id)
        {
            var rtn = new List<PreContentControlQueryItem>();
            //For inside a table, the inner table reports not being inside any cells.
            foreach (ContentControl contentControl in doc.InnerObject.SelectContentControlsByTag(id))
            {
                var contentControlId = contentControl.ID;
                if (rtn.Any(x => x.Id == contentControlId) == false)
                {
                    var r = contentControl.Range.ToRangeTuple();
                    // Reached only when the ID is new, so this catches duplicates that carry a
                    // different ID but cover the same text.
                    if (rtn.Any(x => x.Range.IsTheSame(r)) == false)
                    {
                        //This occurs when a content control is inside a table.  The tag shows up twice... but identically.  
                        //(The bookmarks inside the content control has identical id.)  Performance-wise, none of this is good.
                        if (!rtn.Any(x => x.WordCC == contentControl))
                        {
                            var i = new PreContentControlQueryItem()
                            {
                                Id = contentControlId,
                                Range = r,
                                WordCC = contentControl,
                                //This does not actually retrieve our content controls.  This is using the interface to access
                                //the Word API, filters them by tag, and passes the matching ones into the list.
                                TargetCC = new VstoContentControl(contentControl)
                            };

                            rtn.Add(i);
                        }
                    }
                }
            }
            // Sorting by start puts the controls in document order; the list is built here, so
            // later changes to the document do not alter it.
            return rtn.OrderBy(x => x.Range.Start).Select(x => x.TargetCC).ToList();
        }

        public IEnumerable<IContentControl> GetContentControlsAfterReference(IContentControl reference)
        {
            // Only controls that start after the reference does are returned; all of them when there is none.
            var start = reference == null ? -1 : ((VstoContentControl)reference).WordCC.Range.Start;
            // The cast requires the reference to be a VstoContentControl. start is read once, but
            // this filter is lazy and reads each control's start only when enumerated. With the
            // reference at 120, a control starting at 121 is kept, while the reference itself, at
            // 120, is not.
            return GetAllContentControlsQuery().Where(x => ((VstoContentControl)x).WordCC.Range.Start > start);
        }

        public string FindDocumentVariable(string name)
        {
            return doc.InnerObject.FindDocumentVariable(name);
        }

        public Dictionary<string, string> SearchDocumentVariables(string query)
        {
            return doc.InnerObject.SearchDocumentVariables(query);
        }

        public Dictionary<string, string> FindDocumentVariables(string query)
        {
            return doc.InnerObject.FindDocumentVariables(query);
        }

        public bool SetDocumentVariable(string name, string value)
        {
            return doc.InnerObject.SetDocumentVariable(name, value);
        }

        public DocumentProperty<T> FindDocumentProperty<T>(string name)
        {
            return doc.InnerObject.FindDocumentProperty<T>(name);
        }

        public bool SetDocumentProperty(string name, string value)
        {
            return doc.InnerObject.SetDocumentProperty(name, value);
        }

        /// <summary>
        /// Start.Object must be a Word interop field, as in the WordField objects built by
        /// VstoAnalysis.GetWordFields; the result is whatever Update returns.
        /// </summary>
        public bool FillWordField(WordField field, string value)
        {
            var f = (Field)field.Start.Object;
            return f.Update();
        }

        public bool RemoveDocumentProperty(string name)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reports true whenever the removal call returns without throwing.
        /// </summary>
        public bool RemoveDocumentVariable(string name)
        {
            doc.InnerObject.RemoveDocumentVariable(name);
            return true;
        }

        public IContentControl ReferenceControl { get; set; }

        public List<ContentControlCache> ContentControlsToRemove
        {
            get
            {
                // Created on first read, so the property never returns null and every later read
                // gets the same list.
                if (this.contentControlsToRemove == null)
                    this.contentControlsToRemove = new List<ContentControlCache>();
                return this.contentControlsToRemove;
            }
        }

        private List<ContentControlCache> contentControlsToReset = null;
        public List<ContentControlCache> ContentControlsToReset
        {
            get
            {
                if (this.contentControlsToReset == null)
                    this.contentControlsToReset = new List<ContentControlCache>();
                return this.contentControlsToReset;
            }
        }

        /// <summary>
        /// Holds what GetContentControlsById needs to detect duplicates (ID, range and Word object)
        /// and to sort, alongside the wrapper it finally returns.
        /// </summary>
        private class PreContentControlQueryItem
        {
            public string Id { get; set; }
            public RangeTuple Range { get; set; }
            public ContentControl WordCC { get; set; }
            public VstoContentControl TargetCC { get; set; }
        }
    }
}
