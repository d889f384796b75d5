/*
 * Static helpers that let the editor treat Word Interop objects and VSTO content-control wrappers
 * alike. VSTO wrappers are unwrapped through InnerObject, and other objects are reached by
 * reflection or late binding. Failures on the late-bound paths are logged rather than thrown. The
 * table helpers find the table, row and cell holding a range by comparing Start and End positions,
 * and report zero-based indexes.
 */
using System;
using System.Reflection;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Template.Editor.Extensions;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Word;
using ContentControl = Microsoft.Office.Interop.Word.ContentControl;
using Log = Valvobex.Atlas.DocXEngine.Maintenance.Log;
using Table = Microsoft.Office.Interop.Word.Table;
using Vst = Microsoft.Office.Tools.Word;

namespace Valvobex.Template.Editor.Targets.WordApi
{
    internal class WordApiHelpers
    {
        #region Methods

        /// <summary>
        /// o must be an interop ContentControl or a ContentControlBase. An enclosing content
        /// control wins; otherwise the reflected Parent property is read from o itself, not from
        /// the unwrapped control.
        /// </summary>
        public static object GetParent(object o)
        {
            var contentControl = o as ContentControl;
            if (contentControl == null && o is ContentControlBase)
            {
                var b = (ContentControlBase) o;
                contentControl = b.InnerObject;
            }

            if (contentControl.ParentContentControl != null)
            {
                return contentControl.ParentContentControl;
            }

            var oType = o.GetType();
            var pi = oType.GetProperty("Parent");
            if (pi == null)
            {
                return null;
            }

            return pi.GetValue(o);
        }

        public static Range GetRange(object o)
        {
            var ccb = o as ContentControlBase;
            if (ccb != null)
            {
                var cc = ccb.InnerObject;
                return cc.Range;
            }

            try
            {
                // Late binding covers any object with a Range member. An object without one is
                // logged and yields null, and so does a Range value that is not a Word Range.
                return ((dynamic) o).Range as Range;
            }
            catch (Exception ex)
            {
                Log.Exception(ex,null);
            }

            return null;
        }

        public static Table GetTable(Range range)
        {
            var cnt = range.Tables.Count;
            if (cnt == 0)
            {
                return null;
            }

            // Word collections are 1-based, so this is the first table in the range.
            return range.Tables[1];
        }

        public static Row GetRow(Table table, Range objRange)
        {
            if (table.Rows.Count == 0)
            {
                return null;
            }

            // A range that lies in table rows exposes them directly. Otherwise the rows are walked
            // from First until one fully contains the range.
            if (objRange.Rows != null && objRange.Rows.Count > 0)
            {
                return objRange.Rows[1];
            }

            var row = table.Rows.First;
            while (true)
            {
                if (objRange.Start >= row.Range.Start &&
                    objRange.End <= row.Range.End)
                {
                    return row;
                }

                if (row.Next == null)
                {
                    break;
                }

                row = row.Next;
            }

            return null;
        }

        /// <summary>
        /// Returns the first row that fully contains objRange, together with its zero-based
        /// position; with three rows and a range in the second, the index is 1. When no row
        /// matches, the result is null while the index holds the last position checked, so callers
        /// must test the row, not the index.
        /// </summary>
        public static Row GetRowWithIndex(Table table, Range objRange, out int rowCSharpIndex)
        {
            rowCSharpIndex = -1;
            if (table.Rows.Count == 0)
            {
                return null;
            }

            var row = table.Rows.First;
            while (true)
            {
                rowCSharpIndex += 1;
                if (objRange.Start >= row.Range.Start &&
                    objRange.End <= row.Range.End)
                {
                    return row;
                }

                if (row.Next == null)
                {
                    break;
                }

                row = row.Next;
            }

            return null;
        }

        public static Cell GetCellWithIndex(Row row, Range objRange, out int cellCSharpIndex)
        {
            cellCSharpIndex = -1;
            if (row.Cells.Count == 0)
            {
                return null;
            }

            var rowCount = row.Cells.Count;
            for (var idx = 0; idx < rowCount; idx++)
            {
                // Cells is 1-based, so idx + 1 is read and idx itself is reported; the index stays
                // -1 when no cell contains the range.
                var cell = row.Cells[idx + 1];
                if (objRange.Start >= cell.Range.Start &&
                    objRange.End <= cell.Range.End)
                {
                    cellCSharpIndex = idx;
                    return cell;
                }
            }

            return null;
        }

        /// <summary>
        /// Prefers a reflected Delete method and passes the inverse of keepContents as its single
        /// delete-contents argument;
        /// failing that, calls a parameterless Delete late-bound and logs any exception.
        /// </summary>
        public static void Delete(object o, bool keepContents = true)
        {
            var oType = o.GetType();
            var mi = oType.GetMethod("Delete");
            if (mi != null)
            {
                // keepContents true passes false, so the object is deleted while its contents
                // stay.
                mi.Invoke(o, new object[] {!keepContents});
                return;
            }

            try
            {
                ((dynamic) o).Delete();
            }
            catch (Exception ex)
            {
                Log.Exception(ex,null);
            }
        }
     
        /// <summary>
        /// Copies through the system clipboard, replacing whatever it held. Before each paste the
        /// range is replaced by the result of MoveCursorAfter(1), so each copy lands where that
        /// call leaves it. With numberOfTimes 0 the range is copied but never pasted.
        /// </summary>
        public static void ClipboardClone(object o, int numberOfTimes = 1)
        {
            var oType = o.GetType();
            var pi = oType.GetProperty("Range");
            if (pi == null)
            {
                return;
            }

            var range = pi.GetValue(o) as Range;
            if (range == null)
            {
                return;
            }

            range.Select();
            range.Copy();
            for (var i = 0; i < numberOfTimes; i++)
            {
                range = range.MoveCursorAfter(1);
                range.Paste();
            }
        }

        #endregion
    }
}
