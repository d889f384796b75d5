/*
 * Forwards log lines to the shared AtlasLog and then raises Updated with a time-stamped LogMessage
 * for listeners. One LogWriter is created on the first use of Instance and reused after that.
 */
using Valvobex.Atlas.Image.Diagnostics;
using Valvobex.Atlas.Image.Interfaces;
using System;

namespace Valvobex.Atlas.Live.Log
{
    public class LogWriter
    {
        static LogWriter _instance;

        private LogWriter()
        {
            AtlasLog = AtlasLog.Instance;
        }

        public static LogWriter Instance
        {
            get { return _instance ?? (_instance = new LogWriter()); }
        }

        public AtlasLog AtlasLog { get; private set; }

        public void WriteToLog(LogLevel level, string message)
        {
            // The entry is written to AtlasLog before Updated fires, so a handler that throws
            // leaves the entry already logged.
            AtlasLog.Instance.Log(level, message);
            OnUpdated(new LogMessage(level, message));
        }

        public void WriteToLog(string message)
        {
            WriteToLog(LogLevel.Information, message);
        }

        public event EventHandler<LogEventArgs> Updated;

        private void OnUpdated(LogMessage entry)
        {
            // With no subscribers the entry is only written to AtlasLog.
            if (Updated != null)
            {
                Updated(this, new LogEventArgs(entry));
            }
        }
    }    
}
