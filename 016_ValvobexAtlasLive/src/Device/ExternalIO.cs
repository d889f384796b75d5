/*
 * Builds the list of external I/O port settings for a camera through its remote-control channel.
 * Initialize asks the camera for its port count with the "GetExtIoPorts" command, then creates and
 * initializes one ExternalIoSettings per port index, starting at 0. Settings stays at its previous
 * value, which is null on the first call, until the port count has been read successfully.
 */
using System.Collections.Generic;
using Valvobex.Atlas.Live.DeviceProtocols.Common;
using Valvobex.Atlas.Live.Remote;

namespace Valvobex.Atlas.Live.Device
{
    public class ExternalIo
    {
        private readonly RemoteControl _remoteControl;

        internal ExternalIo(RemoteControl remoteControl)
        {
            _remoteControl = remoteControl;
        }

        /// <summary>
        /// Get a list of External IO Settings based on the actual camera IO Ports load values.
        /// </summary>
        internal bool Initialize()
        {
            var commandGetExtIoPorts = CameraBase.CmdLibrary.GetCommand("GetExtIoPorts");
            // Any command error, a missing "Ports" return value or a count of zero or less ends
            // initialization with false.
            var result = _remoteControl.ExecuteCommand(commandGetExtIoPorts, true);
            if (result.IsError)
            {
                return false;
            }

            var numberOfPorts = 0;
            if (!result.GetReturnParameterValue("Ports", ref numberOfPorts))
            {
                return false;
            }

            if (numberOfPorts <= 0)
            {
                return false;
            }

            // The list is published before its ports are initialized; if port 1 of 3 fails,
            // Settings holds only port 0 and the method returns false.
            Settings = new List<ExternalIoSettings>(numberOfPorts);
            for (int i = 0; i < numberOfPorts; i++)
            {
                var data = new ExternalIoSettings(i, _remoteControl);
                if (!data.Initialize())
                {
                    return false;
                }
                Settings.Add(data);
            }
            return true;
        }

        /// <summary>
        /// Returns all Settings for the external IO ports.
        /// </summary>
        public List<ExternalIoSettings> Settings { get; private set; }
    }
}
