using System.Windows.Controls;

namespace Valvobex.Reporting.Common.UI.Views
{
    /// <summary>
    /// The template gallery context menu of a TemplatesContextMenuViewModel.
    /// </summary>
    public partial class TemplatesContextMenuView : ContextMenu
    {
        public TemplatesContextMenuView()
        {
            InitializeComponent();
        }
    }
}
