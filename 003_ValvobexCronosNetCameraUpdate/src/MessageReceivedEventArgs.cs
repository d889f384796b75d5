/*
 * Event data holding one Windows Forms Message; it is set once at construction and exposed
 * read-only.
 */
using System;
using System.Windows.Forms;

namespace Valvobex.Cronos.Net.CameraUpdate
{
    public class MessageReceivedEventArgs : EventArgs
    {
        private readonly Message _message;

        public MessageReceivedEventArgs(Message message)
        {
            _message = message;
        }

        public Message Message
        {
            get { return _message; }
        }
    }
}
