using Valvobex.Reporting.Common.UI.Views;

namespace Valvobex.AddIn.UI.Views
{
	/// <summary>
	///   Interaction logic for ChooseReferenceView.xaml: the thermal images of a ChooseReferenceViewModel, one to
	///   be chosen as the reference of the field being inserted.
	/// </summary>
	public partial class ChooseReferenceView : WindowBase
	{
		public ChooseReferenceView()
		{
			this.InitializeComponent();
		}
	}
}
