/*
 * Code-behind for the main window; its constructor only loads the markup-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valvobex.DbRepairTool {

	public partial class MainWindow : Window {
		public MainWindow() {
			InitializeComponent();
		}
	}
}
