using System.Windows;

namespace Valvobex.AddIn.UI.Views
{
    /// <summary>
    /// Interaction logic for ProfileSettingsView.xaml
    /// </summary>
    public partial class ProfileSettingsView
    {
        /// <summary>
        /// Markup only; this view has no code-behind logic.
        /// </summary>
        public ProfileSettingsView()
        {
            InitializeComponent();
        }
    }
}
