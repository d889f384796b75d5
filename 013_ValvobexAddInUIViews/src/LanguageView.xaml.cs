using System.Windows;

namespace Valvobex.AddIn.UI.Views
{
    /// <summary>
    /// Interaction logic for LanguageView.xaml
    /// </summary>
    public partial class LanguageView
    {
        /// <summary>
        /// Markup only; this view has no code-behind logic.
        /// </summary>
        public LanguageView()
        {
            InitializeComponent();
        }
    }
}
