using System.Windows.Controls;
using System.Windows.Input;

using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Reporting.Common.UI.Views;

namespace Valvobex.AddIn.UI.Views
{
	/// <summary>
	///   Interaction logic for FieldSelectionView.xaml
	/// </summary>
	public partial class FieldSelectionView : WindowBase
	{
		/// <summary>
		///   Initializes a new instance of the <see cref="FieldSelectionView" /> class.
		/// </summary>
		public FieldSelectionView()
		{
			this.InitializeComponent();
		}

		/// <summary>
		///   Fields the list view item_ on mouse double click.
		/// </summary>
		/// <param name="sender"> The sender. </param>
		/// <param name="e"> The e. </param>
		private void FieldListViewItem_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Only a left-button double-click confirms; other buttons are ignored.
			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}

			// The handler sits on the ListView itself, so a double-click anywhere in the list runs
			// OkCommand as if OK were pressed.
			if (sender is ListView listView)
			{
				if (listView.DataContext is BaseDialogViewModel viewModel)
				{
					viewModel.OkCommand.Execute(null);
				}
			}
		}
	}
}
