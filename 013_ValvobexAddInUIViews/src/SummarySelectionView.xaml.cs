using System.Windows;

namespace Valvobex.AddIn.UI.Views
{
    /// <summary>
    /// Interaction logic for SummarySelectionView.xaml
    /// </summary>
    public partial class SummarySelectionView
    {
        /// <summary>
        /// Markup only; this view has no code-behind logic.
        /// </summary>
        public SummarySelectionView()
        {
            InitializeComponent();
        }
    }
}
