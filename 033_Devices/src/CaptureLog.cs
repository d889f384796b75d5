/*
 * Formats log text from a prefix, message, file and line, and appends a stack trace when asked to
 * or when StackTraceSwitch is on. The Throw helpers always add the trace and raise
 * ApplicationException. The class also holds the switches that gate CaptureDevice's verbose
 * tracing.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

internal partial class CaptureLog {
    public static void ThrowApplicationError(string prefix, string message, Exception innerException, string file, int line) {
        throw new ApplicationException(BuildLogMessage(true, prefix, message, file, line, 3), innerException);
    }

    public static void ThrowApplicationErrorMessage(string prefix, string message, string file, int line) {
        throw new ApplicationException(BuildLogMessage(true, prefix, message, file, line, 3));
    }

    public static string BuildLogMessage([MarshalAs(UnmanagedType.U1)] bool includeStackTrace, string prefix, string message, string file, int line, int skipFrames) {
        string text = null;

        text = FormatMessage(prefix, message, file, line);
        if (includeStackTrace || StackTraceSwitch.Enabled) {
            text += GetStackTraceText(skipFrames);
        }

        return text;
    }

    public static string BuildLogMessage([MarshalAs(UnmanagedType.U1)] bool includeStackTrace, string prefix, string message, string file, int line) {
        return BuildLogMessage(includeStackTrace, prefix, message, file, line, 3);
    }

    /// <summary>
    /// Frame 0 is this method. The skip of 3 used via ThrowApplicationError therefore drops this
    /// method, BuildLogMessage and the thrower, so the trace starts at the thrower's caller.
    /// Passing true captures file and line.
    /// </summary>
    public static string GetStackTraceText(int skipFrames) {
        StackTrace trace = null;
        trace = new StackTrace(skipFrames, true);
        return FormatStackTrace(trace);
    }

    public static string GetCallerStackText() {
        // Skipping 2 drops this method and GetStackTraceText.
        return GetStackTraceText(2);
    }

    public static TraceSwitch VerboseSwitch = new TraceSwitch("Valvobex.CaptureDevice", "Logging from Valvobex.CaptureDevice.dll");
    public static BooleanSwitch ConstructorLogSwitch = new BooleanSwitch("CD_Valvobex.CaptureDevice", "Constructor/Destructor logging from Valvobex.CaptureDevice.dll");

    private static BooleanSwitch StackTraceSwitch = new BooleanSwitch("Valvobex.Cronos.Diagnostics.Log.StackTraceOn", "Switch controlling if a stacktrace shall me included on all methods.");

}
