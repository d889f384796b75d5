/*
 * Wraps one log entry, stamped with the local time when it is created, in EventArgs for the log's
 * Updated event.
 */
using System;
using Valvobex.Atlas.Image.Interfaces;

namespace Valvobex.Atlas.Live.Log
{
    public class LogEventArgs : EventArgs
    {
        internal LogEventArgs(LogMessage message)
        {
            Message = message;
        }

        public LogMessage Message { get; private set; }
    }

    public class LogMessage
    {
        public LogLevel Level { get; set; }
        public string Message { get; set; }
        public string LogTime { get; set; }
        public string LogDate { get; set; }
        public DateTime DateTime { get; set; }

        internal LogMessage(LogLevel level, string message)
        {
            Message = message;
            // One DateTime.Now read feeds all three stamps, so the date and time strings always
            // describe the same instant.
            DateTime = DateTime.Now;
            LogDate = DateTime.ToString("yyyy-MM-dd");
            // Uses the 12-hour clock with an AM/PM designator: 14:05:07.123 becomes "02:05:07.123
            // PM", so sorting entries needs DateTime rather than LogTime.
            LogTime = DateTime.ToString("hh:mm:ss.fff tt");
            Level = level;
        }
    }
}
