using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Valvobex.Reporting.Common.Helpers;

namespace Valvobex.Reporting.Common.UI.Views
{
    /// <summary>
    /// The support center: links to support and training, each text and address localized
    /// (SupportCenter_X and SupportCenter_X_Link).
    /// </summary>
    public class ValvobexSupportCenterView : Window
    {
        public ValvobexSupportCenterView()
        {
            Title = LT.T("Dialog_ValvobexSupportCenter_Title");
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var panel = new StackPanel { Margin = new Thickness(12) };
            foreach (var key in new[] { "SupportCenter_Valvobex", "SupportCenter_Thermography_Training", "SupportCenter_YouTube_Training" })
            {
                var link = new Hyperlink(new Run(LT.T(key)));
                var address = LT.T(key + "_Link");
                link.Click += (s, e) =>
                {
                    if (Uri.IsWellFormedUriString(address, UriKind.Absolute))
                    {
                        Process.Start(address);
                    }
                };
                panel.Children.Add(new TextBlock(link) { Margin = new Thickness(0, 4, 0, 4) });
            }

            var close = new Button { Content = LT.T("Common_Close"), IsCancel = true, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            close.Click += (s, e) => Close();
            panel.Children.Add(close);
            Content = panel;
        }
    }
}
