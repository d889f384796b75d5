using Valvobex.Reporting.Common.UI.Views;

namespace Valvobex.AddIn.UI.Views
{
	/// <summary>
	///   Interaction logic for AddSectionView.xaml: the section type and name of an AddSectionViewModel.
	/// </summary>
	public partial class AddSectionView : WindowBase
	{
		public AddSectionView()
		{
			this.InitializeComponent();
		}
	}
}
