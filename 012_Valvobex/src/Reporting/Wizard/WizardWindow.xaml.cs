/*
 * Declares a XAML-backed window that derives from WizardWindowBase and implements IMainWindow; its
 * only logic is loading its markup.
 */
#region Using directives
using Valvobex.Reporting.Common.Interfaces;
using Valvobex.Reporting.Common.UI.Views;
#endregion

namespace Valvobex.Reporting.Wizard
{
	/// <summary>
	/// Interaction logic for WizardWindow.xaml
	/// </summary>
	public partial class WizardWindow : WizardWindowBase, IMainWindow
	{
		public WizardWindow()
		{
			// Builds the content declared in the paired XAML file, so it must run before anything
			// else touches that content.
			this.InitializeComponent();
		}
	}
}
