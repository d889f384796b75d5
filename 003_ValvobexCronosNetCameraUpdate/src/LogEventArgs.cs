/*
 * Event data carrying one log message; the constructor sets it through the property, and its
 * public setter lets handlers replace it.
 */
using System;

namespace Valvobex.Cronos.Net.CameraUpdate
{
    public class LogEventArgs : EventArgs
    {
        private string _message;

        public LogEventArgs(string msg)
        {
            Message = msg;
        }


        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
            }
        }
    }
}
