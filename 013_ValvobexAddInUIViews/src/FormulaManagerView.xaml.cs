/*
 * Double-clicking the formula list runs the Edit button's command with a null parameter, but only
 * when the sender is a ListView that has items and the command reports it can execute.
 */
using Valvobex.Reporting.Common.UI.Controls;
using Valvobex.Reporting.Common.UI.Views;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Valvobex.AddIn.UI.Views
{
	/// <summary>
	///   Interaction logic for FormulaManagerView.xaml
	/// </summary>
	public partial class FormulaManagerView : WindowBase
	{
		public FormulaManagerView() : base()
		{
			InitializeComponent();
		}

		private void ListViewEx_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			var listView = sender as ListView;
			if (listView == null)
				return;

			// An empty list skips the edit command entirely.
			if (listView.Items.Count > 0)
			{
				var command = this.EditButton.Command;
				if (command.CanExecute(null))
				{
					command.Execute(null);
				}
			}				
		}
	}
}
