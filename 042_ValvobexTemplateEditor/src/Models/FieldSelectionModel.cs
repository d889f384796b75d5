using Valvobex.Atlas.DocXEngine.TemplateParts;
using System.Reflection;

namespace Valvobex.Template.Editor.Models
{
	/// <summary>
	/// Selection entry for a field, with a title that raises change notifications only when the
	/// value actually changes.
	/// </summary>
	public class FieldSelectionModel : SelectionModel
	{
		private string title = string.Empty;

		public string Title
		{
			get { return title; }
			set
			{
				if (string.Equals(title, value))
					return;

				title = value;
				OnPropertyChanged(() => Title);
			}
		}

		/// <summary>
		/// Used only when field is predicted.
		/// </summary>
		public PropertyInfo Property { get; set; }

		/// <summary>
		/// Used only when field is predicted.
		/// </summary>
		public string Expression { get; set; }

		/// <summary>
		/// The value when field is selected to be changed.
		/// </summary>
		public Field SourceField { get; set; }
	} // class
} // ns
