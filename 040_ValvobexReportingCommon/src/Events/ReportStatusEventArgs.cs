/*
 * An immutable status report: a message and whether it describes an error, both fixed at
 * construction.
 */
using System;

namespace Valvobex.Reporting.Common.Events
{
    public class ReportStatusEventArgs : EventArgs
    {
        public ReportStatusEventArgs(bool error, string message)
        {
            Error = error;
            Message = message;
        }

        public bool Error { get; private set; }

        public string Message { get; private set; }
    }
}
