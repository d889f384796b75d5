using Valvobex.Reporting.Common.UI.Views;

namespace Valvobex.AddIn.UI.Views
{
	/// <summary>
	///   Interaction logic for CollectionSelectionView.xaml
	/// </summary>
	public partial class CollectionSelectionView : WindowBase
	{
		/// <summary>
		///   Initializes a new instance of the <see cref="CollectionSelectionView" /> class.
		/// </summary>
		public CollectionSelectionView()
		{
			this.InitializeComponent();
		}
	}
}
