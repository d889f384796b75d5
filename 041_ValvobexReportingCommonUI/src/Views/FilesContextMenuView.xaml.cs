using System.Windows.Controls;

namespace Valvobex.Reporting.Common.UI.Views
{
    /// <summary>
    /// The explorer context menu of a FilesContextMenuViewModel.
    /// </summary>
    public partial class FilesContextMenuView : ContextMenu
    {
        public FilesContextMenuView()
        {
            InitializeComponent();
        }
    }
}
