/*
 * Holds the state of a dialog that builds a condition: the expression text, a flag, and a callback
 * that supplies a field selection. Each setter ignores a value equal to the current one and raises
 * a property-change notification only on a real change.
 */
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.Interfaces;
using Valvobex.Reporting.Common.Models;
using Valvobex.Reporting.Common.ViewModels.Content;
using System;

namespace Valvobex.Reporting.Common.ViewModels.Formulas
{
    /// <summary>
    /// View model for the dialog that creates a condition expression.
    /// </summary>
    public class CreateConditionViewModel : BaseDialogViewModel, IWithExpression
    {
        private string expression;
        private bool isAnotherCondition;
        private Func<string> tSelectFun;

        /// <summary>
        /// Gets or sets the Expression.
        /// </summary>
        public string Expression
        {
            get { return expression; }
            set
            {
                // string.Equals is ordinal and case-sensitive, so a change of case alone counts as
                // a change and raises a notification.
                if (string.Equals(expression, value))
                    return;

                expression = value;
                OnPropertyChanged(() => Expression);
            }
        }
        /// <summary>
        /// Plain bindable flag. Nothing in this class reads it.
        /// </summary>
        public bool IsAnotherCondition
        {
            get { return isAnotherCondition; }
            set
            {
                if (isAnotherCondition == value)
                    return;

                isAnotherCondition = value;
                OnPropertyChanged(() => IsAnotherCondition);
            }
        }

        /// <summary>
        /// Setting a delegate equal to the current one raises no notification. The delegate is
        /// stored but never invoked here.
        /// </summary>
        public Func<string> SelectFieldFunc
        {
            get { return tSelectFun; }
            set
            {
                if (tSelectFun == value)
                    return;

                tSelectFun = value;
                OnPropertyChanged(() => SelectFieldFunc);
            }
        }
    }
}
