/*
 * A window that wraps a formula editor control, passing its name, expression, precision and
 * field-picking delegate straight through, and selecting and focusing the name box once loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Valvobex.Reporting.Common.UI.Views;

namespace Valvobex.AddIn.UI.Views
{
    public partial class CreateFormulaView : WindowBase
    {
        public CreateFormulaView()
        {
            InitializeComponent();
            // Focus is set in the Loaded handler rather than here, since the name box must be in a
            // shown window before it can take keyboard focus.
            Loaded += CreateFormulaView_Loaded;
        }

        private void CreateFormulaView_Loaded(object sender, RoutedEventArgs e)
        {
            // Selecting all text first lets typing replace any name preset through FormulaTitle.
            FormulaEditor.FormulaNameTextBox.SelectAll();
            FormulaEditor.FormulaNameTextBox.Focus();
        }

        /// <summary>
        /// These properties hold no state of their own; each reads and writes the editor directly.
        /// </summary>
        public string FormulaTitle
        {
            get
            {
                return FormulaEditor.FormulaName;
            }
            set
            {
                FormulaEditor.FormulaName = value;
            }
        }

        public string FormulaExpression
        {
            get
            {
                return FormulaEditor.FormulaExpression;
            }
            set
            {
                FormulaEditor.FormulaExpression = value;
            }
        }

        public int Precision
        {
            get
            {
                return FormulaEditor.Precision;
            }
            set
            {
                FormulaEditor.Precision = value;
            }
        }

        /// <summary>
        /// The delegate is only stored on the editor; this window never calls it itself.
        /// </summary>
        public Func<string> SelectField
        {
            get
            {
                return FormulaEditor.SelectFieldFunc;
            }
            set
            {
                FormulaEditor.SelectFieldFunc = value;
            }
        }
    }
}
