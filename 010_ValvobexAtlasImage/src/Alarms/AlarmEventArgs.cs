using System;

namespace Valvobex.Atlas.Image.Alarms
{
    /// <summary>
    /// Event arguments that carry the alarm affected by an event.
    /// </summary>
    public class AlarmEventArgs : EventArgs
    {
        public AlarmEventArgs(Alarm alarm)
        {
            Alarm = alarm;
        }

        public Alarm Alarm { get; private set; }
    }
}
