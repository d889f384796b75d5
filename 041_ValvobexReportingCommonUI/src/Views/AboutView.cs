using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Valvobex.Reporting.Common.UI.Views
{
    /// <summary>
    /// The About dialog of an AboutViewModel: product name, version and OK.
    /// </summary>
    public class AboutView : WindowBase
    {
        public AboutView()
        {
            SetBinding(TitleProperty, new Binding("Title"));
            var panel = new StackPanel { Margin = new Thickness(12), MinWidth = 280 };
            var name = new TextBlock { FontWeight = FontWeights.Bold };
            name.SetBinding(TextBlock.TextProperty, new Binding("ProductName"));
            var version = new TextBlock();
            version.SetBinding(TextBlock.TextProperty, new Binding("Version"));
            var ok = new Button { Content = "OK", IsDefault = true, IsCancel = true, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0), MinWidth = 75 };
            ok.SetBinding(Button.CommandProperty, new Binding("OkCommand"));
            panel.Children.Add(name);
            panel.Children.Add(version);
            panel.Children.Add(ok);
            Content = panel;
        }
    }
}
