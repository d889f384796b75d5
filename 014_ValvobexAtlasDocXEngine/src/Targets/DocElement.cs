/*
 * Declares element contracts: cloning, removal, navigation to the parent, row or table, and
 * content-control lookup. A table variant adds row insertion, lookup and deletion by row number.
 */
using Valvobex.Atlas.DocXEngine.TemplateParts;
using System.Collections.Generic;

namespace Valvobex.Atlas.DocXEngine.Targets {
	public interface IDocElement {
		#region Methods

		object Clone(int numberOfTimes = 1);

		object CloneParentRow(int numberOfTimes = 1);
		void RemoveParentRow();
		void Remove();

		IDocElement GetParentTable();
		IDocElement GetParentRow();

		IDocElement GetParent();

		IEnumerable<IContentControl> GetDescendantContentControls();

		#endregion Methods

		#region Properties

		/// <summary>
		/// Untyped underlying object, so callers must cast it to use it.
		/// </summary>
		object Object { get; set; }
		#endregion Properties
	}

	public interface IDocTable : IDocElement {
		IDocElement InsertRow(int rowNumber);

		IDocElement GetRow(int rowNumber);

		bool DeleteRow(int rowNumber);
	}
}
