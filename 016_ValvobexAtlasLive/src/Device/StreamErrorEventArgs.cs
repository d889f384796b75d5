/*
 * Event data describing a stream failure by name, numeric code and message, all set internally.
 */
using System;

namespace Valvobex.Atlas.Live.Device
{
    public class StreamErrorEventArgs : EventArgs
    {
        public StreamErrorEventArgs()
        {
        }

        public string Name { get; internal set; }

        public int ErrorCode { get; internal set; }

        public string ErrorMessage { get; internal set; }
    }
}
