using System;
using System.Diagnostics;

////////////////////////////////////////////////////////////////////////////////
// Exception helpers

/// <summary>
/// Trace switches of the plug-in and helpers that add source location and
/// call stack to log messages and exceptions.
/// </summary>
internal partial class TraceLog
{
    /// <summary>
    /// Throws an ApplicationException with source location, call stack and inner exception.
    /// </summary>
    /// <param name="prefix">Message prefix</param>
    /// <param name="function">Function name</param>
    /// <param name="exception">Inner exception</param>
    /// <param name="file">Source file name</param>
    /// <param name="line">Line number</param>
    public static void ThrowWithInner(string prefix, string function, Exception exception, string file, int line)
    {
        // Always throws. The 3 skipped frames are GetStackTrace, BuildMessageFull and this method,
        // so the stack starts at the caller and is always included.
        throw new ApplicationException(BuildMessageFull(true, prefix, function, file, line, 3), exception);
    }

    /// <summary>
    /// Throws an ApplicationException with source location and call stack.
    /// </summary>
    /// <param name="prefix">Message prefix</param>
    /// <param name="function">Function name</param>
    /// <param name="file">Source file name</param>
    /// <param name="line">Line number</param>
    public static void ThrowFormatted(string prefix, string function, string file, int line)
    {
        // Same frame skipping as ThrowWithInner, without an inner exception.
        throw new ApplicationException(BuildMessageFull(true, prefix, function, file, line, 3));
    }

    /// <summary>
    /// Returns a message with source location, followed by the call stack
    /// when requested or when stack traces are switched on.
    /// </summary>
    /// <param name="addStackTrace">True to always add the call stack</param>
    /// <param name="prefix">Message prefix</param>
    /// <param name="function">Function name</param>
    /// <param name="file">Source file name</param>
    /// <param name="line">Line number</param>
    /// <param name="skipFrames">Number of stack frames to skip</param>
    public static string BuildMessageFull(bool addStackTrace, string prefix, string function, string file, int line, int skipFrames)
    {
        string msg = null;

        msg = FormatLocation(prefix, function, file, line);
        // StackTraceSwitch comes from configuration and adds the stack to every message.
        if (addStackTrace || StackTraceSwitch.Enabled)
        {
            msg = string.Concat(msg, GetStackTrace(skipFrames));
        }

        return msg;
    }

    /// <summary>
    /// Same as BuildMessageFull, skipping three stack frames.
    /// </summary>
    public static string BuildMessage(bool addStackTrace, string prefix, string function, string file, int line)
    {
        // The 3 skipped frames are GetStackTrace, BuildMessageFull and this method, so the trace
        // starts at the caller.
        return BuildMessageFull(addStackTrace, prefix, function, file, line, 3);
    }

    /// <summary>
    /// Returns the call stack as text, skipping the given number of frames.
    /// </summary>
    /// <param name="skipFrames">Number of stack frames to skip</param>
    public static string GetStackTrace(int skipFrames)
    {
        StackTrace callStack = null;
        // true captures file and line numbers where symbols are available; frame 0 is this method.
        callStack = new StackTrace(skipFrames, true);
        return FormatStackTrace(callStack);
    }

    /// <summary>
    /// Returns the call stack of the caller as text.
    /// </summary>
    public static string GetCallerStackTrace()
    {
        // 2 skips GetStackTrace and this method, so the caller of GetCallerStackTrace is on top.
        return GetStackTrace(2);
    }

    // local trace switch
    public static TraceSwitch RtspTraceSwitch = new TraceSwitch("Valvobex.RTSPCamera", "Logging from Valvobex.RTSPCamera.dll");

    // local constructor/destructor switch
    public static BooleanSwitch CtorDtorSwitch = new BooleanSwitch("CD_Valvobex.RTSPCamera", "Constructor/Destructor logging from Valvobex.RTSPCamera.dll");

    // Class wide enabler of stack-trace insertion into log
    private static BooleanSwitch StackTraceSwitch = new BooleanSwitch("Valvobex.Cronos.Diagnostics.Log.StackTraceOn", "Switch controlling if a stacktrace shall me included on all methods.");
}
