namespace Valvobex.Reporting.Common.UI.Views
{
    /// <summary>
    /// The busy window of a WorkingViewModel.
    /// </summary>
    public partial class WorkingView : WindowBase
    {
        public WorkingView()
        {
            InitializeComponent();
        }
    }
}
