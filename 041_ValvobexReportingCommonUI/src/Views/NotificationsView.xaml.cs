namespace Valvobex.Reporting.Common.UI.Views
{
    /// <summary>
    /// The toast window of NotificationsViewModel: the current notifications; it closes when they expire.
    /// </summary>
    public partial class NotificationsView : WindowBase
    {
        public NotificationsView()
        {
            InitializeComponent();
        }
    }
}
