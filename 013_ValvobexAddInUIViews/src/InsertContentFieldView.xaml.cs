/*
 * Code-behind for an entry-editing dialog view. When its DataContext becomes a BaseDialogViewModel
 * that has no cancel option, it fixes the view's size. Focusing an entry text box gives it a
 * visible border and checks the RadioButton that contains it, and losing focus removes the border.
 * The isAddingEntry flag links two handlers: a mouse press on the add-entry element sets it, and
 * the next entry text box to load reads it, takes focus with its text selected, and clears it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Valvobex.Atlas.Wpf.UI.ViewModels;

namespace Valvobex.AddIn.UI.Views
{
    /// <summary>
    /// Interaction logic for InsertContentFieldView.xaml
    /// </summary>
    public partial class InsertContentFieldView
    {
        /// <summary>
        /// Raised only by AddEntry_MouseDown and cleared by the next EntryTextBox_Loaded, so only
        /// the text box loaded right after that press takes focus.
        /// </summary>
        private bool isAddingEntry;

        public InsertContentFieldView()
        {
            InitializeComponent();
            DataContextChanged += InsertContentFieldView_DataContextChanged;
        }

        void InsertContentFieldView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any other DataContext, including null, leaves the size as it is.
            var dialog = e.NewValue as BaseDialogViewModel;

            if (dialog == null)
            {
                return;
            }

            // Only dialogs without a cancel option are forced to 350 by 600; otherwise the current
            // size is kept.
            if (!dialog.IsCancelApplicable)
            {
                Height = 350;
                Width = 600;
            }
        }

        void EntryItemTextBoxFocused(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            textBox.BorderThickness = new Thickness(1);

            var textBoxParentControl = VisualTreeHelper.GetParent(textBox);

            // Walks up the visual tree to the nearest RadioButton ancestor; if the root is passed
            // without finding one, the result is null and nothing is checked.
            while (textBoxParentControl != null && !(textBoxParentControl is RadioButton))
            {
                textBoxParentControl = VisualTreeHelper.GetParent(textBoxParentControl);
            }
            if (textBoxParentControl == null)
            {
                return;
            }

            var radio = textBoxParentControl as RadioButton;

            if (radio == null)
            {
                return;
            }
            // Checking the enclosing option means typing into an entry also selects that entry's
            // choice.
            radio.IsChecked = true;
        }

        void EntryItemTextBoxUnfocused(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            textBox.BorderThickness = new Thickness(0);
        }

        private void EntryTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            if (isAddingEntry)
            {
                textBox.Focus();
                textBox.SelectAll();
            }

            // Cleared whether or not focus was taken, so text boxes that load later without a new
            // press do not grab focus.
            isAddingEntry = false;
        }

        private void AddEntry_MouseDown(object sender, MouseButtonEventArgs e)
        {
            isAddingEntry = true;
        }
    }
}
