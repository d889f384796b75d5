using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace Valvobex.Reporting.Common.UI.Controls
{
    /// <summary>
    /// A WinForms user control that hosts a WPF view, the form an Office task pane takes.
    /// </summary>
    public class WrapperUserControl : UserControl
    {
        private readonly ElementHost host;

        public WrapperUserControl(UIElement view)
        {
            host = new ElementHost { Dock = DockStyle.Fill, Child = view };
            Controls.Add(host);
        }

        public void UpdateDataContext(object dataContext)
        {
            var element = host.Child as FrameworkElement;
            if (element != null)
                element.DataContext = dataContext;
        }
    }
}
