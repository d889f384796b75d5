/*
 * Event data for a device error: a name, a numeric error code and a message, set only from inside
 * the assembly.
 */
using System;

namespace Valvobex.Atlas.Live.Device
{
    public class DeviceErrorEventArgs : EventArgs
    {
        public string Name { get; internal set; }

        public int ErrorCode { get; internal set; }

        public string ErrorMessage { get; internal set; }
    }
}
