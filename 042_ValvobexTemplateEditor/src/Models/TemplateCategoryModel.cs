/*
 * Selectable category entry whose name starts null and raises a change notification only when set
 * to a different string.
 */
namespace Valvobex.Template.Editor.Models
{
	public class TemplateCategoryModel : SelectionModel
	{
		private string categoryName = null;

		public string CategoryName
		{
			get { return categoryName; }

			set
			{
				if (string.Equals(categoryName, value))
					return;

				categoryName = value;
				OnPropertyChanged(() => CategoryName);
			}
		} // prop
	} // class
} // ns
