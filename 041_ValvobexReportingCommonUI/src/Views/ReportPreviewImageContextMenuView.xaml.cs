using System.Windows.Controls;

namespace Valvobex.Reporting.Common.UI.Views
{
    /// <summary>
    /// The report-preview image menu of a ReportPreviewImageContextMenuViewModel.
    /// </summary>
    public partial class ReportPreviewImageContextMenuView : ContextMenu
    {
        public ReportPreviewImageContextMenuView()
        {
            InitializeComponent();
        }
    }
}
