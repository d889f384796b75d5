using System;
using Diag = System.Diagnostics;
using System.Text;

internal partial class TraceLogger
{
    /// <summary>
    /// "message (function, file:line)".
    /// </summary>
    public static string FormatMessage(string message, string function, string file, int line)
    {
        return string.Format("{0} ({1}, {2}:{3})", message, function, file, line);
    }

    /// <summary>
    /// One line per frame: method, and file and line where symbols give them.
    /// </summary>
    public static string FormatStackTrace(Diag.StackTrace stackTrace)
    {
        StringBuilder text = new StringBuilder();
        for (int i = 0; i < stackTrace.FrameCount; i++)
        {
            Diag.StackFrame frame = stackTrace.GetFrame(i);
            text.Append(Environment.NewLine).Append("   at ").Append(frame.GetMethod());
            if (frame.GetFileName() != null)
                text.AppendFormat(" in {0}:{1}", frame.GetFileName(), frame.GetFileLineNumber());
        }
        return text.ToString();
    }
}
