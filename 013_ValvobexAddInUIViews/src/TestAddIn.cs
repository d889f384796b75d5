using System.Windows;
using System.Windows.Controls;

namespace Valvobex.AddIn.UI
{
    /// <summary>
    /// The window the add-in's "test add-in UI" command opens to show that this assembly's views load.
    /// </summary>
    public class TestAddIn : Window
    {
        public TestAddIn()
        {
            Title = "VALVOBEX.AddIn.UI";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock { Text = typeof(TestAddIn).Assembly.GetName().FullName });
            panel.Children.Add(new Button { Content = "OK", IsDefault = true, IsCancel = true, HorizontalAlignment = HorizontalAlignment.Right, MinWidth = 75, Margin = new Thickness(0, 12, 0, 0) });
            Content = panel;
        }
    }
}
