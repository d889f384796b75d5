/*
 * Dialog view models end by setting IsDone, and OkSelected records whether OK ended them. Each
 * command is created once on first read and calls the virtual Ok or Cancel, so subclasses can
 * override these to add their own work. Both set OkSelected before IsDone, so a listener on IsDone
 * already sees the outcome.
 */
using System.Windows.Input;
using Valvobex.Atlas.Wpf.Common.Commands;
using Valvobex.Atlas.Wpf.Common.Mvvm;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    /// <summary>
    /// Base of the dialog view models: OK and Cancel end the dialog (IsDone) and record which one ended it.
    /// </summary>
    public class BaseDialogViewModel : Observable
    {
        private bool isDone;
        private bool okSelected;
        /// <summary>
        /// True by default.
        /// </summary>
        private bool isCancelApplicable = true;
        private ICommand okCommand;
        private ICommand cancelCommand;

        public ICommand OkCommand
        {
            // Created on first read, so bindings always get the same command instance.
            get { return okCommand ?? (okCommand = new DelegateCommand(Ok)); }
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand ?? (cancelCommand = new DelegateCommand(Cancel)); }
        }

        public bool OkSelected
        {
            get { return okSelected; }
            protected set
            {
                okSelected = value;
                OnPropertyChanged(() => OkSelected);
            }
        }

        public bool IsCancelApplicable
        {
            get { return isCancelApplicable; }
            set
            {
                isCancelApplicable = value;
                OnPropertyChanged(() => IsCancelApplicable);
            }
        }

        public bool IsDone
        {
            get { return isDone; }
            set
            {
                // An unchanged value raises nothing, so a second Ok or Cancel after the dialog is
                // done notifies only for OkSelected.
                if (isDone == value)
                {
                    return;
                }
                isDone = value;
                OnPropertyChanged(() => IsDone);
            }
        }

        protected virtual void Ok()
        {
            // OkSelected is set first, so it already holds the result when IsDone changes.
            OkSelected = true;
            IsDone = true;
        }

        protected virtual void Cancel()
        {
            OkSelected = false;
            IsDone = true;
        }
    }
}
