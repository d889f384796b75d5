/*
 * Declares a document context contract. Load returns an IDocContext, so calls can be chained onto
 * it. Through the context, content controls are queried, document variables and properties are
 * read, set or removed, and Word fields are filled. Cleanup operations, Commit and Release sit
 * alongside these.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Packaging;
using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.DocXEngine.ProxyObjects;
using Valvobex.Atlas.DocXEngine.TemplateParts;
using System.Collections;
using System.Collections.Generic;
using Wordprocessing = DocumentFormat.OpenXml.Wordprocessing;

namespace Valvobex.Atlas.DocXEngine.Targets {
	public interface IDocContext {
		#region Methods

		IDocContext Load();

		void Commit();
		void Release();
		void FixRedundantPageBreaks();
		void RemoveSectionBorders();
		void Flatten();

		IEnumerable<IContentControl> GetContentControlsById(string id);

		IEnumerable<IContentControl> GetAllContentControlsQuery();

		IEnumerable<IContentControl> GetContentControlsAfterReference(IContentControl reference);

		string FindDocumentVariable(string name);

		bool SetDocumentVariable(string name, string value);

		bool RemoveDocumentVariable(string name);

		Dictionary<string, string> FindDocumentVariables(string query);

		Dictionary<string, string> SearchDocumentVariables(string query);

		DocumentProperty<T> FindDocumentProperty<T>(string name);

		bool SetDocumentProperty(string name, string value);

		bool RemoveDocumentProperty(string name);

		bool FillWordField(WordField field, string value);

		#endregion Methods

		#region Properties

		/// <summary>
		/// Settable control of the same type that GetContentControlsAfterReference takes as its
		/// argument.
		/// </summary>
		IContentControl ReferenceControl { get; set; }

		/// <summary>
		/// Get-only list, so callers add to or read it in place but cannot replace it.
		/// </summary>
		List<ContentControlCache> ContentControlsToRemove { get; }

		/// <summary>
		/// Get-only like ContentControlsToRemove, so it is mutated in place.
		/// </summary>
		List<ContentControlCache> ContentControlsToReset { get; }

		#endregion Properties
	}
}
