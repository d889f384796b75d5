/*
 * Holds the title, message and entered text of an input dialog; Input raises a change notification
 * only when the new string differs by ordinal comparison.
 */
using System;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    public class InputViewModel : BaseDialogViewModel
    {
        private string input;

        public string Title { get; set; }

        public string Message { get; set; }

        public string Input
        {
            get { return this.input; }
            set
            {
                if (string.Equals(input, value))
                {
                    return;
                }

                this.input = value;
                OnPropertyChanged(() => this.Input);
            }
        }
    }
}
