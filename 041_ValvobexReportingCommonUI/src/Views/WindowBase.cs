using System.ComponentModel;
using System.Linq;
using System.Windows;
using Valvobex.Atlas.Wpf.UI.ViewModels;

namespace Valvobex.Reporting.Common.UI.Views
{
    /// <summary>
    /// Dialog window of a BaseDialogViewModel: it closes once the view model is done.
    /// </summary>
    public class WindowBase : Window
    {
        private BaseDialogViewModel viewModel;

        public WindowBase()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SizeToContent = SizeToContent.WidthAndHeight;
            DataContextChanged += OnDataContextChanged;
            Closed += (s, e) => Attach(null);
        }

        /// <summary>
        /// Shows the window modally over the active window of this application, if there is one
        /// (a host such as Word has none).
        /// </summary>
        public bool? ShowDialogAlt()
        {
            var owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive && x != this);
            if (owner != null)
            {
                Owner = owner;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            return ShowDialog();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Attach(e.NewValue as BaseDialogViewModel);
        }

        private void Attach(BaseDialogViewModel newViewModel)
        {
            if (viewModel != null)
            {
                viewModel.PropertyChanged -= OnViewModelPropertyChanged;
            }

            viewModel = newViewModel;
            if (viewModel != null)
            {
                viewModel.PropertyChanged += OnViewModelPropertyChanged;
            }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsDone" && viewModel != null && viewModel.IsDone && IsLoaded)
            {
                Close();
            }
        }
    }
}
