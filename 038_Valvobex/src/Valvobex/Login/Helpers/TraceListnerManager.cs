/*
 * Writes a message as one line to the configured trace listeners.
 */
using System.Diagnostics;

namespace Valvobex.Login.Helpers
{
    public static class TraceListnerManager
    {
        public static void TraceWriteLine(string message)
        {
            Trace.WriteLine(message);
        }
    }
}
