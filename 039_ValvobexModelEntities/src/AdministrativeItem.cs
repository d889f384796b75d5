namespace Valvobex.Model.Entities
{
	/// <summary>Base class for technician library types, including templates, forms, and reports.</summary>
	public abstract class AdministrativeItem : LibraryItem
	{
		public AdministrativeItem() {}

		/// <summary>
		/// Nothing extra to copy. The base constructor handles all three modes.
		/// </summary>
		protected AdministrativeItem(AdministrativeItem source, bool copy, bool exact)
			: base(source, copy, exact)
		{
			DeepCloneMembers(source);
		}

		private void DeepCloneMembers(AdministrativeItem source)
		{
		}
	}
}
