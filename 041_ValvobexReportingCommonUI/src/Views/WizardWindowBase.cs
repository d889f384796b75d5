using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Valvobex.Reporting.Common.Extensions;
using Valvobex.Reporting.Common.Helpers;

namespace Valvobex.Reporting.Common.UI.Views
{
    /// <summary>
    /// The wizard window. Its DataContext is the WizardScreensState; it shows the window's own
    /// content (the menu) on top and, below it, the view of the current screen's view model.
    /// </summary>
    public class WizardWindowBase : Window
    {
        public static readonly DependencyProperty ScreenViewProperty =
            DependencyProperty.Register("ScreenView", typeof(object), typeof(WizardWindowBase));

        private WizardScreensState state;

        public WizardWindowBase()
        {
            var dock = new FrameworkElementFactory(typeof(DockPanel));
            var menu = new FrameworkElementFactory(typeof(ContentPresenter));
            menu.SetValue(DockPanel.DockProperty, Dock.Top);
            dock.AppendChild(menu);
            var screen = new FrameworkElementFactory(typeof(ContentPresenter));
            screen.SetBinding(ContentPresenter.ContentProperty, new System.Windows.Data.Binding("ScreenView") { RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent });
            dock.AppendChild(screen);
            Template = new ControlTemplate(typeof(WizardWindowBase)) { VisualTree = dock };

            DataContextChanged += OnDataContextChanged;
        }

        public object ScreenView
        {
            get { return GetValue(ScreenViewProperty); }
            set { SetValue(ScreenViewProperty, value); }
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (state != null)
            {
                state.PropertyChanged -= OnStatePropertyChanged;
            }

            state = e.NewValue as WizardScreensState;
            if (state != null)
            {
                state.PropertyChanged += OnStatePropertyChanged;
            }

            UpdateScreen();
        }

        private void OnStatePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentViewModel")
            {
                UpdateScreen();
            }
        }

        private void UpdateScreen()
        {
            ScreenView = state?.CurrentViewModel?.ResolveView();
            state?.CurrentViewModel?.NotifyActivated();
        }
    }
}
