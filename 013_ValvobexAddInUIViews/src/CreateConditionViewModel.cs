using System;

using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Reporting.Common.Interfaces;

namespace Valvobex.AddIn.UI.Views
{
	/// <summary>
	///   View Model for CreateConditionView
	/// </summary>
	internal class CreateConditionViewModel : BaseDialogViewModel, IWithExpression
	{
		/// <summary>
		///   The expression
		/// </summary>
		private string expression;

		/// <summary>
		///   The is another condition
		/// </summary>
		private bool isAnotherCondition;

		/// <summary>
		///   The t sel fun
		/// </summary>
		private Func<string> tSelectFun;

		/// <summary>
		///   Gets or sets the expression.
		/// </summary>
		/// <value> The expression. </value>
		public string Expression
		{
			get => this.expression;

			set
			{
				// This is an ordinal comparison; assigning an equal string, or null over null,
				// raises no notification.
				if (string.Equals(this.expression, value))
				{
					return;
				}

				this.expression = value;
				this.OnPropertyChanged(() => this.Expression);
			}
		}

		/// <summary>
		///   Gets or sets the is another condition.
		/// </summary>
		/// <value> The is another condition. </value>
		public bool IsAnotherCondition
		{
			get => this.isAnotherCondition;

			set
			{
				// Only real changes raise PropertyChanged.
				if (this.isAnotherCondition == value)
				{
					return;
				}

				this.isAnotherCondition = value;
				this.OnPropertyChanged(() => this.IsAnotherCondition);
			}
		}

		/// <summary>
		///   Gets or sets the select field function.
		/// </summary>
		/// <value> The select field function. </value>
		public Func<string> SelectFieldFunc
		{
			get => this.tSelectFun;

			set
			{
				// Delegates compare by target and method, so assigning an equivalent delegate
				// raises no notification.
				if (this.tSelectFun == value)
				{
					return;
				}

				this.tSelectFun = value;
				this.OnPropertyChanged(() => this.SelectFieldFunc);
			}
		}
	}
}
