namespace Valvobex.AddIn.UI.Views
{
	/// <summary>
	///   Interaction logic for SectionsView.xaml: the task pane lists the template parts of a SectionsViewModel;
	///   the part selected in it is the view model's SelectedSection.
	/// </summary>
	public partial class SectionsView
	{
		public SectionsView()
		{
			this.InitializeComponent();
		}
	}
}
