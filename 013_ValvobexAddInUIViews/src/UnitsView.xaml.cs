namespace Valvobex.AddIn.UI.Views
{
    /// <summary>
    /// Interaction logic for UnitsView.xaml
    /// </summary>
    public partial class UnitsView
    {
        /// <summary>
        /// Markup only; this view has no code-behind logic.
        /// </summary>
        public UnitsView()
        {
            InitializeComponent();
        }
    }
}
