/*
 * Builds diagnostic message text from a message and its function, file and line, and can append a
 * stack trace that starts at the caller. It also throws ApplicationException with that text. The
 * Throw methods and BuildMessageDefault all go through BuildMessage. BuildMessage passes the parts
 * to FormatMessage, then appends GetStackTrace output.
 */
using System;
using Diag = System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


internal partial class TraceLogger
{
    /// <summary>
    /// TraceSwitch and BooleanSwitch read their level or on/off state from the application
    /// configuration under these display names.
    /// </summary>
    public static Diag.TraceSwitch TriggerTraceSwitch = new Diag.TraceSwitch("Valvobex.Cronos.TriggerManger", "Logging from Valvobex.Cronos.TriggerManger.dll");
    public static Diag.BooleanSwitch ConstructorLogSwitch = new Diag.BooleanSwitch("CD_Valvobex.Cronos.TriggerManger", "Constructor/Destructor logging from Valvobex.Cronos.TriggerManger.dll");

    private static Diag.BooleanSwitch stackTraceSwitch = new Diag.BooleanSwitch("Valvobex.Cronos.Diagnostics.Log.StackTraceOn", "Switch controlling if a stacktrace shall me included on all methods.");

    
    // Methods
    public static void ThrowWithInner(string message, string function, Exception innerException, string file, int line)
    {
        // Passing true always appends a trace. Skipping 3 frames drops the GetStackTrace,
        // BuildMessage and Throw method frames, so the trace starts at the caller.
        throw new ApplicationException(BuildMessage(true, message, function, file, line, 3), innerException);
    }

    public static void ThrowSimple(string message, string function, string file, int line)
    {
        throw new ApplicationException(BuildMessage(true, message, function, file, line, 3));
    }

    public static string BuildMessage([MarshalAs(UnmanagedType.U1)] bool includeStackTrace, string message, string function, string file, int line, int skipFrames)
    {
        string text = null;
        text = FormatMessage(message, function, file, line);
        // When this switch is on, a trace is added even if the caller passed false.
        if (includeStackTrace || stackTraceSwitch.Enabled)
        {
            text = text + GetStackTrace(skipFrames);
        }
        return text;
    }

    public static string BuildMessageDefault([MarshalAs(UnmanagedType.U1)] bool includeStackTrace, string message, string function, string file, int line)
    {
        string text = BuildMessage(includeStackTrace, message, function, file, line, 3);
        return text;
    }

    public static string GetStackTrace(int skipFrames)
    {
        Diag.StackTrace stackTrace = null;
        stackTrace = new Diag.StackTrace(skipFrames, true);
        string trace = FormatStackTrace(stackTrace);
        return trace;
    }

    public static string GetCallerStackTrace()
    {
        // Skipping 2 frames drops GetStackTrace and this method, so the trace starts at whoever
        // called GetCallerStackTrace.
        string trace = GetStackTrace(2);
        return trace;
    }

}
