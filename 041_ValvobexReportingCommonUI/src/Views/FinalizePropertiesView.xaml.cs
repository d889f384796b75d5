namespace Valvobex.Reporting.Common.UI.Views
{
    /// <summary>
    /// The report properties dialog of a FinalizePropertiesViewModel: label/value rows, list commands, OK and Cancel.
    /// </summary>
    public partial class FinalizePropertiesView : WindowBase
    {
        public FinalizePropertiesView()
        {
            InitializeComponent();
        }
    }
}
