/*
 * Carries the new trigger state as a read-only flag fixed at creation.
 */
using System;

namespace Valvobex.Atlas.Live.Device
{
    public class TriggerChangedEventArgs : EventArgs
    {
        internal TriggerChangedEventArgs(bool state)
        {
            this.State = state;
        }

        public bool State { get; private set; }

    }
}
