namespace Valvobex.Reporting.Common.UI.Views
{
    /// <summary>
    /// The camera import dialog of an ImportViewModel: folders and files found on cameras, import and close.
    /// </summary>
    public partial class ImportView : WindowBase
    {
        public ImportView()
        {
            InitializeComponent();
        }
    }
}
