/*
 * Code-behind for a list of user properties, each row holding a label text box, a value text box
 * and a check box. Tab is rerouted by the focused element's Tag: from "Label" it goes to the same
 * row's value box, and from "Value" it selects the next property and focuses that row's label box,
 * or moves to AddButton on the last row. Mouse presses on any of the three row controls set the
 * view model's Selected to that row's property, keeping the selection in step with where the user
 * clicks.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valvobex.Reporting.Common.ViewModels;
using Valvobex.Atlas.DocXEngine;

namespace Valvobex.AddIn.UI.Views
{
    /// <summary>
    /// Interaction logic for ReportPropertiesView.xaml
    /// </summary>
    public partial class ReportPropertiesView
    {
        public ReportPropertiesView()
        {
            InitializeComponent();
        }

        private void PropertiesListView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers are not checked, so Shift+Tab takes the same path as Tab.
            if (e.Key != Key.Tab)
            {
                return;
            }

            var viewModel = FieldListView.DataContext as IReportPropertiesViewModel;
            if (viewModel == null)
            {
                return;
            }

            // OriginalSource is the element that raised the key event, and its Tag names the
            // column; elements without a non-blank string Tag keep normal Tab behaviour.
            var original = e.OriginalSource as FrameworkElement;
            if (original == null)
            {
                return;
            }

            var tag = original.Tag as string;
            if (string.IsNullOrWhiteSpace(tag))
            {
                return;
            }

            if (string.Equals("Label", tag))
            {
                // If the row container or its "ValueTextBox" is not found, Handled stays false and
                // WPF moves focus as usual.
                var row = Xceed.Wpf.Toolkit.Core.Utilities.VisualTreeHelperEx.FindAncestorByType<ListViewItem>(original);

                if (row != null)
                {
                    var field = Xceed.Wpf.Toolkit.Core.Utilities.VisualTreeHelperEx.FindDescendantByName(row, "ValueTextBox") as TextBox;
                    if (field != null)
                    {
                        field.SelectAll();
                        field.Focus();
                        e.Handled = true;
                        return;
                    }
                }
            }
            else if (string.Equals("Value", tag))
            {
                var lastProperty = original.DataContext as UserProperty;
                if (lastProperty == null)
                {
                    return;
                }

                // With 3 properties, Tab from the value at index 2 matches Count - 1 and goes to
                // AddButton, while Tab from index 0 moves to row 1; a property missing from the
                // list gives -1, which leads to row 0.
                var lastItemIndex = viewModel.ReportProperties.IndexOf(lastProperty);

                if (lastItemIndex == viewModel.ReportProperties.Count - 1)
                {
                    AddButton.Focus();
                    e.Handled = true;
                    return;
                }

                // Selection changes first; ContainerFromIndex returns null for a row with no
                // generated container, and then only the selection moves while normal Tab handling
                // goes on.
                viewModel.Selected = viewModel.ReportProperties[lastItemIndex + 1];

                var row = FieldListView.ItemContainerGenerator.ContainerFromIndex(lastItemIndex + 1) as ListViewItem;
                if (row != null)
                {
                    var field = Xceed.Wpf.Toolkit.Core.Utilities.VisualTreeHelperEx.FindDescendantByName(row, "LabelTextBox") as TextBox;
                    if (field != null)
                    {
                        field.SelectAll();
                        field.Focus();
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// The three preview handlers share RowItemMouseDown, so the selection is updated during
        /// the tunnelling phase, before the clicked control handles the press.
        /// </summary>
        private void LabelTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            RowItemMouseDown(sender, e);
        }

        private void ValueTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            RowItemMouseDown(sender, e);
        }

        private void CheckBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            RowItemMouseDown(sender, e);
        }

        /// <summary>
        /// Any FrameworkElement is accepted despite the variable name; the press is ignored unless
        /// its DataContext is a UserProperty and the list's DataContext is an
        /// IReportPropertiesViewModel.
        /// </summary>
        private void RowItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            var textbox = sender as FrameworkElement;
            if (textbox == null)
            {
                return;
            }

            var property = textbox.DataContext as UserProperty;

            if (property == null)
            {
                return;
            }

            var viewModel = FieldListView.DataContext as IReportPropertiesViewModel;
            if (viewModel == null)
            {
                return;
            }

            viewModel.Selected = property;
        }
    }
}
