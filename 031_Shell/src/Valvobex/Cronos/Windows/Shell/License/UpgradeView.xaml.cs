/*
 * WPF user control whose code-behind does nothing beyond loading its markup-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valvobex.Cronos.Windows.Shell.License
{
    /// <summary>
    /// Interaction logic for UpgradeView.xaml
    /// </summary>
    public partial class UpgradeView : UserControl
    {
        public UpgradeView()
        {
            
            // Elements named in the XAML stay null until this call builds them.
            InitializeComponent();
        }

    }
}
