/*
 * Event data that carries one recorder state, set by the internal constructor and read-only
 * outside the assembly.
 */
using System;

namespace Valvobex.Atlas.Live.Recorder
{
    public class RecorderStatusChangedEventArgs : EventArgs
    {
        public RecorderState State { get; private set; }

        internal RecorderStatusChangedEventArgs(RecorderState state)
        {
            State = state;
        }
    }
}
