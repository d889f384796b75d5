/*
 * Event data carrying the engine's previous and new States for a StateChanged notification.
 */
using System;

namespace Valvobex.Cronos.Net.CameraUpdate
{
    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(States oldState, States newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        public States OldState { get; private set; }

        public States NewState { get; private set; }
    }
}
