namespace Valvobex.Reporting.Common.UI.Views
{
    /// <summary>
    /// The settings dialog of a WizardSettingsViewModel: report, import and unit settings, OK and Cancel.
    /// </summary>
    public partial class WizardSettingsView : WindowBase
    {
        public WizardSettingsView()
        {
            InitializeComponent();
        }
    }
}
