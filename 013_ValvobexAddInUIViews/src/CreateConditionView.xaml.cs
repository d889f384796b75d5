using System.Diagnostics.CodeAnalysis;

using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Reporting.Common.Interfaces;
using Valvobex.Reporting.Common.UI.Views;

namespace Valvobex.AddIn.UI.Views
{
	/// <summary>
	///   Interaction logic for CreateConditionView.xaml
	/// </summary>
	public partial class CreateConditionView : WindowBase
	{
		/// <summary>
		///   Initializes a new instance of the <see cref="CreateConditionView" /> class.
		/// </summary>
		public CreateConditionView()
		{
			// The editing surface is the ConditionEditor from the markup; OK binds to the
			// DataContext's OkCommand.
			this.InitializeComponent();
		}
	}
}
