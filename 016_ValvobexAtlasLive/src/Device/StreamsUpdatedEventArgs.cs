/*
 * Event data handing subscribers the camera's live stream list reference for one frame.
 */
using System;
using System.Collections.Generic;

namespace Valvobex.Atlas.Live.Device
{
    public class StreamsUpdatedEventArgs : EventArgs
    {
        internal StreamsUpdatedEventArgs(List<Video> streams)
        {
            this.Streams = streams;
        }
        public List<Video> Streams { get; internal set; }
    }
}
