using System;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Valvobex.Atlas.Wpf.UI.ViewModels;
using Valvobex.Reporting.Common.Helpers;
using Valvobex.Reporting.Common.Interfaces;

namespace Valvobex.Reporting.Common.ViewModels
{
    /// <summary>
    /// An implementation of a screen view model (data/logic) that is part of the wizard.  Used to implement
    /// wizard screens.
    /// </summary>
    public abstract class ScreenViewModel : BaseDialogViewModel, IWithWizardScreensState, INotifyActivated
    {
        private string screenTitle;
        private bool previousRequested = false;


        public string ScreenTitle
        {
            get { return screenTitle; }
            set
            {
                if (string.Equals(screenTitle, value))
                {
                    return;
                }
                screenTitle = value;
                OnPropertyChanged(() => ScreenTitle);
            }
        }


        /// <summary>
        /// The implementation should set <see cref="NextRequested"/> if the screen has gathered the data
        /// </summary>
        public virtual void Next()
        {
            //base.Ok() sets <see cref="NextRequested" />
            base.Ok();
        }
        /// <summary>
        /// Kept as a protected override so that Next reaches the base Ok through this class.
        /// </summary>
        protected override void Ok()
        {
            base.Ok();
        }

        /// <summary>
        /// This is another name for the base OkSelected flag, so Next, Ok and this property share
        /// one state.
        /// </summary>
        public virtual bool NextRequested
        {
            get { return OkSelected; }
            set {
                if (value == OkSelected)
                {
                    return;
                }
                OkSelected = value;
                OnPropertyChanged(() => NextRequested);
            }
        }



        /// <summary>
        /// The implementation should set <see cref="PreviousRequested"/>
        /// </summary>
        public virtual void Previous()
        {
            // Marks the screen as finished with a request to go back, while NextRequested is left
            // as it is.
            PreviousRequested = true;
            IsDone = true;
        }

        public virtual bool PreviousRequested
        {
            get { return previousRequested; }
            set
            {
                if (value == previousRequested)
                {
                    return;
                }
                previousRequested = value;
                OnPropertyChanged(() => PreviousRequested);
            }
        }

        public WizardScreensState WizardScreenState { get; set; }

        public virtual void NotifyActivated()
        {
        }
    }
}
