using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Valvobex.Reporting.Common.ViewModels.Formulas;

namespace Valvobex.AddIn.UI.Controls
{
    /// <summary>
    /// Editing surface of a CreateConditionViewModel (its DataContext): the condition text, bound to
    /// Expression, and a button that inserts a field picked through SelectFieldFunc at the caret.
    /// </summary>
    public class ConditionEditor : UserControl
    {
        private readonly TextBox expressionTextBox;

        public ConditionEditor()
        {
            expressionTextBox = new TextBox { MinWidth = 300 };
            expressionTextBox.SetBinding(TextBox.TextProperty, new Binding("Expression") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            var selectFieldButton = new Button { Content = "..." };
            selectFieldButton.Click += SelectFieldButton_Click;
            var panel = new DockPanel();
            DockPanel.SetDock(selectFieldButton, Dock.Right);
            panel.Children.Add(selectFieldButton);
            panel.Children.Add(expressionTextBox);
            Content = panel;
        }

        private void SelectFieldButton_Click(object sender, RoutedEventArgs e)
        {
            var func = (DataContext as CreateConditionViewModel)?.SelectFieldFunc;
            var content = func == null ? null : func();
            // A null or blank result means nothing was picked.
            if (string.IsNullOrWhiteSpace(content))
            {
                return;
            }

            expressionTextBox.Focus();
            TextCompositionManager.StartComposition(new TextComposition(InputManager.Current, expressionTextBox, content));
        }
    }
}
