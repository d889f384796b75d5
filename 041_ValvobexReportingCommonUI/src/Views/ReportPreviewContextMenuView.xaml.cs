using System.Windows.Controls;

namespace Valvobex.Reporting.Common.UI.Views
{
    /// <summary>
    /// The report-preview section menu of a ReportPreviewContextMenuViewModel.
    /// </summary>
    public partial class ReportPreviewContextMenuView : ContextMenu
    {
        public ReportPreviewContextMenuView()
        {
            InitializeComponent();
        }
    }
}
