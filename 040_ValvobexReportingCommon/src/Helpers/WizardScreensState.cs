using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Reporting.Common.ViewModels;

namespace Valvobex.Reporting.Common.Helpers
{
    /// <summary>
    /// Where the wizard stands: the screen shown, its view model and the wizard behind them. The
    /// wizard window's DataContext.
    /// </summary>
    public class WizardScreensState : Observable
    {
        private WizardScreens currentScreen = WizardScreens.DefineWork;
        private ScreenViewModel currentViewModel;
        private StateWizardViewModel wizardViewModel;

        public WizardScreens CurrentScreen
        {
            get { return currentScreen; }
            set { currentScreen = value; OnPropertyChanged("CurrentScreen"); }
        }

        public ScreenViewModel CurrentViewModel
        {
            get { return currentViewModel; }
            set { currentViewModel = value; OnPropertyChanged("CurrentViewModel"); }
        }

        public StateWizardViewModel WizardViewModel
        {
            get { return wizardViewModel; }
            set { wizardViewModel = value; OnPropertyChanged("WizardViewModel"); }
        }
    }
}
