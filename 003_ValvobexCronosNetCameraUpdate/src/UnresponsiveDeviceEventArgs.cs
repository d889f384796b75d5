using System;

namespace Valvobex.Cronos.Net.CameraUpdate
{
    /// <summary>
    /// Raised when the engine has been silent for <see cref="Timeout"/> milliseconds.
    /// </summary>
    public class UnresponsiveDeviceEventArgs : EventArgs
    {
        public UnresponsiveDeviceEventArgs(int timeoutMs)
        {
            Timeout = timeoutMs;
        }

        public int Timeout { get; private set; }
    }
}
