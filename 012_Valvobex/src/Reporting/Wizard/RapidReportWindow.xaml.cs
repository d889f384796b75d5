/*
 * Code-behind that only loads the XAML; ExternalReportViewModel.Show creates this window with
 * itself as DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Valvobex.Reporting.Common.Interfaces;

namespace Valvobex.Reporting.Wizard
{
    /// <summary>
    /// Interaction logic for RapidReportWindow.xaml
    /// </summary>
    public partial class RapidReportWindow : Window, IMainWindow
    {
        public RapidReportWindow()
        {
            InitializeComponent();
        }
    }
}
