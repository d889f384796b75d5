using System.Windows;

namespace Valvobex.AddIn.UI.Views
{
    /// <summary>
    /// Interaction logic for TemplateCategoryView.xaml
    /// </summary>
    public partial class TemplateCategoryView
    {
        /// <summary>
        /// Markup only; this view has no code-behind logic.
        /// </summary>
        public TemplateCategoryView()
        {
            InitializeComponent();
        }
    }
}
