using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    /// <summary>
    /// Interaction logic for FusionToolbar.xaml
    /// </summary>
    public partial class FusionToolBar
    {
        public FusionToolBar()
        {
            // Loads the toolbar's XAML; named elements exist only afterwards.
            InitializeComponent();
        }
    }
}
