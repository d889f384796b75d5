/*
 * Builds log text: a message followed by its source file and line, and a stack trace on a new
 * line.
 */
using System;
using System.Diagnostics;

internal partial class CaptureLog {
    /// <summary>
    /// "prefix message (file:line)".
    /// </summary>
    public static string FormatMessage(string prefix, string message, string file, int line) {
        // There is no space after the prefix, so "E: ", "x", "a.cs" and 7 give "E: x (a.cs:7)".
        return prefix + message + " (" + file + ":" + line + ")";
    }

    public static string FormatStackTrace(StackTrace trace) {
        return Environment.NewLine + trace.ToString();
    }
}
