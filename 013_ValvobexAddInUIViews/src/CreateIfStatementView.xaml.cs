using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using Valvobex.Atlas.DocXEngine.Helpers;
using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Reporting.Common.UI.Controls;
using Valvobex.Reporting.Common.UI.Views;
using Valvobex.Reporting.Common.ViewModels.Formulas;

namespace Valvobex.AddIn.UI.Views
{
	/// <summary>
	///   Interaction logic for CreateIfStatementView.xaml
	/// </summary>
	public partial class CreateIfStatementView : WindowBase
	{
		/// <summary>
		///   The select field function property
		/// </summary>
		public static readonly DependencyProperty SelectFieldFuncProperty = DependencyProperty.Register("SelectFieldFunc", typeof(Func<string>), typeof(CreateIfStatementView), new PropertyMetadata(null));

		/// <summary>
		///   The ok selected
		/// </summary>
		private bool okSelected;

		/// <summary>
		///   The has false color
		/// </summary>
		private bool hasFalseColor;

		/// <summary>
		///   The has true color
		/// </summary>
		private bool hasTrueColor;

		/// <summary>
		///   Initializes a new instance of the <see cref="CreateIfStatementView" /> class.
		/// </summary>
		public CreateIfStatementView()
		{
			this.InitializeComponent();
			// Each window gets its own view model, so OK state is never shared between dialogs.
			var viewModel = new CreateIfStatementInternalViewModel();
			viewModel.PropertyChanged += this.vm_PropertyChanged;
			// The OK button binds to OkCommand on this DataContext, and PropertyChanged mirrors
			// its OkSelected into okSelected for IsOk.
			this.DataContext = viewModel; // this is need in case we are reusing this window
			// This is subscribed after the first assignment, so it fires only when the DataContext
			// is later replaced.
			this.DataContextChanged += this.CreateIfStatementView_DataContextChanged;
		}

		/// <summary>
		///   Creates if statement view_ data context changed.
		/// </summary>
		/// <param name="sender"> The sender. </param>
		/// <param name="e"> The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data. </param>
		private void CreateIfStatementView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Only dialog view models are hooked, so other kinds of old context are left alone.
			if (e.OldValue is BaseDialogViewModel oldValue)
			{
				oldValue.PropertyChanged -= this.vm_PropertyChanged; // Make sure we are not hooked up twice
			}

			if (e.NewValue is BaseDialogViewModel newValue)
			{
				newValue.PropertyChanged += this.vm_PropertyChanged;
				this.okSelected = newValue.OkSelected;
			}
		}

		/// <summary>
		///   Vm_s the property changed.
		/// </summary>
		/// <param name="sender"> The sender. </param>
		/// <param name="e"> The <see cref="global::System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data. </param>
		private void vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The name is resolved from the member expression, so renaming OkSelected keeps this
			// comparison in step.
			if (e.PropertyName == StaticReflection.GetMemberName<BaseDialogViewModel>(x => x.OkSelected))
			{
				if (sender is BaseDialogViewModel backViewModel)
				{
					this.okSelected = backViewModel.OkSelected;
				}
			}
		}

		/// <summary>
		///   Gets the expression.
		/// </summary>
		/// <value> The expression. </value>
		public string Expression
		{
			get
			{
				// The result is "if (cond; true[=colour]; false[=colour])", e.g. "A > 1", "Yes"
				// with opaque red and "No" gives "if (A > 1; Yes=0xFFFF0000; No)".
				StringBuilder expressionBuilder = new StringBuilder();
				expressionBuilder.Append("if (");
				expressionBuilder.Append(this.ConditionTextBox.Text);
				expressionBuilder.Append("; ");
				expressionBuilder.Append(this.TrueTextBox.Text);
				// A colour suffix appears only after a colour has been picked; the box texts are
				// appended exactly as typed.
				if (this.hasTrueColor)
				{
					expressionBuilder.Append("=");
					expressionBuilder.Append(this.TrueColorTextBlock.Text);
				}

				expressionBuilder.Append("; ");
				expressionBuilder.Append(this.FalseTextBox.Text);
				if (this.hasFalseColor)
				{
					expressionBuilder.Append("=");
					expressionBuilder.Append(this.FalseColorTextBlock.Text);
				}

				expressionBuilder.Append(")");

				return expressionBuilder.ToString();
			}
		}

		/// <summary>
		///   Gets a value indicating whether this instance is ok.
		/// </summary>
		/// <value> <c>true</c> if this instance is ok; otherwise, <c>false</c> . </value>
		public bool IsOk => this.okSelected;

		/// <summary>
		///   Adds the condition button_ click.
		/// </summary>
		/// <param name="sender"> The sender. </param>
		/// <param name="e"> The <see cref="RoutedEventArgs" /> instance containing the event data. </param>
		private void AddConditionButton_Click(object sender, RoutedEventArgs e)
		{
			// IsAnotherCondition is true when the condition box already has non-blank text; the
			// field picker is passed on to the nested dialog.
			var vm = new CreateConditionViewModel
			{
				IsCancelApplicable = false,
				IsAnotherCondition = this.ConditionTextBox.Text.Trim().Length > 0,
				SelectFieldFunc = this.SelectFieldFunc
			};
			vm.ResolvePopup();
			// Nothing is inserted unless the nested dialog ended with OK.
			if (!vm.OkSelected)
			{
				return;
			}

			// A text composition inserts at the caret as if typed, replacing any selection but
			// keeping the rest of the existing condition.
			TextCompositionManager.StartComposition(new TextComposition(InputManager.Current, this.ConditionTextBox, vm.Expression));
		}

		/// <summary>
		///   Gets or sets the select field function.
		/// </summary>
		/// <value> The select field function. </value>
		public Func<string> SelectFieldFunc
		{
			// This is a dependency property so a host can supply the field picker by binding or
			// style.
			get => (Func<string>)this.GetValue(SelectFieldFuncProperty);

			set => this.SetValue(SelectFieldFuncProperty, value);
		}

		/// <summary>
		///   Trues the select field button_ click.
		/// </summary>
		/// <param name="sender"> The sender. </param>
		/// <param name="e"> The <see cref="RoutedEventArgs" /> instance containing the event data. </param>
		private void TrueSelectFieldButton_Click(object sender, RoutedEventArgs e)
		{
			var func = this.SelectFieldFunc;
			// Without a picker the user is shown a message and the box is left unchanged.
			if (func == null)
			{
				MessageBox.Show("Dev Todo: SelectFieldFunc property is not set!");
				return;
			}

			var content = func();
			// A null or blank result means nothing was picked, so the box is left untouched.
			if (string.IsNullOrWhiteSpace(content))
			{
				return;
			}

			TextCompositionManager.StartComposition(new TextComposition(InputManager.Current, this.TrueTextBox, content));
		}

		/// <summary>
		///   Falses the select field button_ click.
		/// </summary>
		/// <param name="sender"> The sender. </param>
		/// <param name="e"> The <see cref="RoutedEventArgs" /> instance containing the event data. </param>
		private void FalseSelectFieldButton_Click(object sender, RoutedEventArgs e)
		{
			// Without a picker the user is shown a message and the box is left unchanged.
			var func = this.SelectFieldFunc;
			if (func == null)
			{
				MessageBox.Show("Dev Todo: SelectFieldFunc property is not set!");
				return;
			}

			var content = func();
			// A null or blank result means nothing was picked, so the box is left untouched.
			if (string.IsNullOrWhiteSpace(content))
			{
				return;
			}

			TextCompositionManager.StartComposition(new TextComposition(InputManager.Current, this.FalseTextBox, content));
		}

		/// <summary>
		///   Handles the ColorChanged event of the FalseColorPicker control.
		/// </summary>
		/// <param name="sender"> The source of the event. </param>
		/// <param name="e"> The <see cref="ColorChangedEventArgs" /> instance containing the event data. </param>
		private void FalseColorPicker_ColorChanged(object sender, ColorChangedEventArgs e)
		{
			// The colour is written as 0xAARRGGBB with two hex digits per channel, e.g. A=255,
			// R=0, G=128, B=0 gives "0xFF008000".
			this.FalseColorTextBlock.Text = string.Format("0x{0:X2}{1:X2}{2:X2}{3:X2}", e.Color.A, e.Color.R, e.Color.G, e.Color.B);
			this.FalseColorBorder.Background = new SolidColorBrush(e.Color);
			// This flag is only ever set to true, so once picked, the colour stays in Expression
			// for the life of the window.
			this.hasFalseColor = true;
		}

		/// <summary>
		///   Handles the ColorChanged event of the TrueColorPicker control.
		/// </summary>
		/// <param name="sender"> The source of the event. </param>
		/// <param name="e"> The <see cref="ColorChangedEventArgs" /> instance containing the event data. </param>
		private void TrueColorPicker_ColorChanged(object sender, ColorChangedEventArgs e)
		{
			// Same 0xAARRGGBB format as the false colour; the swatch shows the picked colour.
			this.TrueColorTextBlock.Text = string.Format("0x{0:X2}{1:X2}{2:X2}{3:X2}", e.Color.A, e.Color.R, e.Color.G, e.Color.B);
			this.TrueColorBorder.Background = new SolidColorBrush(e.Color);
			this.hasTrueColor = true;
		}

		/// <summary>
		///   Called when [true color popup closed].
		/// </summary>
		/// <param name="sender"> The sender. </param>
		/// <param name="e"> The <see cref="System.EventArgs" /> instance containing the event data. </param>
		private void OnTrueColorPopupClosed(object sender, EventArgs e)
		{
		}

		/// <summary>
		///   Called when [false color popup closed].
		/// </summary>
		/// <param name="sender"> The sender. </param>
		/// <param name="e"> The <see cref="System.EventArgs" /> instance containing the event data. </param>
		private void OnFalseColorPopupClosed(object sender, EventArgs e)
		{
		}

		/// <summary>
		///   Internal View Model for CreateIfStatementView
		/// </summary>
		private class CreateIfStatementInternalViewModel : BaseDialogViewModel
		{
			/// <summary>
			///   Initializes a new instance of the <see cref="CreateIfStatementInternalViewModel" /> class.
			/// </summary>
			public CreateIfStatementInternalViewModel()
			{
			}
		}
	}
}
