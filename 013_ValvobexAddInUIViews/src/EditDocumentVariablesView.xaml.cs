using Valvobex.Reporting.Common.UI.Views;

namespace Valvobex.AddIn.UI.Views
{
	/// <summary>
	///   Interaction logic for EditDocumentVariablesView.xaml
	/// </summary>
	public partial class EditDocumentVariablesView : WindowBase
	{
		/// <summary>
		///   Initializes a new instance of the <see cref="EditDocumentVariablesView" /> class.
		/// </summary>
		public EditDocumentVariablesView()
		{
			// The markup declares only an empty Grid, so this window has no named controls.
			this.InitializeComponent();
		}
	}
}
