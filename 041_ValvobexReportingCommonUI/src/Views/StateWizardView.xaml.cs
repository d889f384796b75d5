using System.Windows.Controls;

namespace Valvobex.Reporting.Common.UI.Views
{
    /// <summary>
    /// The configure-placeholders screen of a StateWizardViewModel.
    /// </summary>
    public partial class StateWizardView : UserControl
    {
        public StateWizardView()
        {
            InitializeComponent();
        }
    }
}
