/*
 * Wraps Word interop and VSTO objects (bookmarks, content controls, fields, tables, rows) as
 * IDocElement instances and gives them shared navigation, removal and row-cloning behaviour.
 * Create picks the wrapper from the runtime type of the object. Every method resolves the stored
 * Object back to a Word range through WordApiHelpers. Parent lookups walk from range to table to
 * row. CloneParentRow inserts empty rows below the element's row through the Word selection,
 * refills them from a snapshot of the source row's text and plain text content controls, and then
 * raises a static event.
 */
using Valvobex.Atlas.DocXEngine.Extensions;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.Targets;
using Valvobex.Template.Editor.Extensions;
using Valvobex.Template.Editor.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using WObject = System.Object;
using MSWord = Microsoft.Office.Interop.Word;
using VSTWord = Microsoft.Office.Tools.Word;



namespace Valvobex.Template.Editor.Targets.WordApi
{
	/// <summary>
	/// This class is the base class for all elements managed by the word api.
	/// </summary>
	public abstract class WordDocElement : IDocElement
	{
		#region eventFields

		/// <summary>
		/// Raised by CloneParentRow after the rows are inserted and IsEditingTable has been reset
		/// to false.
		/// </summary>
		public static event EventHandler EditingTableFinished;

		#endregion eventFields


		/// <summary>
		/// Checks run in order, so a VSTO content control is matched before the interop content
		/// control type; null or any other type yields null.
		/// </summary>
		public static WordDocElement Create(WObject o)
		{
			if (o == null)
			{
				return null;
			}
			if (o is MSWord.Bookmark)
			{
				return new WordBookmarkDocElement((MSWord.Bookmark)o);
			}
			else if (o is VSTWord.ContentControlBase)
			{
				return new VstoContentControl((VSTWord.ContentControlBase)o);
			}
			else if (o is MSWord.ContentControl)
			{
				return new VstoContentControl((MSWord.ContentControl)o);
			}
			else if (o is MSWord.Field)
			{
				return new WordFieldDocElement((MSWord.Field)o);
			}
			else if (o is MSWord.Table)
			{
				return new WordTableDocElement((MSWord.Table)o);
			}
			else if (o is MSWord.Row)
			{
				return new WordRowDocElement((MSWord.Row)o);
			}
			return null;
		}

		public virtual Object Clone(Int32 numberOfTimes = 1)
		{
			WordApiHelpers.ClipboardClone(Object, numberOfTimes);
			return new Object[numberOfTimes];
		}

		public virtual Object CloneParentRow(Int32 numberOfTimes = 1)
		{
			var result = new Object[numberOfTimes];

			// IsEditingTable is true only while CloneRowPrivAlt3 runs, and because it is static it
			// is shared across all elements.
			IsEditingTable = true;
			CloneRowPrivAlt3(Object, numberOfTimes);
			IsEditingTable = false;

			if (EditingTableFinished != null)
			{
				EditingTableFinished(this, EventArgs.Empty);
			}

			return result;
		}

		private static MSWord.Row CloneRowPriv(WObject obj)
		{
			var range = WordApiHelpers.GetRange(obj);
			if (range == null)
			{
				return null;
			}
			var table = WordApiHelpers.GetTable(range);
			if (table == null)
			{
				return null;
			}
			var row = WordApiHelpers.GetRow(table, range);
			if (row == null)
			{
				return null;
			}
			var doc = range.Document;

			// Add a new row below the current row
			var newRow = table.Rows.Add(row);
			for (var i = 1; i <= row.Range.Cells.Count; i++)
			{
				var cell = row.Cells[i];
				// Copy the cell that you want to copy (with formatting..)
				cell.Range.Copy();
				var targetCell = newRow.Cells[i];
				targetCell.Range.PasteAndFormat(MSWord.WdRecoveryType.wdTableOverwriteCells);
			}
			return newRow;
		}

		private static void CloneRowPrivAlt(WObject obj)
		{
			var range = WordApiHelpers.GetRange(obj);
			if (range == null)
			{
				return;
			}
			var selection = Current.Selection;
			range.Select();
			var sel = Current.Selection;
			sel.HomeKey(unit: MSWord.WdUnits.wdLine);
			sel.EndKey(unit: MSWord.WdUnits.wdLine, extend: MSWord.WdMovementType.wdExtend);
			sel.MoveRight(MSWord.WdUnits.wdCharacter, 1, MSWord.WdMovementType.wdExtend);
			sel.Copy();
			sel.InsertRowsBelow(1);

			sel.PasteAndFormat(MSWord.WdRecoveryType.wdPasteDefault);
		}

		private static void CloneRowPrivAlt2(WObject obj, Int32 count = 1)
		{
			var range = WordApiHelpers.GetRange(obj);
			if (range == null)
			{
				return;
			}
			var selection = Current.Selection;
			range.Select();
			var sel = Current.Selection;
			sel.EndKey(unit: MSWord.WdUnits.wdLine, extend: MSWord.WdMovementType.wdExtend);
			sel.EndKey(unit: MSWord.WdUnits.wdLine, extend: MSWord.WdMovementType.wdExtend);
			sel.Copy();
			sel.InsertRowsBelow(count);

			for (var i = 0; i < count; i++)
			{
				sel.Paste();
			}
		}

		/// <summary>
		/// Clone the row and add the selcted contentcontrol
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="count"></param>
		private static void CloneRowPrivAlt3(WObject obj, Int32 count = 1)
		{
			// Each lookup step returns quietly when the range, table, row or cell cannot be
			// resolved, so no row is inserted in that case.
			var range = WordApiHelpers.GetRange(obj);
			if (range == null)
			{
				return;
			}
			var table = WordApiHelpers.GetTable(range);
			if (table == null)
			{
				return;
			}
			var index = 0;
			var row = WordApiHelpers.GetRowWithIndex(table, range, out index);
			if (row == null)
			{
				return;
			}
			var cellIndex = 0;
			var cell = WordApiHelpers.GetCellWithIndex(row, range, out cellIndex);
			if (cell == null)
			{
				return;
			}
			var selectedContentControls = ContentControlInfo.GetRangeInfo(row.Range).ToList();
			// When the row holds more than one plain text content control, the clone goes ahead
			// only if the first of them contains this element's range.
			if (selectedContentControls.Count > 1)
			{
				var selectedControl = selectedContentControls.FirstOrDefault();
				if (selectedControl == null)
				{
					return;
				}
				var sRng = selectedControl.Range;
				if (!sRng.Contains(range))
				{
					return;
				}
			}

			// The source cells, their start and end positions and their text content controls are
			// captured before any row is inserted, so later offsets are computed from the original
			// layout.
			var cells = row.Cells.Cast<MSWord.Cell>().ToList();
			var cellInfos = cells.Select(x => x.Range.ToRangeTuple()).ToList();
			var dictionary = new Dictionary<Int32, List<ContentControlInfo>>();
			for (var i = 0; i < cells.Count; i++)
			{
				dictionary[i] = ContentControlInfo.GetRangeInfo(cells[i].Range).ToList();
			}

			// InsertRowsBelow acts on the selection, so the element's range is selected first;
			// this moves the user's selection.
			range.Select();
			var sel = Current.Selection;

			sel.InsertRowsBelow(count);

			var currentDoc = range.Document;
			var id = currentDoc.GetId();
			for (var c = 0; c < count; c++)
			{
				// Copy c is read from Rows[index + 2 + c]; for example, index 3 and count 2 give
				// Rows[5] and Rows[6].
				var cRow = table.Rows[1 + c + 1 + index];
				for (var i = 0; i < cells.Count; i++)
				{
					var txt = cells[i].Range.Text;
					// Word cell text ends with the end-of-cell marker \r\a; it is stripped so that
					// assigning the text does not carry the marker into the new cell.
					if (txt != null && txt.EndsWith("\r\a"))
					{
						txt = txt.Substring(0, txt.Length - 2);
					}
					var cCell = cRow.Cells[i + 1];
					cCell.Range.Text = txt;
					for (var j = 0; j < dictionary[i].Count; j++)
					{
						var item = dictionary[i][j];
						// Each control keeps its offset within the cell: a control starting at 120
						// in a source cell starting at 100, copied to a cell starting at 300, gets
						// start 120 - 100 + 300 - 1 = 319.
						var start = item.Range.Start - cellInfos[i].Start + cCell.Range.Start - 1;
						var end = item.Range.End - cellInfos[i].Start + cCell.Range.Start - 1;
						var newRange = currentDoc.Range(start, end);
						// Only type, title, tag and text are carried over, and the new control is
						// registered in ControlStore under the document's id.
						var newControl = newRange.ContentControls.Add(item.Type, newRange);
						newControl.Title = item.Title;
						newControl.Tag = item.Tag;
						newControl.Range.Text = item.Content;
						ControlStore.Add(id, newControl);
					}
				}
			}
		}


		#region objectFields

		private IDocElement parent;

		#endregion objectFields

		#region objectProperties

		public static Boolean IsEditingTable { get; set; }

		#endregion objectProperties

		#region extensionMethods

		/// <summary>
		/// Snapshot of a content control's text, tag, title, type and start and end position, the
		/// position taken through ToRangeTuple.
		/// </summary>
		class ContentControlInfo
		{
			public String Title { get; set; }
			public String Content { get; set; }
			public String Tag { get; set; }
			public RangeTuple Range { get; set; }
			public MSWord.WdContentControlType Type { get; set; }
			public static IEnumerable<ContentControlInfo> GetRangeInfo(MSWord.Range range)
			{
				// Only plain text content controls are listed and other types are skipped; the
				// query is lazy and runs only when it is enumerated.
				var controls = range.ContentControls.Cast<MSWord.ContentControl>().Where(x => x.Type == MSWord.WdContentControlType.wdContentControlText);
				foreach (var item in controls)
				{
					yield return new ContentControlInfo()
					{
						Content = item.Range.Text,
						Range = item.Range.ToRangeTuple(),
						Tag = item.Tag,
						Title = item.Title,
						Type = item.Type
					};
				}
			}
		}

		/// <summary>
		/// Gets the content controls within the range of this element.
		/// </summary>
		/// <returns>IEnumerable of IContentControl</returns>
		public virtual IEnumerable<IContentControl> GetDescendantContentControls()
		{
			// Yields nothing when the element has no range or the range has no document; otherwise
			// each content control in the range is wrapped through Create.
			var range = WordApiHelpers.GetRange(Object);
			if (range == null)
			{
				yield break;
			}
			var doc = range.Document;
			if (doc == null)
			{
				yield break;
			}
			foreach (var contentControl in range.ContentControls.Cast<MSWord.ContentControl>())
			{
				yield return (IContentControl)WordDocElement.Create(contentControl);
			}
			yield break;

		}

		#endregion extensionMethods

		public Object Object { get; set; }

		/// <summary>
		/// This Method returns the parent of the Current object. Typically, this method will
		/// return the parent of a element, but will return the parent of a row for instance if
		/// a row is the current element
		/// </summary>
		/// <returns>IDocElement</returns>
		public IDocElement GetParent()
		{
			var specific = WordApiHelpers.GetParent(Object);
			// The parent field is overwritten on every call and holds only the last result.
			parent = WordDocElement.Create(specific);
			return parent;
		}

		public IDocElement GetParentRow()
		{
			// Resolves the range, then the table, then the row; a null at any step means the
			// element is not inside a table row, and null is returned.
			var range = WordApiHelpers.GetRange(Object);
			if (range == null)
			{
				return null;
			}
			var table = WordApiHelpers.GetTable(range);
			if (table == null)
			{
				return null;
			}
			var row = WordApiHelpers.GetRow(table, range);
			if (row == null)
			{
				return null;
			}
			return (WordRowDocElement)WordDocElement.Create(row);
		}

		public IDocElement GetParentTable()
		{
			var range = WordApiHelpers.GetRange(Object);
			if (range == null)
			{
				return null;
			}
			var table = WordApiHelpers.GetTable(range);
			if (table == null)
			{
				return null;
			}
			return (WordTableDocElement)WordDocElement.Create(table);
		}

		public virtual void Remove()
		{
			WordApiHelpers.Delete(Object);
		}

		public void RemoveParentRow()
		{
			// Does nothing when the element is not in a table row.
			var parentRow = GetParentRow();
			if (parentRow == null)
			{
				return;
			}
			WordApiHelpers.Delete(parentRow.Object);
		}
	}
}
