namespace Valvobex.Reporting.Common.UI.Views
{
    /// <summary>
    /// The text-input dialog of an InputViewModel: message, text field, OK and Cancel.
    /// </summary>
    public partial class InputView : WindowBase
    {
        public InputView()
        {
            InitializeComponent();
        }
    }
}
