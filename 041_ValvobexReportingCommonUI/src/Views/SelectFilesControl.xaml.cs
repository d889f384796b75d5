using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Valvobex.Reporting.Common.Fxplr.Structures.Interfaces;
using Valvobex.Reporting.Common.ViewModels;

namespace Valvobex.Reporting.Common.UI.Views
{
    /// <summary>
    /// The explorer pane of a SelectFilesViewModel: folders on the left, the folder's entries on
    /// the right. A double click opens an entry, a right click asks for its context menu.
    /// </summary>
    public partial class SelectFilesControl : UserControl
    {
        public SelectFilesControl()
        {
            InitializeComponent();
        }

        private SelectFilesViewModel ViewModel
        {
            get { return DataContext as SelectFilesViewModel; }
        }

        private void OnListDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ViewModel?.OpenEntry(List.SelectedItem as IListItemViewModel);
        }

        private void OnListRightClick(object sender, MouseButtonEventArgs e)
        {
            var command = ViewModel?.ContextCommand;
            var selected = List.SelectedItems.Cast<object>().ToList();
            if (command != null && selected.Count > 0 && command.CanExecute(selected))
            {
                command.Execute(selected);
            }
        }
    }
}
