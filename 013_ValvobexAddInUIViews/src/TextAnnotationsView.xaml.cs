using System.Windows;


namespace Valvobex.AddIn.UI.Views
{
    /// <summary>
    /// Interaction logic for TextAnnotationsView.xaml
    /// </summary>
    public partial class TextAnnotationsView
    {
        /// <summary>
        /// Markup only; this view has no code-behind logic.
        /// </summary>
        public TextAnnotationsView()
        {
            InitializeComponent();
        }
    }
}
