/*
 * Builds a formula editor in code as a three-row grid: a name box, a multi-line expression box
 * with a "..." button that inserts a chosen field, and a box for the number of decimals. The
 * precision is kept in two places: typing a valid number updates the field, and the Precision
 * setter writes both the field and the text box. Field insertion depends on the host setting
 * SelectFieldFunc before the button is clicked; with no function set, a click does nothing.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Valvobex.AddIn.UI.Controls
{
    /// <summary>
    /// Editing surface of a formula: its name, its expression (fields are inserted at the caret through
    /// SelectFieldFunc) and the number of decimals.
    /// </summary>
    public class AdvancedFormulaEditor : UserControl
    {
        private readonly TextBox expressionTextBox;
        private readonly TextBox precisionTextBox;
        /// <summary>
        /// Backing value of Precision, read by the getter instead of the text box, so text that
        /// does not parse never reaches callers.
        /// </summary>
        private int precision;

        public AdvancedFormulaEditor()
        {
            FormulaNameTextBox = new TextBox { MinWidth = 250 };
            expressionTextBox = new TextBox { AcceptsReturn = true, TextWrapping = TextWrapping.Wrap, MinHeight = 80 };
            precisionTextBox = new TextBox { MinWidth = 40, Text = "0" };
            // Only a whole number of zero or more is taken; anything else keeps the last precision.
            precisionTextBox.TextChanged += (s, e) =>
            {
                // Parsed with the current culture: "3" gives 3, "-1" fails the range check and
                // "2.5" fails to parse, so precision keeps its previous value in both failing
                // cases.
                if (int.TryParse(precisionTextBox.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out var value) && value >= 0)
                {
                    precision = value;
                }
            };
            var selectFieldButton = new Button { Content = "..." };
            selectFieldButton.Click += SelectFieldButton_Click;

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // Only row 1, the formula row, takes star height, so the expression box grows with the
            // control while the name and precision rows size to their content.
            for (var i = 0; i < 3; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = i == 1 ? new GridLength(1, GridUnitType.Star) : GridLength.Auto });
            }

            Add(grid, new TextBlock { Text = "Name" }, 0, 0);
            Add(grid, FormulaNameTextBox, 0, 1);
            Add(grid, new TextBlock { Text = "Formula" }, 1, 0);
            Add(grid, expressionTextBox, 1, 1);
            Add(grid, selectFieldButton, 1, 2);
            Add(grid, new TextBlock { Text = "Precision" }, 2, 0);
            Add(grid, precisionTextBox, 2, 1);
            Content = grid;
        }

        public TextBox FormulaNameTextBox { get; private set; }

        public string FormulaName
        {
            get { return FormulaNameTextBox.Text; }
            set { FormulaNameTextBox.Text = value; }
        }

        public string FormulaExpression
        {
            get { return expressionTextBox.Text; }
            set { expressionTextBox.Text = value; }
        }

        public int Precision
        {
            get { return precision; }
            set
            {
                precision = value;
                // Writing the text raises TextChanged, whose handler parses the same number back
                // into precision.
                precisionTextBox.Text = value.ToString(CultureInfo.CurrentCulture);
            }
        }

        public Func<string> SelectFieldFunc { get; set; }

        private static void Add(Grid grid, UIElement element, int row, int column)
        {
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            grid.Children.Add(element);
        }

        private void SelectFieldButton_Click(object sender, RoutedEventArgs e)
        {
            // Read once, so the null check and the call use the same delegate.
            var func = SelectFieldFunc;
            var content = func == null ? null : func();
            // A null or blank result means nothing was picked.
            if (string.IsNullOrWhiteSpace(content))
            {
                return;
            }

            // Focus comes first so that the composition below lands at the expression box's caret.
            expressionTextBox.Focus();
            // The content goes in as typed text input at the caret rather than by overwriting
            // Text, so the rest of the formula stays in place.
            TextCompositionManager.StartComposition(new TextComposition(InputManager.Current, expressionTextBox, content));
        }
    }
}
