/*
 * Backs a status display control that holds a Status value plus the texts for success and failure,
 * each as a dependency property so it can be bound or styled. The constructor sets the inner
 * grid's data context to the control itself. Bindings inside that grid then resolve against these
 * properties, while the control's own DataContext still inherits from its parent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valvobex.DbRepairTool {
	public partial class StatusControl : UserControl {
		public StatusControl() {
			InitializeComponent();
			MainGrid.DataContext = this;
		}

		public static readonly DependencyProperty SuccessTextProperty = DependencyProperty.Register(
			"SuccessText", typeof(string), typeof(StatusControl), new UIPropertyMetadata("Success"));

		public string SuccessText {
			get { return (string)GetValue(SuccessTextProperty); }
			set { SetValue(SuccessTextProperty, value); }
		}

		public static readonly DependencyProperty FailureTextProperty = DependencyProperty.Register(
			"FailureText", typeof(string), typeof(StatusControl), new UIPropertyMetadata("Failed"));

		public string FailureText {
			get { return (string)GetValue(FailureTextProperty); }
			set { SetValue(FailureTextProperty, value); }
		}

		/// <summary>
		/// Status starts as Status.Uninitialized until something sets it.
		/// </summary>
		public static readonly DependencyProperty StatusProperty = DependencyProperty.Register(
			"Status", typeof(Status), typeof(StatusControl), new UIPropertyMetadata(Status.Uninitialized));

		public Status Status {
			get { return (Status)GetValue(StatusProperty); }
			set { SetValue(StatusProperty, value); }
		}
	}
}
