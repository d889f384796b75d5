/*
 * Defines an abstract library item with no state of its own; its copy constructor passes the flags
 * on to LibraryItem.
 */
namespace Valvobex.Model.Entities
{
	/// <summary>Base class for technician library types.</summary>
	public abstract class InfrastructureItem : LibraryItem
	{
		public InfrastructureItem() { }

		protected InfrastructureItem(InfrastructureItem source, bool copy, bool exact)
			: base(source, copy, exact)
		{
			DeepCloneMembers(source);
		}

		private void DeepCloneMembers(InfrastructureItem source)
		{
		}
	}
}
