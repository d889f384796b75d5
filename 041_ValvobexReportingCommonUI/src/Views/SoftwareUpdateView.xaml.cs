namespace Valvobex.Reporting.Common.UI.Views
{
    /// <summary>
    /// The check-for-update dialog of a SoftwareUpdateViewModel: the installed version and OK.
    /// </summary>
    public partial class SoftwareUpdateView : WindowBase
    {
        public SoftwareUpdateView()
        {
            InitializeComponent();
        }
    }
}
