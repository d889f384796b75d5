using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.Models;
using Valvobex.Reporting.Common.ViewModels;

namespace Valvobex.Reporting.Common.UI.Views
{
    /// <summary>
    /// The template screen of a SelectTemplateViewModel. Browse goes on with a template file chosen
    /// outside the gallery; a right click on a template asks for its context menu.
    /// </summary>
    public partial class SelectTemplateView : UserControl
    {
        public SelectTemplateView()
        {
            InitializeComponent();
        }

        private SelectTemplateViewModel ViewModel
        {
            get { return DataContext as SelectTemplateViewModel; }
        }

        private void OnBrowse(object sender, RoutedEventArgs e)
        {
            var viewModel = ViewModel;
            var path = BrowseHelpers.BrowseForTemplate(StateWizardViewModel.StaticSettings.LastTemplateBrowsingPath);
            if (viewModel != null && path != null)
            {
                viewModel.BrowsedPath = path;
                viewModel.OkCommand.Execute(null);
            }
        }

        private void OnPreviewRightClick(object sender, MouseButtonEventArgs e)
        {
            var preview = Previews.SelectedItem as DocumentPreviewModel;
            if (ViewModel == null || preview == null)
            {
                return;
            }

            var menu = new TemplatesContextMenuViewModel(ViewModel, preview.DocumentPath).ResolveView() as ContextMenu;
            if (menu != null)
            {
                menu.IsOpen = true;
            }
        }
    }
}
