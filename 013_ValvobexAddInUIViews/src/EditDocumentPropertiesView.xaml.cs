using Valvobex.Reporting.Common.UI.Views;

namespace Valvobex.AddIn.UI.Views
{
	/// <summary>
	///   Interaction logic for EditDocumentPropertiesView.xaml
	/// </summary>
	public partial class EditDocumentPropertiesView : WindowBase
	{
		/// <summary>
		///   Initializes a new instance of the <see cref="EditDocumentPropertiesView" /> class.
		/// </summary>
		public EditDocumentPropertiesView()
		{
			// The markup declares only an empty Grid, so this window has no named controls.
			this.InitializeComponent();
		}
	}
}
