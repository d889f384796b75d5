using System.Windows;

namespace Valvobex.AddIn.UI.Views
{
    /// <summary>
    /// Interaction logic for SelectExistingTemplateView.xaml
    /// </summary>
    public partial class SelectExistingTemplateView
    {
        /// <summary>
        /// Markup only; this view has no code-behind logic.
        /// </summary>
        public SelectExistingTemplateView()
        {
            InitializeComponent();
        }
    }
}
