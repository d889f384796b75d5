/*
 * Holds the state of a condition-editing dialog: the condition expression text, a flag for whether
 * another condition follows, and a delegate the view can call to pick a field and get its
 * expression text. Each setter returns early when the value is unchanged, so change notification
 * fires only on real changes.
 */
namespace Valvobex.Template.Editor.ViewModels.Formulas
{
    using System;
    using System.Linq.Expressions;

    using Valvobex.Atlas.Wpf.UI.ViewModels;
    using Valvobex.Reporting.Common.Interfaces;

    public class CreateConditionViewModel : BaseDialogViewModel, IWithExpression
    {
        private string expression;

        private bool isAnotherCondition;

        private Func<string> tSelectFun;

        public string Expression
        {
            get => this.expression;

            set
            {
                // Ordinal, case-sensitive comparison, so changing only the letter case still
                // stores the value and raises notification.
                if (string.Equals(this.expression, value))
                {
                    return;
                }

                this.expression = value;
                this.OnPropertyChanged(() => this.Expression);
            }
        }

        public bool IsAnotherCondition
        {
            get => this.isAnotherCondition;

            set
            {
                if (this.isAnotherCondition == value)
                {
                    return;
                }

                this.isAnotherCondition = value;
                this.OnPropertyChanged(() => this.IsAnotherCondition);
            }
        }

        public Func<string> SelectFieldFunc
        {
            get { return this.tSelectFun; }
            set
            {
                if(this.tSelectFun == value) { return;}
                this.tSelectFun = value;
                this.OnPropertyChanged(()=> SelectFieldFunc);
            }
        }
    }
}
