using System;
using System.Diagnostics;

namespace Valvobex.Cronos.Diagnostics.Log
{
    /// <summary>
    /// Writes trace and user-error messages to the trace listeners of the application.
    /// </summary>
    public static class Logger
    {
        public static void Trace(string message)
        {
            System.Diagnostics.Trace.WriteLine(message);
        }

        public static void TraceError(string message)
        {
            System.Diagnostics.Trace.TraceError(message);
        }

        public static void TraceError(string message, Exception exception)
        {
            System.Diagnostics.Trace.TraceError(message + ": " + exception);
        }

        /// <summary>
        /// A user error carries an id that names it and a message formatted with the arguments.
        /// </summary>
        public static void LogUserError(string id, string message, params object[] args)
        {
            System.Diagnostics.Trace.TraceError(id + ": " + (args != null && args.Length > 0 ? string.Format(message, args) : message));
        }
    }
}
