/*
 * When the view loads, scrolls the tables list to any item that is already selected, so a
 * preselected table is visible without scrolling; with no selection the list stays where it is.
 */
using System.Windows;

namespace Valvobex.AddIn.UI.Views
{
    /// <summary>
    /// Interaction logic for InsertContentTableView.xaml
    /// </summary>
    public partial class InsertContentTableView
    {
        public InsertContentTableView()
        {
            InitializeComponent();

            Loaded += InsertContentTableView_Loaded;
        }

        private void InsertContentTableView_Loaded(object sender, RoutedEventArgs e)
        {
            var selectedItem = TablesListBox.SelectedItem;
            if (selectedItem != null)
            {
                TablesListBox.ScrollIntoView(selectedItem);
            }
        }


    }
}
