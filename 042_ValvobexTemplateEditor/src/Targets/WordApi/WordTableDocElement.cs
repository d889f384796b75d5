/*
 * Exposes a Word table as an IDocTable, mapping the zero-based row numbers of GetRow and DeleteRow
 * onto Word's one-based Rows collection, and adds rows by cloning an existing row through the base
 * class.
 */
using Valvobex.Template.Editor.Extensions;
using MSWord = Microsoft.Office.Interop.Word;
using Valvobex.Atlas.DocXEngine.Maintenance;
using Valvobex.Atlas.DocXEngine.Targets;
using System;
using System.Linq;
using VSTWord = Microsoft.Office.Tools.Word;


namespace Valvobex.Template.Editor.Targets.WordApi
{
	public class WordTableDocElement : WordDocElement, IDocTable
	{
		#region constructors

		public WordTableDocElement(MSWord.Table table)
		{
			Object = Specific = table;
		}

		#endregion constructors

		#region objectProperties

		public MSWord.Table Specific { get; set; }

		#endregion objectProperties

		public IDocElement GetRow(int rowNumber)
		{
			// With 3 rows, rowNumber 0 to 2 map to Rows[1] to Rows[3], and 3 or more returns null.
			if (Specific.Rows.Count <= rowNumber)
			{
				return null;
			}
			var specific = Specific.Rows[rowNumber + 1];
			return new WordRowDocElement(specific);
		}

		public Boolean DeleteRow(int rowNumber)
		{
			if (Specific.Rows.Count <= rowNumber)
			{
				return false;
			}
			// Interop failures from Delete are logged and reported as false instead of being
			// thrown.
			try
			{
				Specific.Rows[rowNumber + 1].Delete();
				return true;
			}
			catch (Exception e)
			{
				Log.Exception(e);
				return false;
			}
		}

		public IDocElement InsertRow(Int32 rowNumber)
		{
			// rowNumber is taken as 1-based here, unlike GetRow and DeleteRow. Beyond the end it
			// falls back to the last row.
			var index = Specific.Rows.Count <= rowNumber - 1 ? Specific.Rows.Count : rowNumber;
			var row = Specific.Rows[index];
			var wordDocElement = new WordRowDocElement(row);
			// The row is cloned through its first content control; First throws when the row holds
			// none.
			var element = (IDocElement)wordDocElement.GetDescendantContentControls().First();
			element.CloneParentRow(1);
			// The clone is inserted just below the source row, so Rows[index + 1] is the new copy.
			return new WordRowDocElement(Specific.Rows[index + 1]);
		}
	}
}
