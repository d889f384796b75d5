using System.Windows.Controls;

namespace Valvobex.Atlas.Wpf.UI.Controls
{
    /// <summary>
    /// Interaction logic for PreviewsControl.xaml
    /// </summary>
    public partial class PreviewsControl
    {
        public PreviewsControl()
        {
            // Loads the XAML content; call it before touching named elements.
            InitializeComponent();
        }
    }
}
