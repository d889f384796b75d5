/*
 * Collects Word content controls for a document identified by its DocId: those within a character
 * range, those carrying a given tag, or all of them. Each id-based lookup first resolves the id
 * through DocumentViewModel.WithId and returns an empty result when no view model matches.
 * GetFirst builds on GetMany, and the id-based GetInRange builds a Word range and hands it to the
 * Range overload.
 */
using Microsoft.Office.Interop.Word;
using System.Collections.Generic;
using System.Linq;

namespace Valvobex.Template.Editor.Helpers
{
    internal class WordControlHelpers
    {
        public static List<ContentControl> GetInRange(string docId, int rangeStart, int rangeEnd)
        {
            var docVm = Editor.ViewModels.DocumentViewModel.WithId(docId);
            if (docVm == null)
            {
                return new List<ContentControl>();
            }

            var vstoDoc = docVm.Document;
            // Word's Range call takes its bounds by reference as objects, so the ints are boxed
            // into locals first.
            object start = rangeStart;
            object end = rangeEnd;
            var range = vstoDoc.Range(ref start, ref end);
            return GetInRange(range);
        }

        public static List<ContentControl> GetInRange(Range range)
        {
            var controls = new List<ContentControl>();

            foreach (var o in range.ContentControls)
            {
                var cc = o as ContentControl;
                if (cc != null) controls.Add(cc);
            }

            // Picture content controls are also reached through the inline shapes they wrap, so
            // each shape's parent control is added when it is of picture type; no check is made
            // against controls the first loop already added.
            foreach (var o in range.InlineShapes)
            {
                var ils = o as InlineShape;
                var cc = ils.Range.ParentContentControl;
                if (cc != null && cc.Type == WdContentControlType.wdContentControlPicture)
                {
                    controls.Add(cc);
                }
            }

            return controls;
        }

        public static List<ContentControl> GetMany(string docId, string refId)
        {
            var controls = new List<ContentControl>();

            var docVm = Editor.ViewModels.DocumentViewModel.WithId(docId);
            if (docVm == null || docVm.Document == null || docVm.Document.InnerObject == null)
            {
                return controls;
            }

            var doc = docVm.Document.InnerObject;

            // A document without any content controls returns the empty list before the tag search
            // runs.
            if (doc.ContentControls.Count == 0)
            {
                return controls;
            }

            // Get those Word control with the same ID
            var ccs = doc.SelectContentControlsByTag(refId);

            foreach (ContentControl cc in ccs)
            {
                if (cc != null) controls.Add(cc);
            }

            return controls;
        }

        /// <summary>
        /// Runs lazily: the view model lookup happens only when enumeration starts, and controls
        /// are read from the document as the caller iterates.
        /// </summary>
        public static IEnumerable<ContentControl> GetAll(string docId)
        {
            var docVm = Editor.ViewModels.DocumentViewModel.WithId(docId);
            if (docVm == null)
            {
                yield break;
            }

            var doc = docVm.Document;
            foreach (ContentControl cc in doc.ContentControls.Cast<ContentControl>())
            {
                yield return cc;
            }
        }

        public static ContentControl GetFirst(string docId, string refId)
        {
            // Returns null when the document is not found or no control carries the tag.
            return GetMany(docId, refId).FirstOrDefault();
        }
    }
}
