using Valvobex.Atlas.Live.Interfaces;
using System;

namespace Valvobex.Atlas.Live.Device
{
    /// <summary>
    /// External Trigger Event Manager
    /// </summary>
    public class ExternalTrigger
    {
        /// <summary>
        /// External Trigger TTL State Changed
        /// </summary>
        public event EventHandler<TriggerChangedEventArgs> TriggerChangedDigitalPort1;

        /// <summary>
        /// Constructor
        /// </summary>
        internal ExternalTrigger()
        {
        }

        internal void SetTriggerInfo(TriggerInfo info)
        {
            // Repeated reports of the same state raise no event; only a change from the stored
            // state does.
            if (info.dp1_trig_state == this.TrigStateDigitalPort1)
                return;

            // The state is stored before the event fires so handlers reading TrigStateDigitalPort1
            // see the new value.
            this.TrigStateDigitalPort1 = info.dp1_trig_state;

            OnTriggerChanged();
        }

        private void OnTriggerChanged()
        {
            TriggerChangedDigitalPort1?.Invoke(this, new TriggerChangedEventArgs(this.TrigStateDigitalPort1));
        }

        /// <summary>
        /// Returns the current state of the external trigger
        /// </summary>
        public bool TrigStateDigitalPort1 { get; private set; }
    }
}
