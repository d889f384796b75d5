/*
 * Event data naming a changed item, with its old and new values as strings.
 */
using System;

namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    internal class ValueChangedEventArgs : EventArgs
    {
        public string Name { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
    }
}
