/*
 * Wraps a Word table row, keeping the interop row both as the base class's shared Object and as
 * the typed Specific property.
 */
using Valvobex.Template.Editor.Extensions;
using System;
using MSWord = Microsoft.Office.Interop.Word;
using VSTWord = Microsoft.Office.Tools.Word;



namespace Valvobex.Template.Editor.Targets.WordApi
{
	public class WordRowDocElement : WordDocElement
	{

		public WordRowDocElement(MSWord.Row row)
		{
			Object = Specific = row;
		}


		#region objectProperties

		public MSWord.Row Specific { get; set; }

		#endregion objectProperties
	}
}
