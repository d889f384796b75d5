/*
 * Builds trace text: a call location as prefix and function followed by file and line in
 * parentheses, and a stack trace that starts on a new line.
 */
using System;
using System.Diagnostics;

internal partial class TraceLog
{
    /// <summary>
    /// "prefix function (file:line)".
    /// </summary>
    public static string FormatLocation(string prefix, string function, string file, int line)
    {
        return prefix + function + " (" + file + ":" + line + ")";
    }

    public static string FormatStackTrace(StackTrace callStack)
    {
        return Environment.NewLine + callStack.ToString();
    }
}
