/*
 * Holds one selectable reference; Name and Value notify bindings through the Observable base, but
 * Title, CcTitle and Image change silently.
 */
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Template.Editor.Models
{
	public class ReferenceSelectionModel : Observable
	{
		private string name = string.Empty;
		private string val = string.Empty;

		public string Title { get; set; }
		public string CcTitle { get; set; }

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				// No equality check here, so assigning an unchanged name still raises a
				// notification.
				name = value;
				OnPropertyChanged(() => Name);
			}
		}

		public string Value
		{
			get
			{
				return val;
			}
			set
			{
				if (string.Equals(val, value))
					return;
				val = value;
				OnPropertyChanged(() => Value);
			}
		}

		public object Image
		{
			get;
			set;
		}
	} // class
} // ns
