/*
 * Edits a named formula (title, expression, decimal precision) against a data proxy. ShowDialog
 * copies the current values into the view, stores a closure that copies the view's edits back, and
 * shows the view. When the user confirms, Ok first applies that closure and then runs the checks:
 * non-blank title, non-blank expression, the optional name validator, and a trial evaluation.
 * SelectFieldFunc lets the view open a field picker and insert the chosen field's expression.
 */
namespace Valvobex.Template.Editor.ViewModels.Formulas
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;

    using Valvobex.AddIn.UI.Views;
    using Valvobex.Atlas.DocXEngine;
    using Valvobex.Atlas.DocXEngine.Contexts;
    using Valvobex.Atlas.Wpf.UI.ViewModels;
    using Valvobex.Reporting.Common.Extensions;
    using Valvobex.Reporting.Common.ViewModels.Content;
    using Valvobex.Reporting.Common.ViewModels.Formulas;
    using Valvobex.Template.Editor.ViewModels.Content;

    public class CreateFormulaViewModel : BaseDialogViewModel
    {
        private string title;

        /// <summary>
        /// Localized default caption, which callers can replace through DialogTitle.
        /// </summary>
        private string dialogTitle = Reporting.Common.Helpers.LT.T("Dialog_CreateFormula_Title");

        private string expression;

        private int precision = 2;

        private object proxy;

        public string DialogTitle
        {
            get => this.dialogTitle;

            set
            {
                if (string.Equals(this.dialogTitle, value))
                {
                    return;
                }
                
                this.dialogTitle = value;
                this.OnPropertyChanged(() => this.DialogTitle);
            }
        }

        public string Title
        {
            get => this.title;

            set
            {
                // This comparison ignores case, as does the Expression setter, so changing "Total"
                // to "TOTAL" keeps the old text and raises no notification.
                if (string.Equals(this.title, value, StringComparison.InvariantCultureIgnoreCase))
                {
                    return;
                }

                this.title = value;
                this.OnPropertyChanged(() => this.Title);
            }
        }

        public string Expression
        {
            get => this.expression;

            set
            {
                if (string.Equals(this.expression, value, StringComparison.InvariantCultureIgnoreCase))
                {
                    return;
                }

                this.expression = value;
                this.OnPropertyChanged(() => this.Expression);
            }
        }

        public int Precision
        {
            get => this.precision;

            set
            {
                if (this.precision == value)
                {
                    return;
                }

                this.precision = value;
                this.OnPropertyChanged(() => this.Precision);
            }
        }

        /// <summary>
        /// Compared by reference. The same object is passed to the field picker and to the trial
        /// evaluation in Ok.
        /// </summary>
        public object Proxy
        {
            get => this.proxy;

            set
            {
                if (this.proxy == value)
                {
                    return;
                }
                this.proxy = value;
                this.OnPropertyChanged(() => this.Proxy);
            }
        }

        /// <summary>
        /// The delegate reads the proxy field each time it runs, so a Proxy set after the view
        /// received the delegate is still used.
        /// </summary>
        public Func<string> SelectFieldFunc => () => GetFieldExpression(this.proxy);
        
        /// <summary>
        /// Opens the field picker over the built-in formula groups plus a group built from the
        /// saved formulas settings, with label insertion and cancel turned off. Returns the chosen
        /// field's expression, or an empty string if the picker was not confirmed or nothing was
        /// selected.
        /// </summary>
        internal static string GetFieldExpression(object proxy)
        {
            var groups = ThermalContentFieldProvider.FormulasContentFieldProvider.CreateAll().ToList();
            groups.Add(ContentFieldsFactory.CreateFormulasGroup(Globals.ThisAddIn.Main.Settings.Formulas));

            var vm = new InsertContentFieldViewModel(typeof(Valvobex.Atlas.DocXEngine.ProxyObjects.IR), proxy, groups.ToArray());
            vm.IsInsertingLabelApplicable = false;
            vm.IsCancelApplicable = false;
            vm.ResolvePopup();
            if (!vm.OkSelected)
            {
                return string.Empty;
            }

            if (vm.SelectedGroup == null || vm.SelectedGroup.SelectedField == null)
            {
                return string.Empty;
            }

            var selectedField = vm.SelectedGroup.SelectedField;
            var formulaField = selectedField as ContentFormulaField;
            // Saved formulas return their stored expression unchanged. Only other fields go
            // through AdjustForFwr.
            if (formulaField != null)
            {
                return formulaField.FormulaExpression;
            }
            var expression = selectedField.GetExpression();
            return Valvobex.Atlas.DocXEngine.Helpers.FwrHelpers.AdjustForFwr(expression);
        }

        public CreateFormulaViewModel ShowDialog()
        {
            var view = new CreateFormulaView();
            view.FormulaTitle = this.Title;
            view.FormulaExpression = this.Expression;
            view.SelectField = this.SelectFieldFunc;
            view.Precision = this.Precision;
            view.DataContext = this;
            // The view keeps its own copies of the values. This closure copies them back so that
            // Ok validates what the user typed rather than the values from before the dialog
            // opened.
            this.ApplyFormula = () =>
                {
                    Title = view.FormulaTitle;
                    Expression = view.FormulaExpression;
                    Precision = view.Precision;
                };
            view.ShowDialogAlt();
            // Both paths return this instance, so callers read OkSelected to learn whether the
            // edits were accepted.
            if (!this.OkSelected)
            {
                return this;
            }
            return this;
        }

        private Action ApplyFormula { get; set; }

        /// <summary>
        /// When set, this receives the title, and a false result stops Ok before the trial
        /// evaluation.
        /// </summary>
        public Func<string, bool> ValidateFormulaName { get; set; }

        protected override void Ok()
        {
            // This must run before the checks below, because they read Title and Expression.
            if (this.ApplyFormula != null)
            {
                this.ApplyFormula();
            }
            // Each failed check returns early, so base.Ok is not reached.
            if (string.IsNullOrWhiteSpace(this.Title))
            {
                MessageBox.Show(Reporting.Common.Helpers.LT.T("Inserting_Formulas_EmptyTitleInvalid"));
                return;
            }

            if (string.IsNullOrWhiteSpace(this.Expression))
            {
                MessageBox.Show(Reporting.Common.Helpers.LT.T("Inserting_Formulas_EmptyExpressionInvalid"));
                return;
            }
            if (ValidateFormulaName != null)
            {
                var ok = this.ValidateFormulaName(this.Title);
                if (!ok)
                {
                    return;
                }
            }
            // Trial evaluation of the expression against the proxy at the chosen precision. A null
            // result or one with HasError does not reject the formula outright. The user is
            // warned, and only a Yes answer continues to base.Ok.
            var scriptResult = FieldExpressionLevel.ObtainScriptValue("FWRFORMULA", this.Expression, this.proxy, precision:Precision);
            if (scriptResult == null || scriptResult.HasError)
            {
                var result = MessageBox.Show(
                   Reporting.Common.Helpers.LT.T("Inserting_Formulas_ExpressionWarning"),
                   Valvobex.Atlas.DocXEngine.Io.IOHelpers.AppName,
                   MessageBoxButton.YesNo);
                if (result == MessageBoxResult.No)
                {
                    return;
                }
            }

            base.Ok();
        }
    }
}
