/*
 * Sends log messages to System.Diagnostics.Trace through one shared instance, choosing the trace
 * level from the log level.
 */
using System;
using System.Diagnostics;
using Valvobex.Atlas.Image.Interfaces;

namespace Valvobex.Atlas.Image.Diagnostics
{
    /// <summary>
    /// The process-wide logger: writes each message to the trace listeners, errors and fatal
    /// errors as trace errors, warnings as trace warnings, the rest as information.
    /// </summary>
    public class AtlasLog : ILogger
    {
        private static readonly AtlasLog _instance = new AtlasLog();

        private AtlasLog()
        {
        }

        public static AtlasLog Instance
        {
            get { return _instance; }
        }

        public void Log(LogLevel level, string formatString, params object[] args)
        {
            // Formatting runs only when arguments are given, so a message containing braces and no
            // arguments passes through unchanged.
            string message = args != null && args.Length > 0 ? string.Format(formatString, args) : formatString;
            switch (level)
            {
                case LogLevel.Error:
                case LogLevel.Fatal:
                    Trace.TraceError(message);
                    break;
                case LogLevel.Warning:
                    Trace.TraceWarning(message);
                    break;
                // Levels other than error, fatal and warning are written as information.
                default:
                    Trace.TraceInformation(message);
                    break;
            }
        }

        public void Log(Exception exc, LogLevel level, string formatString, params object[] args)
        {
            string message = args != null && args.Length > 0 ? string.Format(formatString, args) : formatString;
            // The exception text follows on a new line. The joined message is passed with no
            // arguments, so any braces in it are not formatted a second time.
            Log(level, message + Environment.NewLine + exc);
        }
    }
}
