using System;

using Valvobex.Atlas.Image;

namespace Valvobex.Atlas.Live
{
    /// <summary>
    /// Event Args for the connection status changed event
    /// </summary>
    public class ConnectionStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="status">Status</param>
        public ConnectionStatusChangedEventArgs(Device.ConnectionStatus status)
        {
            // Status is fixed at construction; the private setter keeps event handlers from
            // changing it.
            Status = status;
        }

        /// <summary>
        /// Device connection status
        /// </summary>
        public Device.ConnectionStatus Status { get; private set; }
    }
}
