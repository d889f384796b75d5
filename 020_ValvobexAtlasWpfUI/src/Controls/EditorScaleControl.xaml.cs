using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    /// <summary>
    /// Interaction logic for EditorScaleControl.xaml
    /// </summary>
    public partial class EditorScaleControl : UserControl
    {
        public EditorScaleControl()
        {
            // Builds the scale's visual tree from XAML before any use.
            InitializeComponent();
        }
    }
}
