/*
 * Groups the data of one relation result; the constructor presets an allowed IR reference, image
 * relation number 1 and empty strings, while Cancelled starts false.
 */
using System;
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Valvobex.Atlas.DocXEngine.TemplateParts;

namespace Valvobex.Template.Editor.Models
{
	public class RelationResult
	{
		public RelationResult()
		{
			FieldDefinition = string.Empty;
			RelationString = string.Empty;
			ReferenceEngineType = "IR";
			ReferenceType = typeof(IR);
			IsAllowed = true;
			ImageRelationNumber = 1;
		}

		public bool Cancelled { get; set; }
		public bool IsAllowed { get; set; }
		public Field Field { get; set; }
		public string FieldDefinition { get; set; }
		/// <summary>
		/// The constructor does not set ReferenceId, so it starts null, unlike FieldDefinition and
		/// RelationString.
		/// </summary>
		public string ReferenceId { get; set; }
		public int OptionsCount { get; set; }
		public string RelationString { get; set; }
		public string ReferenceEngineType { get; set; }
		public Type ReferenceType { get; set; }
		public int ImageRelationNumber { get; set; }
	} // class
} // ns
